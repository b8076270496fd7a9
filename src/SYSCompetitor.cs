/// <summary>
/// Keeps the competitor ranking and the player's competitor state from the server.
/// </summary>
public class SYSCompetitor : Singleton<SYSCompetitor>
{
    public ArenaTotalRank m_kRankInfo;
    public CompetitorInfo m_kBattleInfo;
    public bool m_bShowUI;

    public void OnRankInfo()
    {
        m_kRankInfo = PlayerData.Instance().GetDataObject<ArenaTotalRank>(DataTypeIndex.DTI_CompetitorRankInfo);
    }

    public void OnBattleInfo()
    {
        m_kBattleInfo = PlayerData.Instance().GetDataObject<CompetitorInfo>(DataTypeIndex.DTI_CompetitorBattleInfo);
    }
}
