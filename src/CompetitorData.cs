using ProtoBuf;

/// <summary>
/// One competitor battle report: type 0 player against player, else against the AI; winner, loser, streak and points.
/// </summary>
[ProtoContract]
public class CompetitorData
{
    [ProtoMember(1)] public int type;
    [ProtoMember(2)] public string strWinName = "";
    [ProtoMember(3)] public string strLoseName = "";
    [ProtoMember(4)] public int iStreakWinCount;
    [ProtoMember(5)] public int iPoint;
}
