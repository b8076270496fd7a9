using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// The player's competitor state and battle records (PlayerData's DTI_CompetitorBattleInfo).
/// </summary>
[ProtoContract]
public class CompetitorInfo
{
    [ProtoMember(1)] public int iPoint;
    [ProtoMember(2)] public int iSeasonID;
    [ProtoMember(3)] public bool bOpen;
    [ProtoMember(4)] public bool bResultShow;
    [ProtoMember(5)] public List<CompetitorData> kRecords = new List<CompetitorData>();
}
