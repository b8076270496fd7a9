/*
 * Describes one side of a battle for protobuf serialization; the numbers in ProtoMember are the
 * wire tags, so changing one breaks exchange with the other end.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>One side of a battle.</summary>
    [ProtoContract]
    public class BattleTroop
    {
        [ProtoMember(1)] public uint pid;
        [ProtoMember(2)] public float extramorale;
        [ProtoMember(3)] public TechRestraint tech;
        [ProtoMember(4)] public List<WarriorDesc> warriors = new List<WarriorDesc>();
        [ProtoMember(5)] public SkillCastQueue skillQueue;
        [ProtoMember(6)] public int zhanli;
        [ProtoMember(7)] public int hitnum;
    }
}
