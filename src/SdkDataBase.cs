/*
 * Holds one channel's SDK settings and session state in auto-properties. The constructor picks the
 * display language from the channel type alone, stores the channel and SDK types and resets the
 * login fields; the URL properties are filled afterwards. ResetUrlInfo builds the version,
 * announcement and asset bundle addresses from a resource root, then calls the virtual
 * _OnResetUrlInfo hook, which here adds an OBB address when the SDK reports one. UseHostSetting
 * separately moves the server-side addresses onto HostUrl, keeping each path.
 */
using UnityEngine;

public class SdkDataBase
{
	public SdkDataBase(SdkSource channelType, SdkSource sdkType, string resRootUrl = null)
	{
        // Version is the same for every channel, and sdkType plays no part in choosing Language.
        Version = "3.0.0";
        switch (channelType)
        {
            case SdkSource.SelteNor_Kakao_GooglePlay:
            case SdkSource.SelteNor_Kakao_TSTORE:
            case SdkSource.SelteNor_Kakao_KT:
            case SdkSource.SelteNor_Kakao_Naver:
            case SdkSource.SelteNor_Kakao_Kakao:
            case SdkSource.SelteNor_Korea:
            case SdkSource.SelteNor_Korea_GooglePlay:
            case SdkSource.SelteNor_Korea_TSTORE:
            case SdkSource.SelteNor_Korea_KT:
            case SdkSource.SelteNor_Korea_Naver:
                Language = RegionLanguage.Korean;
                break;
            case SdkSource.SelteNor_Japan:
            case SdkSource.SelteNor_Japan_GooglePlay:
            case SdkSource.SelteNor_Japan_Amazon:
            case SdkSource.SelteNor_Japan_NoGooglePlus:
                Language = RegionLanguage.Japanese;
                break;
            case SdkSource.SelteNor_HMT_NoLogin:
            case SdkSource.SelteNor_HMT:
            case SdkSource.SelteNor_HMT_ThirdParty:
            case SdkSource.SelteNor_HMT_Gash:
                Language = RegionLanguage.TraditionalChinese;
                break;
            case SdkSource.SelteNor_Thailand:
            case SdkSource.SelteNor_Thailand_GooglePlay:
            case SdkSource.SelteNor_Thailand_ThirdParty:
                Language = RegionLanguage.Thailand;
                break;
		    case SdkSource.HRG_GooglePlay:
		    case SdkSource.HRG_AppStore:
		    case SdkSource.HRG_GooglePlay_Raw:
		    case SdkSource.HRG_AppStore_Raw:
		    case SdkSource.CAH_America_GooglePlay:
		    case SdkSource.CAH_America_AppStore:
            case SdkSource.Soltanex_America_GooglePlay:
            case SdkSource.Soltanex_Clash_Googleplay:
            case SdkSource.Soltanex_Clash_AppStore:
            case SdkSource.Raw:
			    // The HRG, CAH, Soltanex and Raw channels all share this one language value.
			    Language =  RegionLanguage.CAH_America;
			    break;
            case SdkSource.SelteNor_English:
            case SdkSource.SelteNor_English_GooglePlay:
                Language = RegionLanguage.English;
                break;
            // Any channel not named above falls back to SimpleChinese.
            default:
                Language = RegionLanguage.SimpleChinese;
                break;
		}
		
        ChannelType = channelType;
		SdkType = sdkType;

		IsSdkInited = false;
		IsSdkLogined = false;
		SdkSessionId = string.Empty;
		SdkUId = string.Empty;
		ZoneId = 0;
		SdkUname = string.Empty;
		SdkIpv4 = string.Empty;
		SdkIsNewUser = string.Empty;
        
        WanGameServerDefaultId = 0;
		WanGameServerDefaultPort = 0;

		// HasLogout starts true while IsSdkLogined starts false, so a new instance reads as logged
		// out.
		HasLogout = true;

		IsCommandLineVisible = false;
	}
	
	public RegionLanguage Language { get; protected set; }

	public string Version { get; protected set; }

	public SdkSource ChannelType { get; protected set; }

	public SdkSource SdkType { get; protected set; }

	public bool IsSdkInited { get; set; }

	public bool IsSdkLogined { get; set; }

	public string SdkSessionId { get; set; }
	
	public string SdkUId { get; set; }

	public string SdkUname { get; set; }

	public string SdkIpv4 { get; set; }

	public string SdkIsNewUser { get; set; }

	public int ZoneId { get; set; }

	public string ResourceRootUrl { get; protected set; }

	public string ObbUrl { get; protected set; }

	public string MajorVersionUrl { get; protected set; }

