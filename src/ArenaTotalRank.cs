using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// A ranking list (PlayerData's DTI_ArenaTotalRank, DTI_ArenaLastTotalRank and DTI_CompetitorRankInfo).
/// </summary>
[ProtoContract]
public class ArenaTotalRank
{
    [ProtoMember(1)] public List<ArenaTotalRankData> kTotalRank = new List<ArenaTotalRankData>();
}
