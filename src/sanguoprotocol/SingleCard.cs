/*
 * Protobuf-net message with integer ids and levels, a repeated nested Att of three integers, and
 * an OneMagicWeapon message carried whole under tag 6.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>A card with its attributes and weapon.</summary>
    [ProtoContract]
    public class SingleCard
    {
        [ProtoContract]
        public class Att
        {
            [ProtoMember(1)] public int iWuli;
            [ProtoMember(2)] public int iZhili;
            [ProtoMember(3)] public int iBingli;
        }

        [ProtoMember(1)] public int guid;
        [ProtoMember(2)] public int cardID;
        [ProtoMember(3)] public int caredLevel;
        [ProtoMember(4)] public int cardAdvLevel;
        /// <summary>
        /// Starts as an empty list, so a message with no tag-5 entries reads as empty, not null;
        /// protobuf-net adds the received entries to it.
        /// </summary>
        [ProtoMember(5)] public List<Att> iBaseAtt = new List<Att>();
        /// <summary>
        /// Stays null when tag 6 is absent from the message.
        /// </summary>
        [ProtoMember(6)] public OneMagicWeapon iWeapon;
    }
}
