/// <summary>
/// One game server of the server list: id, name, address and type (ms_iTypeLan for a LAN server).
/// </summary>
public class ConnectInfo
{
    public const int ms_iTypeWan = 0;
    public const int ms_iTypeLan = 1;

    public int m_iGameServerID = 0;
    public string m_strConnectName = string.Empty;
    public string m_strIP = string.Empty;
    public int m_iPort = 0;
    public int m_iType = ms_iTypeWan;
}
