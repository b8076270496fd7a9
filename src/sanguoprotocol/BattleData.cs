using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>Both sides of a battle and how to run it.</summary>
    [ProtoContract]
    public class BattleData
    {
        [ProtoMember(1)] public int type;
        [ProtoMember(2)] public int randnum;
        [ProtoMember(3)] public BattleTroop attack;
        [ProtoMember(4)] public BattleTroop defence;
        [ProtoMember(5)] public BattleTroop npc;
        [ProtoMember(6)] public int runmode;
        [ProtoMember(7)] public int limitround;
    }
}
