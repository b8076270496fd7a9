/*
 * Holds three integers, each sent by protobuf-net under its tag number (1 to 3) rather than its
 * field name.
 */
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The player's yellow battle state.</summary>
    [ProtoContract]
    public class SCYellowBattlePlayerInfo
    {
        [ProtoMember(1)] public int nFatigue;
        [ProtoMember(2)] public int nKilledWarriors;
        [ProtoMember(3)] public int nLeftTime;
    }
}
