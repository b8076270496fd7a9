using ProtoBuf;

/// <summary>
/// The player's competitor state and battle records (PlayerData's DTI_CompetitorBattleInfo).
/// </summary>
[ProtoContract]
public class CompetitorInfo
{
}
