/*
 * Protobuf record of one friend, all ints except the name.
 */
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>One friend.</summary>
    [ProtoContract]
    public class FriendData
    {
        [ProtoMember(1)] public int iPlayerID;
        [ProtoMember(2)] public string strName = "";
        [ProtoMember(3)] public int iCardID;
        [ProtoMember(4)] public int iCharType;
        [ProtoMember(5)] public int iZhanli;
        [ProtoMember(6)] public int iSkill;
        [ProtoMember(7)] public int iReciveGiftCount;
        /// <summary>
        /// bOnLine is an int, not a bool, so values other than 0 and 1 deserialize unchanged.
        /// </summary>
        [ProtoMember(8)] public int bOnLine;
        [ProtoMember(9)] public int iRankType;
        [ProtoMember(10)] public int iRankNum;
    }
}
