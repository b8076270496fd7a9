using ProtoBuf;

/// <summary>
/// One ranking row: the player, the ranked value (points), fighting power and arena level.
/// </summary>
[ProtoContract]
public class ArenaTotalRankData
{
    [ProtoMember(1)] public uint uiPlayerID;
    [ProtoMember(2)] public string strName = "";
    [ProtoMember(3)] public int iTotalValue;
    [ProtoMember(4)] public int iZhanli;
    [ProtoMember(5)] public int iArenaLevel;
}
