using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The game servers the player can pick and the connection to the selected one. The list is fetched from
/// SdkDataBase.ServerListUrl as JSON: {"list":[{"m_iGameServerID":1,"m_strConnectName":"S1","m_strIP":"127.0.0.1","m_iPort":7301,"m_iType":0}],"state":{"1":0}} (state by server id; 3 = maintenance).
/// </summary>
public class SYSServerSystem : Singleton<SYSServerSystem>
{
    public class ServerList
    {
        public List<ConnectInfo> list = new List<ConnectInfo>();
        public Dictionary<string, int> state = new Dictionary<string, int>();
    }

    private WWW m_kDownload;
    private ServerList m_kServers = new ServerList();
    private ConnectInfo m_kSelect = null;

    public SYSServerSystem()
    {
        m_kDownload = new WWW(Singleton<SdkInterface>.Instance().Data.ServerListUrl);
    }

    /// <summary>True until the list has arrived (or failed).</summary>
    public bool IsLoadingList
    {
        get { return m_kDownload != null && !m_kDownload.isDone; }
    }

    public bool BeConnectLan
    {
        get { return GetSelectConnectInfo().m_iType == ConnectInfo.ms_iTypeLan; }
    }

    /// <summary>
    /// The servers, empty until the list has arrived; the first call after that reads it and selects
    /// the server last logged in to, else the first.
    /// </summary>
    public List<ConnectInfo> GetNewConnectList()
    {
        if (m_kDownload != null && m_kDownload.isDone)
        {
            WWW kDownload = m_kDownload;
            m_kDownload = null;
            try
            {
                if (!string.IsNullOrEmpty(kDownload.error))
                {
                    throw new System.Exception(kDownload.error);
                }
                m_kServers = JsonMapper.ToObject<ServerList>(kDownload.text);
            }
            catch (System.Exception e)
            {
                Debug.LogError("Server list from " + kDownload.url + " failed: " + e.Message);
            }
            UpdateSelectConnectInfo();
        }
        return m_kServers.list;
    }

    public Dictionary<string, int> GetServerState()
    {
        GetNewConnectList();
        return m_kServers.state;
    }

    /// <summary>A blank entry while there is no list.</summary>
    public ConnectInfo GetSelectConnectInfo()
    {
        GetNewConnectList();
        if (m_kSelect == null)
        {
            return new ConnectInfo();
        }
        return m_kSelect;
    }

    public void SetSelectConnectInfo(int nIndex)
    {
        m_kSelect = GetNewConnectList()[nIndex];
    }

    /// <summary>
    /// Selects the list's entry for the server saved as the account's (its address as the list now
    /// gives it); the first entry when nothing is selected and the saved one is not listed.
    /// </summary>
    public void UpdateSelectConnectInfo()
    {
        List<ConnectInfo> kList = GetNewConnectList();
        int nSaved = Singleton<ConfigSystem>.Instance().GetInt(ConfigSystem.ConfigType.Account_GameServerID, -1);
        ConnectInfo kSaved = kList.Find(k => k.m_iGameServerID == nSaved);
        if (kSaved != null)
        {
            m_kSelect = kSaved;
        }
        else if (m_kSelect == null && kList.Count > 0)
        {
            m_kSelect = kList[0];
        }
    }

    public string GetServerNameByID(int nServerID)
    {
        ConnectInfo kInfo = GetNewConnectList().Find(k => k.m_iGameServerID == nServerID);
        return kInfo != null ? kInfo.m_strConnectName : string.Empty;
    }

    public void ConnectServer()
    {
        ConnectInfo kInfo = GetSelectConnectInfo();
        Game.Instance().GetNetConnector().ConnectHost(kInfo.m_strIP, kInfo.m_iPort);
    }

    public void LoginOutServer()
    {
        Game.Instance().Disconnect();
    }
}
