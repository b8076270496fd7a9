/*
 * Protobuf chat message whose extra payloads travel as a list of typed byte blobs; the strings and
 * the list start empty, so absent fields read back empty rather than null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>A chat message.</summary>
    [ProtoContract]
    public class ChatMsg
    {
        [ProtoContract]
        public class Item
        {
            [ProtoMember(1)] public int iType;
            /// <summary>
            /// item is not initialized, so an Item without tag 2 leaves it null.
            /// </summary>
            [ProtoMember(2)] public byte[] item;
        }

        [ProtoMember(1)] public string strSrcName = "";
        [ProtoMember(2)] public int iChatType;
        [ProtoMember(3)] public int iZhanliLevel;
        [ProtoMember(4)] public int iRankType;
        [ProtoMember(5)] public int iRankNum;
        [ProtoMember(6)] public uint iSrcID;
        [ProtoMember(7)] public int iHeadCardID;
        [ProtoMember(8)] public string strContent = "";
        [ProtoMember(9)] public List<Item> items = new List<Item>();
        [ProtoMember(10)] public uint iDstID;
    }
}