	public string AssetBundlesUrl { get; protected set; }

	public string AnnouncementUrl { get; set; }

    public string InstallationDownloadUrl {get; set;}

    public string ScoreWebUrl {get; set;}

    public string ServerListUrl { get; set;}

    public int WanGameServerDefaultId { get; set; }

    public string WanGameServerDefaultIp { get; set; }

	public int WanGameServerDefaultPort { get; set; }

	public bool IsCommandLineVisible { get; set; }

	public bool HasLogout { get; set; }

	public string CharInfo { get; protected set; }

	public string ClientLogUrl{get; protected set;}
	public string CrashReportLogUrl { get; protected set; }

    public string CupTeamUrl { get; set; }
    public string BattleRecordUrl { get; set; }
	
	public string ChannelInfoUrl { get; protected set; }
	
	public string FriendUrl_KK{get; set;}

	public int StatusCode = -1;

    public bool HasVideoRecorder { get; set; }

    public string UpgFilename;
    /// <summary>
    /// ResetUrlInfo uses this default announcement file when it is given an empty or null name.
    /// </summary>
    public string AnnouncementFilename = "ann.txt";

    /// <summary>
    /// Paths are joined by plain concatenation, so resRootUrl must end with '/'. Worked example:
    /// root "res/" gives MajorVersionUrl "res/V.txt", AnnouncementUrl "res/ann.txt" and
    /// AssetBundlesUrl "res/_UABs/" plus Platform.PLATFORM_NAME plus "/".
    /// </summary>
    public void ResetUrlInfo(string resRootUrl, string announcementFilename = "")
    {
        ResourceRootUrl = resRootUrl;
        MajorVersionUrl = ResourceRootUrl + "V.txt";
        if (string.IsNullOrEmpty(announcementFilename))
        {
            announcementFilename = AnnouncementFilename;
        }
        AnnouncementUrl = ResourceRootUrl + announcementFilename;
        AssetBundlesUrl = string.Format("{0}{1}/{2}/", ResourceRootUrl, "_UABs", Platform.PLATFORM_NAME);
        // The hook runs last so an override can build on the ResourceRootUrl just set.
        _OnResetUrlInfo();
    }

    /// <summary>
    /// The web host, from the setting GAME_HOST_URL (default the local game-server stand-in's).
    /// </summary>
    public static string HostUrl
    {
        get
        {
            // The environment variable is read on every access, so later changes take effect; an
            // empty value counts as unset.
            string strHost = System.Environment.GetEnvironmentVariable("GAME_HOST_URL");
            return string.IsNullOrEmpty(strHost) ? "http://127.0.0.1:7302/" : strHost;
        }
    }

    /// <summary>
    /// Moves the channel's addresses onto HostUrl, each keeping its path; "http://a.example/info.php"
    /// becomes HostUrl + "info.php".
    /// </summary>
    public void UseHostSetting()
    {
        // Only these ten addresses move; ResourceRootUrl, MajorVersionUrl, AnnouncementUrl,
        // AssetBundlesUrl and ObbUrl keep their hosts.
        ServerListUrl = _OnHost(ServerListUrl);
        CharInfo = _OnHost(CharInfo);
        ClientLogUrl = _OnHost(ClientLogUrl);
        CrashReportLogUrl = _OnHost(CrashReportLogUrl);
        BattleRecordUrl = _OnHost(BattleRecordUrl);
        CupTeamUrl = _OnHost(CupTeamUrl);
        ChannelInfoUrl = _OnHost(ChannelInfoUrl);
        ScoreWebUrl = _OnHost(ScoreWebUrl);
        FriendUrl_KK = _OnHost(FriendUrl_KK);
        InstallationDownloadUrl = _OnHost(InstallationDownloadUrl);
    }

    static string _OnHost(string strUrl)
    {
        if (string.IsNullOrEmpty(strUrl))
        {
            return strUrl;
        }
        int nPath = strUrl.IndexOf('/', strUrl.IndexOf("//") + 2);
        return HostUrl + (nPath < 0 ? string.Empty : strUrl.Substring(nPath + 1));
    }

    protected virtual void _OnResetUrlInfo()
    {
        if (Singleton<SdkInterface>.Instance().HasObb())
        {
            // ObbUrl joins the resource root, the ChannelType enum name and the SdkInterface
            // Version, not this class's Version. Without an OBB, ObbUrl keeps its previous value.
            ObbUrl = ResourceRootUrl + string.Format("_OBB/Obb{0}{1}.txt", ChannelType, Singleton<SdkInterface>.Instance().Version);
        }
    }
}
