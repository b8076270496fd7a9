using sanguoprotocol;

/// <summary>
/// Keeps the last detailed profile of another player that the server sent.
/// </summary>
public class SYSRemotePlayerSystem : Singleton<SYSRemotePlayerSystem>
{
    public SCRemotePlayerDetailedInfo m_kDetailedInfo;

    public void OnReceiveRemotePlayerDetailedInfo()
    {
        m_kDetailedInfo = PlayerData.Instance().GetDataObject<SCRemotePlayerDetailedInfo>(DataTypeIndex.DTI_RemotePlayerDetailedInfo);
    }
}
