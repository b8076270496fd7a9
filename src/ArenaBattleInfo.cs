using ProtoBuf;

/// <summary>
/// An arena opponent (PlayerData's DTI_ArenaBattleInfo and DTI_CompetitorTarget).
/// </summary>
[ProtoContract]
public class ArenaBattleInfo
{
}
