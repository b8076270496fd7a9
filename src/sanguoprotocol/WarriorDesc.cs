/*
 * Protobuf-net message with seventeen tagged members: mostly integers, one float, one bool and a
 * repeated integer list. A member missing from the message reads as its type's default, so tag
 * numbers must stay fixed for both ends to agree.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>A warrior as the battle module takes it.</summary>
    [ProtoContract]
    public class WarriorDesc
    {
        [ProtoMember(1)] public int nForce;
        [ProtoMember(2)] public int nIntelligence;
        [ProtoMember(3)] public int nTroops;
        /// <summary>
        /// The only float member; protobuf encodes a float as a fixed 32-bit value.
        /// </summary>
        [ProtoMember(4)] public float fMorale;
        [ProtoMember(5)] public int nSkillID;
        [ProtoMember(6)] public int nMiliType;
        [ProtoMember(7)] public int nZhanfa;
        [ProtoMember(8)] public int fStartPosX;
        [ProtoMember(9)] public int fStartPosY;
        [ProtoMember(10)] public int nNation;
        [ProtoMember(11)] public int csvid;
        [ProtoMember(12)] public int nLevel;
        [ProtoMember(13)] public int nSkillPriority;
        [ProtoMember(14)] public int gender;
        [ProtoMember(15)] public int nAdvLevel;
        [ProtoMember(16)] public bool hasMatchWeapon;
        /// <summary>
        /// Starts as an empty list, so a message with no tag-17 entries still gives a non-null
        /// list.
        /// </summary>
        [ProtoMember(17)] public List<int> passiveskills = new List<int>();
    }
}
