/*
 * Protobuf-net message holding a list of Item records, each with four integers under tags 1 to 4.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>When each skill was cast.</summary>
    [ProtoContract]
    public class SkillCastQueue
    {
        [ProtoContract]
        public class Item
        {
            [ProtoMember(1)] public int side;
            [ProtoMember(2)] public int castFrame;
            [ProtoMember(3)] public int casterGID;
            [ProtoMember(4)] public int skillID;
        }

        /// <summary>
        /// Starts empty, so a message without tag 1 reads as an empty list rather than null.
        /// </summary>
        [ProtoMember(1)] public List<Item> items = new List<Item>();
    }
}
