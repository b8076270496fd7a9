using sanguoprotocol;

/// <summary>
/// Keeps the guild war messages from the server; m_nBattleDirty counts the changes for the war screens.
/// </summary>
public class SYSGuildBattleSystem : Singleton<SYSGuildBattleSystem>
{
    public int m_nBattleDirty;
    public bool m_bFighting;
    public SCGuildWarInfo m_kWarInfo;
    public SCViewBuilding m_kViewBuilding;
    public SCNotifyBuildingState m_kBuildingState;
    public SCNotifyGuildWarPlayerState m_kPlayerState;
    public SCNotifyGuildWarStage m_kWarStage;
    public SCGuildWarMasterCmd m_kMasterCmd;

    private T Take<T>(DataTypeIndex eIndex)
    {
        m_nBattleDirty++;
        return PlayerData.Instance().GetDataObject<T>(eIndex);
    }

    public void OnGuildWarInfo()
    {
        m_kWarInfo = Take<SCGuildWarInfo>(DataTypeIndex.DTI_GuildWarInfo);
    }

    public void OnViewBuildingInfo()
    {
        m_kViewBuilding = Take<SCViewBuilding>(DataTypeIndex.DTI_GuildWarBuildingView);
    }

    public void OnNotifyBuildingState()
    {
        m_kBuildingState = Take<SCNotifyBuildingState>(DataTypeIndex.DTI_GuildWarBuildingState);
    }

    public void OnNotifyPlayerState()
    {
        m_kPlayerState = Take<SCNotifyGuildWarPlayerState>(DataTypeIndex.DTI_GuildWarPlayerState);
    }

    public void OnNotifyWarStage()
    {
        m_kWarStage = Take<SCNotifyGuildWarStage>(DataTypeIndex.DTI_GuildWarStage);
    }

    public void OnNotifyCmd()
    {
        m_kMasterCmd = Take<SCGuildWarMasterCmd>(DataTypeIndex.DTI_GuildWarCmd);
    }
}
