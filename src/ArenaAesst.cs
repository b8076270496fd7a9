using ProtoBuf;

/// <summary>
/// The player's arena state (PlayerData's DTI_ArenaAesst): battles left, arena level, points, rank and win streak.
/// </summary>
[ProtoContract]
public class ArenaAesst
{
    [ProtoMember(1)]
    public int iBattleCount;
    [ProtoMember(2)] public int iArenaLevel;
    [ProtoMember(3)] public int iPoint;
    [ProtoMember(4)] public int iRank;
    [ProtoMember(5)] public int iStreak;
}
