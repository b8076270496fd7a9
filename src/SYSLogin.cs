/*
 * Builds and sends the login request for the selected server. Login first copies the selected
 * connection details into ConfigSystem and has SYSServerSystem connect. It then sends a plain-text
 * handshake on the Android_qq channel and finally an NCSLogin packet filled from the SDK session
 * and stored config. NeedToLogin starts false, Login sets it false again, and only this class can
 * set it.
 */
using sanguoprotocol;
using UnityEngine;

public class SYSLogin : Singleton<SYSLogin>
{
    public bool NeedToLogin
    {
        get;
        private set;
    }

    /// <summary>
    /// Holds the nType passed to the most recent Login call.
    /// </summary>
    public int m_nLoginType;

    public SYSLogin()
    {
        this.NeedToLogin = false;
        // In the editor, the PIDS player preference is only read and logged.
        if (UnityEngine.Application.isEditor)
        {
            string pids = PlayerPrefs.GetString("PIDS");
            Debug.Log(pids);
        }
    }

    /// <summary>
    /// Runs only on the Android_qq channel. The text names the selected server's IP and port and
    /// ends with a blank line; Login sends it right after ConnectServer and before the login
    /// packet.
    /// </summary>
    private void Shakehand()
    {
        if (Singleton<SdkInterface>.Instance().Data.ChannelType != SdkSource.Android_qq)
            return;

        ConnectInfo info = SYSServerSystem.Instance().GetSelectConnectInfo();
        string str = "tgw_l7_forward\r\nHost:" + info.m_strIP + ":" + info.m_iPort + "\r\n\r\n";
        Game.Instance().GetNetMsgSender().Send(str);
    }

    public void Login(int nType)
    {
        NeedToLogin = false;

        // This is read before the block below may overwrite it, so the comparison uses the SDK
        // user id stored by the previous login.
        string sdkAID = Singleton<ConfigSystem>.Instance().GetString(ConfigSystem.ConfigType.Account_SDKAID);

        // 1.save login parameters 
        ConnectInfo info = SYSServerSystem.Instance().GetSelectConnectInfo();
        Singleton<ConfigSystem>.Instance().SetInt(ConfigSystem.ConfigType.Account_GameServerID, info.m_iGameServerID);
        Singleton<ConfigSystem>.Instance().SetString(ConfigSystem.ConfigType.Account_IP, info.m_strIP);
        Singleton<ConfigSystem>.Instance().SetInt(ConfigSystem.ConfigType.Account_port, info.m_iPort);
        Singleton<ConfigSystem>.Instance().SetString(ConfigSystem.ConfigType.Account_ConnectName, info.m_strConnectName);
        Singleton<ConfigSystem>.Instance().SetInt(ConfigSystem.ConfigType.Account_ConnectType, info.m_iType);

        // 2.connect to server
        SYSServerSystem.Instance().UpdateSelectConnectInfo();
        SYSServerSystem.Instance().ConnectServer();

        Shakehand();
        
        // 3.login
        NCSLogin cSLoginPack = new NCSLogin();
        cSLoginPack.uid = 0;
        cSLoginPack.uid = 0;
        cSLoginPack.aid = 0;
        cSLoginPack.aid = (int)Singleton<SdkInterface>.Instance().Data.SdkType;

        // Without an active SDK login, aid is sent as 0 instead of the SDK type.
        if (!Singleton<SdkInterface>.Instance().HasLogin())
        {
            cSLoginPack.aid = 0;
        }

        cSLoginPack.strMac = Singleton<ConfigSystem>.Instance().GetString(ConfigSystem.ConfigType.Account_MacID);
        // When the SDK user differs from the stored one, uid and mac are cleared and the new SDK
        // user id is stored. The saved mac is therefore sent only for the same SDK account as
        // before.
        if (sdkAID != Singleton<SdkInterface>.Instance().Data.SdkUId)
        {
            cSLoginPack.uid = 0;
            cSLoginPack.strMac = string.Empty;
            Singleton<ConfigSystem>.Instance().SetString(ConfigSystem.ConfigType.Account_SDKAID, Singleton<SdkInterface>.Instance().Data.SdkUId);
        }

        cSLoginPack.reqid = 0;
        cSLoginPack.serverid = info.m_iGameServerID;
        cSLoginPack.vesionid = 1309060101;
        cSLoginPack.strAID = Singleton<SdkInterface>.Instance().Data.SdkUId;
        cSLoginPack.strSesionID = Singleton<SdkInterface>.Instance().Data.SdkSessionId;
       
        // DEBUG
        if (UnityEngine.Application.isEditor && Game.Instance().m_iUID_DEBUG > 0)
        {
            cSLoginPack.aid = 998;
            cSLoginPack.uid = Game.Instance().m_iUID_DEBUG;
        }
        
        m_nLoginType = nType;
        Game.Instance().GetNetMsgSender().Send(cSLoginPack, ProtocolType.N_CS_LOGIN);
        Debug.Log("NEW_CSLogin UID " + cSLoginPack.uid + " AID " + cSLoginPack.aid + " MAC " + cSLoginPack.strMac + " ServerID " + cSLoginPack.serverid + " VID " + cSLoginPack.vesionid + " strAID " + cSLoginPack.strAID);
    }
}
