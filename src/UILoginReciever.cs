/*
 * Runs the login screen mostly by polling state every frame. Start hides the login controls,
 * subscribes to SDK login and logout messages and sets region-specific buttons. Update, or
 * UpdateKakao when CSVUtility.IsKakao() holds, then moves through one-shot stages guarded by
 * flags: agreement prompt, announcement prefab, character info download, progress display and
 * finally Initialized. After that, an SDK login leads to OnSDKLoginSuccess, which turns away
 * servers in state 3 and saves the SDK version before asking SYSLogin to log in. That saved
 * version is what Update later compares to decide whether Korean players see the agreement again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using LitJson;

public class UILoginReciever : MonoBehaviour
{
	GameObject m_kAnnouncement = null;

	#region CMD
	//CONFIG CMD
    public GameObject m_kProgressBarRoot;

	public UISprite m_kProgress;

	public UILabel m_kProgressLabel;

    public GameObject m_kBtnLogin;

    public GameObject m_kBtnLogout;

    public GameObject m_kBtnSelectServer;

    public GameObject m_kBtnDebug;
    public GameObject m_kBtnCommand;

    public GameObject m_kBtns;

    public UILabel m_kVersionNum;

    public GameObject m_kTexBg;

    public GameObject m_kPanelDebug;

    public GameObject m_kNewCharacter;

    public UIServerList m_kServerSelect;

    public GameObject m_kServerpanel;

    public GameObject m_kFxList;

    public UILoginTalk m_kPanelTalk;

    public GameObject m_kSDKBtnKakaoLogin;

	
    public GameObject m_kSDKBtnCode;

    public GameObject m_kSDKBtnJapanAgreement;

    public GameObject m_kSDKBtnKoreanAgreement;

    public GameObject m_kSDKBtnFaceBook;

    public GameObject m_kSDKPlayerCenter;

    public GameObject m_kSDKBtnGoogle;//google登陆

    public GameObject m_kPanelSdkLogin;

	public UITexture m_kFacebookLogin;
	public UITexture m_kGoogleLogin;

	/// <summary>
	/// Field initializers read these from SdkInterface once, when the component is created; both
	/// must be true for the player center button to show or respond.
	/// </summary>
	bool m_bSDKHasPlayerCenterView = Singleton<SdkInterface>.Instance().HasPlayerCenterView();
	bool m_bSDKHasLogoutInPlayerCenterView = Singleton<SdkInterface>.Instance().HasLogoutInPlayerCenterView();
	#endregion

	#region LOGIC
	bool m_bInitialed = false;//初始化 所有消息 sdk 已初始化
	bool m_bLogin = false;
	bool m_bUTF8Ready = false;//所有table表已加载 version 版本信息以准备

    /// <summary>
    /// Set per region in InitSDKUI and applied to m_kFxList in Initialized.
    /// </summary>
    bool m_bShowFxFlag = false;

	/// <summary>
	/// Last Game.LoadFileCount value reported by CheckDownLoadInfo, so each ten-file mark is logged
	/// once.
	/// </summary>
	int m_nLoadFileCount = 0;//loading已经下载了的文件数

	bool m_bShowAgree = false;



    /// <summary>
    /// Merged results of every DownLoadCharInfo response, passed whole to the server list.
    /// </summary>
    Dictionary<string, string> m_charInfo = new Dictionary<string, string>();

    bool m_bKakaoTryRecovery = false;//kakao推出时是否提示恢复帐号

	#endregion

	#region Method

	// Use this for initialization
	void Start () 
	{
        m_kPanelSdkLogin.SetActive(false);

        m_kBtns.SetActive(false);

        // The login button ignores taps until EnableLogin turns its collider back on.
        m_kBtnLogin.GetComponent<BoxCollider>().enabled = false;

        m_kBtnLogout.SetActive(false);

        MessageHelper.AddListener(MessageName.MN_SDKLoginSuccess, OnSDKLoginSuccess);
        MessageHelper.AddListener(MessageName.MN_SDKLogoutSuccess, OnSDKLogoutSuccess);
        InitSDKUI();

        m_kProgressBarRoot.gameObject.SetActive(true);

		UIEventListener.Get(m_kBtnLogin).onClick += OnLogin;
        UIEventListener.Get(m_kBtnSelectServer).onClick += OnShowServerList;
        UIEventListener.Get(m_kBtnCommand).onClick += OnCommand;
		
		// Only CAH_America rescales the background, and only there is the music started with the
		// third Play argument true.
		if(Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
		{
			_AdjustBackgroundImage(m_kTexBg);
			AudioPlayer.Instance().Play(AUDIO_TYPE.AT_Login, "cityBG/CreateChar", true);
		}
		else
		{
			AudioPlayer.Instance().Play(AUDIO_TYPE.AT_Login, "cityBG/CreateChar", false);
		}
	}

	void _AdjustBackgroundImage(GameObject bg)
	{
		//要求能覆盖屏幕
		float defaultRatio = 1f * Screen.width / 960f;
		float scaleRatio = 1f * Screen.height / 640f;
		// A screen relatively taller than 3:2 takes the camera-based scale; otherwise the width is
		// expressed in 640-high units. Example: 1920×1080 gives 2 against 1.6875, so the else
		// branch runs, with integer division sWidth = 1920*640/1080 = 1137 and sHeight =
		// 1137*640/960 = 758.
		if (defaultRatio < scaleRatio)
		{
			GameObject ui_cam = GameObject.Find("UI_CAMERA_Prefab");
			UISingleCamera ui_singlecamera = ui_cam.GetComponent("UISingleCamera") as UISingleCamera;
			//逆向计算, 放大比例设为 960 * cameraSetting.orthographicSize 为准
			bg.transform.localScale = new Vector3(960f * ui_singlecamera.m_kCam.orthographicSize, 640f * ui_singlecamera.m_kCam.orthographicSize, 1f); 
		}
		else
		{
		int sWidth = Screen.width * 640 / Screen.height;
		int sHeight = sWidth * 640 / 960;
		bg.transform.localScale = new Vector3(sWidth, sHeight, 1f);
		}
	}
	
	
    void InitSDKUI()
    {
        // Regions differ in which agreement and code buttons appear and whether login effects
        // show: Japanese, Korean, Thailand and unlisted regions turn the effects on, while
        // TraditionalChinese and CAH_America leave them off.
        switch (Singleton<SdkInterface>.Instance().Data.Language)
        {
            case RegionLanguage.Japanese:
                {
                    m_kSDKBtnJapanAgreement.SetActive(true);
                    UIEventListener.Get(m_kSDKBtnJapanAgreement).onClick += OnShowAgreement;

                    m_kSDKBtnCode.SetActive(true);
                    UIEventListener.Get(m_kSDKBtnCode).onClick += OnCode;

                    m_bShowFxFlag = true;
                }
                break;
            case RegionLanguage.Korean:
                {
                    m_kSDKBtnKoreanAgreement.SetActive(true);
                    UIEventListener.Get(m_kSDKBtnKoreanAgreement).onClick += OnShowAgreement;

                    m_bShowFxFlag = true;
                }
                break;
            case RegionLanguage.TraditionalChinese:
                {
                }
                break;
            case RegionLanguage.Thailand:
                {
                    m_kSDKBtnCode.SetActive(true);
                    UIEventListener.Get(m_kSDKBtnCode).onClick += OnCode;

                    m_bShowFxFlag = true;
                }
                break;
            case RegionLanguage.CAH_America:
                {
                }
                break;
            default:
                {
                    m_bShowFxFlag = true;
                }
                break;
        }

        if (CSVUtility.IsKakao())
        {
            m_kSDKBtnKakaoLogin.SetActive(true);
            UIEventListener.Get(m_kSDKBtnKakaoLogin).onClick += OnBtnKakaoLogin;
        }
        else
        {
            m_kSDKBtnKakaoLogin.SetActive(false);
        }

        // The player center button is hidden while the server panel is open, but its click handler
        // is attached either way.
        m_kSDKPlayerCenter.SetActive(m_bSDKHasPlayerCenterView && m_bSDKHasLogoutInPlayerCenterView && !m_kServerpanel.gameObject.activeSelf);
        UIEventListener.Get(m_kSDKPlayerCenter).onClick += OnShowPlayerCenter;

        // Raw store SDK types show the buttons without waiting; other SDKs need SYSInfoSystem to
        // report a finished SDK init.
        if (Singleton<SdkInterface>.Instance().Data.SdkType == SdkSource.VALSANEX_GooglePlay_Raw ||
            Singleton<SdkInterface>.Instance().Data.SdkType == SdkSource.VALSANEX_AppStore_Raw ||
            SYSInfoSystem.GetSdkInitState())
        {//初始化成功后显示登陆按钮
            m_kBtns.SetActive(true);
        }
    }

    public void EnableLogin()
    {
        m_kBtnLogin.GetComponent<BoxCollider>().enabled = true;
    }

    void InitDebugBtn()
    {
        // Debug and command buttons appear only on a LAN connection.
        if (SYSServerSystem.Instance().BeConnectLan)
		{
			m_kBtnDebug.SetActive(true);
			UIEventListener.Get(m_kNewCharacter).onClick += OnResetUserID;
			UIEventListener.Get(m_kBtnDebug).onClick += OnDebug;


            m_kBtnCommand.SetActive(true);
            bool bOpen = Singleton<ConfigSystem>.Instance().GetBool(ConfigSystem.ConfigType.CommandHelper_Flag, false);
            UILabel label = m_kBtnCommand.GetComponentInChildren<UILabel>();
            if (label != null)
            {
                label.text = !bOpen ? "Help on" : "Help off";
            }
		}
		else
		{
			m_kBtnDebug.SetActive(false);
            m_kBtnCommand.SetActive(false);
		}
    }
    void OnDestroy()
    {
        MessageHelper.RemoveListener(MessageName.MN_SDKLoginSuccess, OnSDKLoginSuccess);
        MessageHelper.RemoveListener(MessageName.MN_SDKLogoutSuccess, OnSDKLogoutSuccess);
		
		AudioPlayer.Instance().Stop(AUDIO_TYPE.AT_Login);
	}

    /// <summary>
    /// Per-frame flow used in place of Update's body when CSVUtility.IsKakao() holds. Unlike
    /// Update, the agreement shows whenever StatusCode is non-zero, the announcement waits for an
    /// SDK login and is kept in m_kAnnouncement, the logout button is forced hidden, and the Kakao
    /// and login buttons are toggled each frame to follow the SDK login state.
    /// </summary>
    void UpdateKakao()
    {
        if (!m_bShowAgree && Game.Instance().IsUTF8StringReady)
        {
            if (Singleton<SdkInterface>.Instance().Data.StatusCode != 0)
            {
                OnShowAgreement(this.gameObject);
            }

            m_bShowAgree = true;
        }

        if(!m_bUTF8Ready && Game.Instance().IsUTF8StringReady && Singleton<SdkInterface>.Instance().Data.IsSdkLogined)
        {
           m_kAnnouncement = ResourceMgr.LoadUIResources("UI/UI_ANN_Prefab");

            m_bUTF8Ready = true;
        }

        if (_IsLogin() && !m_bLogin)
        {
            if (!string.IsNullOrEmpty(Singleton<SdkInterface>.Instance().Data.CharInfo))
            {
                StartCoroutine(DownLoadCharInfo());
            }
            m_bLogin = true;
        }

        // Bar and label mirror Game's initialization until it finishes; a non-negative
        // InitializationDescPercentage appends a rounded percent, so 0.456 becomes 46%.
        if (!Game.Instance().IsInitialized)
        {
            m_kProgress.fillAmount = Game.Instance().InitializationPercentage;
            m_kProgressLabel.text = Game.Instance().InitializationDesc;

			CheckDownLoadInfo();

			if(Game.Instance().InitializationDescPercentage >= 0f)
			{
				m_kProgressLabel.text = Game.Instance().InitializationDesc + 
										string.Format("{0:0.##}", Mathf.RoundToInt(Game.Instance().InitializationDescPercentage * 100)) + "%";
			}
        }

        if (m_kBtnLogout != null && m_kBtnLogout.activeSelf)
        {
            m_kBtnLogout.SetActive(false);
        }

        // StatusCode 1 brings up the recovery prompt at most once per screen; OK and Cancel call
        // the SDK recovery or unregister methods.
        if (!m_bKakaoTryRecovery && Singleton<SdkInterface>.Instance().Data.StatusCode == 1 )
        {
            m_bKakaoTryRecovery = true ;

            Singleton<UIManager>.Instance().ShowConfirmAskUI(ConstString.UI_KAKAO_RECOVERY, OnSelectReqOk, OnSelectReqCancel);
        }

        if (Singleton<SdkInterface>.Instance().IsLogined() && m_kSDKBtnKakaoLogin.activeSelf)
        {
            m_kSDKBtnKakaoLogin.SetActive(false);
        }
        else if(!Singleton<SdkInterface>.Instance().IsLogined() && !m_kSDKBtnKakaoLogin.activeSelf)
        {
            m_kSDKBtnKakaoLogin.SetActive(true);
        }

        // The login button appears only after Initialized has run and the SDK reports a login; the
        // talk panel is ended at the same time.
        if (m_bInitialed && Singleton<SdkInterface>.Instance().IsLogined() && !m_kBtnLogin.activeSelf)
        {
            m_kPanelTalk.SetEndFlag(true);
            m_kBtnLogin.SetActive(true);
        }
        else if (!m_bInitialed || !Singleton<SdkInterface>.Instance().IsLogined())
        {
            if (m_kBtnLogin.activeSelf)
            {
                m_kBtnLogin.SetActive(false);
            }
        }

        // Runs last in the frame, so the login button check above sees m_bInitialed only on the
        // next frame.
        if (Game.Instance().IsInitialized && !m_bInitialed )
        {
            Initialized();
        }
    }

    void OnSelectReqOk()
    {
        Singleton<SdkInterface>.Instance().CallSdkMethod(SdkExtensionMethod.KlKakaoRecoveryUserInfo);
    }

    void OnSelectReqCancel()
    {
        Singleton<SdkInterface>.Instance().CallSdkMethod(SdkExtensionMethod.KlKakaoUnRegister);
    }
	
	// Update is called once per frame
	void Update () 
    {
        // Kakao builds replace the whole per-frame flow below.
        if (CSVUtility.IsKakao())
        {
            UpdateKakao();
            return;
        }

        if(!m_bShowAgree && Game.Instance().IsUTF8StringReady)
		{
            // For Korean players the agreement reappears when the saved Account_Version is empty
            // or differs from the SDK version; since OnSDKLoginSuccess saves the version, it shows
            // once per new version that reaches login.
            if (Singleton<SdkInterface>.Instance().Data.StatusCode != 0 )
            {
				//检测版本
				string str_version = Singleton<SdkInterface>.Instance().Version;
				string str_logVersion = Singleton<ConfigSystem>.Instance().GetString(ConfigSystem.ConfigType.Account_Version);
				if(Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.Korean
                    && (str_version != str_logVersion || 
                    str_logVersion == string.Empty)
                    )
				{
					OnShowAgreement(this.gameObject);
				}
            }
            
			m_bShowAgree = true;
		}

        // One-shot: loads the announcement prefab and fills the version label once the string
        // tables are ready.
        if(!m_bUTF8Ready && Game.Instance().IsUTF8StringReady)
        {
            ResourceMgr.LoadUIResources("UI/UI_ANN_Prefab");
            
            
            m_kVersionNum.text = ConstString.UI_Login_Version + Singleton<SdkInterface>.Instance().Version;
            m_bUTF8Ready = true;
        }

        // Character info is fetched once, after the SDK has a user id, and only when the SDK
        // supplies a CharInfo address.
        if(_IsLogin() && !m_bLogin)
        {
            if (!string.IsNullOrEmpty(Singleton<SdkInterface>.Instance().Data.CharInfo))
            {
                StartCoroutine(DownLoadCharInfo());
            }
            m_bLogin = true;
        }

        if (!Game.Instance().IsInitialized)
        {
            m_kProgress.fillAmount = Game.Instance().InitializationPercentage;
            m_kProgressLabel.text = Game.Instance().InitializationDesc;

            CheckDownLoadInfo();

            if (Game.Instance().InitializationDescPercentage >= 0f)
            {
                m_kProgressLabel.text = Game.Instance().InitializationDesc +
                                        string.Format("{0:0.##}", Mathf.RoundToInt(Game.Instance().InitializationDescPercentage * 100))
                                        + "%";
            }
        }
        else
        {
            if (!m_bInitialed)
            {
                Initialized();
            }

            // Automatic login repeats each frame while the SDK reports a login and
            // SYSLogin.NeedToLogin stays true.
            if (Singleton<SdkInterface>.Instance().IsLogined() && Singleton<SYSLogin>.Instance().NeedToLogin)
            {
                Singleton<SYSLogin>.Instance().Login((int)LoginType.ELT_Normal);
            }
        }

    }

    public void StartTalk()
    {
        m_kPanelTalk.StartTalk();
    }

    /// <summary>
    /// Runs once, when Game finishes initializing: swaps the progress bar for the login controls,
    /// picks the default server, sets up debug buttons and sends the loading-time log.
    /// </summary>
    void Initialized()
    {
        m_bInitialed = true;

		RenderUtility.LoadUITexture(m_kFacebookLogin, "Essential/_Sync/UI/Login/facebook_login_button", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
		RenderUtility.LoadUITexture(m_kGoogleLogin, "Essential/_Sync/UI/Login/google_login_button", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);

		m_kProgressBarRoot.SetActive(false);

        m_kPanelTalk.SetEndFlag(true);

        m_kFxList.SetActive(m_bShowFxFlag);

        m_kServerSelect.SetDefaultServer();
        InitDebugBtn();

        ShowBtnServer(true);

        StartCoroutine(this.SendLogToPHP(EClientLogType.ECLT_LoadingTime));

        Debug.Log("****111****UILoginReceiver.cs***");

        m_kBtns.SetActive(true);
    }

    public void ShowBtnServer(bool flag)
    {
        m_kBtnSelectServer.SetActive(flag);
    }

    /// <summary>
    /// Opens the SDK login view, and when the SDK is already logged in goes straight on to
    /// OnSDKLoginSuccess without waiting for the message.
    /// </summary>
    void OnLogin(GameObject go)
    {
        Debug.Log("******zhu xiao api**444*");
        Singleton<SdkInterface>.Instance().ShowLoginView();

        if(Singleton<SdkInterface>.Instance().IsLogined())
        {
            OnSDKLoginSuccess();
        }
    }

    void OnLogout(GameObject go)
    {
        Debug.Log("******zhu xiao api**000*");
        Singleton<SdkInterface>.Instance().CallSdkMethodLogout();
    }

    /// <summary>
    /// Maps the chosen name to its index in the connect list; if several entries share the name,
    /// the last match is kept.
    /// </summary>
    void OnSelectionChange(string selectedItemName)
    {
        Debug.Log("OnSelect" + selectedItemName);

        List<ConnectInfo> infoList = SYSServerSystem.Instance().GetNewConnectList();

        for (int i = 0; i < infoList.Count; i++)
        {
            ConnectInfo info = infoList[i];

            if (selectedItemName == info.m_strConnectName)
            {
                SYSServerSystem.Instance().SetSelectConnectInfo(i);
            }
        }

    }

    /// <summary>
    /// The login button follows the server panel, except on the SelteNor_Kakao_GooglePlay channel
    /// before the SDK has logged in, where it is left as it is.
    /// </summary>
    public void OnChooseServerClick(bool bActive)
    {
        if ( Singleton<SdkInterface>.Instance().Data.ChannelType !=SdkSource.SelteNor_Kakao_GooglePlay 
            ||Singleton<SdkInterface>.Instance().Data.IsSdkLogined
            )
        {
            m_kBtnLogin.SetActive(bActive);
        }
    }


    /// <summary>
    /// A user counts as logged in once the SDK user id is non-null and non-empty.
    /// </summary>
    bool _IsLogin()
    {
        string sdkUID = Singleton<SdkInterface>.Instance().Data.SdkUId;
        if (sdkUID == null || sdkUID.Length < 1)
        {
            return false;
        }

        return true;
    }

    void OnShowServerList(GameObject kGo)
    {
        ShowBtnServer(false);
        m_kServerSelect.InitUI();
    }

    /// <summary>
    /// Flips the saved helper flag, and turning it on also opens the helper log; the label is set
    /// from the value before the flip and the debug panel is closed.
    /// </summary>
    void OnCommand(GameObject kGo)
    {
        bool bOpen = Singleton<ConfigSystem>.Instance().GetBool(ConfigSystem.ConfigType.CommandHelper_Flag, false);
        Singleton<ConfigSystem>.Instance().SetBool(ConfigSystem.ConfigType.CommandHelper_Flag, !bOpen);

        if (!bOpen)
        {
            Game.Instance().OpenHelperLog();
        }

        UILabel label = m_kBtnCommand.GetComponentInChildren<UILabel>();
        if (label != null)
        {
            label.text = !bOpen ? "Help on" : "Help off";
        }

        m_kPanelDebug.SetActive(false);
    }

    /// <summary>
    /// Reports download progress in steps of ten files: the count must be a multiple of 10 and
    /// above the last reported value. Counts 10 then 20 log "1" and "2"; as this is polled per
    /// frame, a multiple passed between frames is not logged.
    /// </summary>
    void CheckDownLoadInfo()
    {
        int nCount = Game.Instance().LoadFileCount;

        if(nCount % 10 == 0 && m_nLoadFileCount < nCount)
        {
            m_nLoadFileCount = nCount;

            SYSInfoSystem.Instance().AddClientLog(EClientLogType.ECLT_DownLoad, (nCount/10).ToString());

            StartCoroutine(this.SendLogToPHP(EClientLogType.ECLT_DownLoad));
        }
    }

    IEnumerator DownLoadCharInfo()
    {
        int nSDKType = (int)Singleton<SdkInterface>.Instance().Data.SdkType;

        string strSDKUid = Singleton<SdkInterface>.Instance().Data.SdkUId;
        string strSDKCharInfo = Singleton<SdkInterface>.Instance().Data.CharInfo;

        // The CharInfo address serves as a prefix: the numeric SDK type is appended directly, then
        // the account parameter with the SDK user id.
        string url = strSDKCharInfo + nSDKType.ToString() + "&account=" + strSDKUid;
        WWW www = new WWW(url);
        yield return www;

        // An empty response ends the download without touching the server list.
        string content = www.text;
        if (content == string.Empty)
        {
            yield break;
        }

        Dictionary<string, string> tmpCharInfo = new Dictionary<string, string>();

        // Entries merge into m_charInfo, so a key seen again takes the newer value.
        tmpCharInfo = JsonMapper.ToObject<Dictionary<string, string>>(content);
        if (tmpCharInfo != null)
        {
            foreach(var kPair in tmpCharInfo)
            {
                m_charInfo[kPair.Key] = kPair.Value;
            }
        }

        m_kServerSelect.InitCharInfo(m_charInfo);
    }

    /// <summary>
    /// Fire-and-forget request: spaces in the address become '*', the response is ignored, and a
    /// null or empty address sends nothing.
    /// </summary>
    IEnumerator SendLogToPHP(EClientLogType eType)
    {
        string url = SYSInfoSystem.Instance().GetClientLogURL(eType);

        if (url != null && url != string.Empty)
        {
            url = url.Replace(" ", "*");

            WWW www = new WWW(url);
            yield return www;
        }
    }

    /// <summary>
    /// Opens the debug panel and refreshes the command label from the saved flag.
    /// </summary>
    void OnDebug(GameObject kGo)
    {
        m_kPanelDebug.SetActive(true);

        UILabel label = m_kBtnCommand.GetComponentInChildren<UILabel>();
        if (label != null)        {
            bool bOpen = Singleton<ConfigSystem>.Instance().GetBool(ConfigSystem.ConfigType.CommandHelper_Flag, false);
            label.text = !bOpen ? "Help on" : "Help off";
        }
    }

    void genRandomDeviceID()
    {
            Singleton<ConfigSystem>.Instance().SetString(ConfigSystem.ConfigType.Account_MacID, string.Empty);
	}

    string getDeviceID()
    {
        if ( Singleton<ConfigSystem>.Instance().GetString(ConfigSystem.ConfigType.Account_DeviceID)
            .Length < 1)
        {
            genRandomDeviceID ();
        }

        return Singleton<ConfigSystem>.Instance()
                    .GetString(ConfigSystem.ConfigType.Account_DeviceID);
    }

    void OnResetUserID(GameObject kGo)
    {
        genRandomDeviceID ();
    }

    void setUIDFromDebugPabel()
    {
        // A failed parse sets m_iUID_DEBUG to 0.
        int.TryParse(m_kPanelDebug.transform.Find("input/inputValue").GetComponent<UILabel>().text, out Game.Instance().m_iUID_DEBUG);
    }

    /// <summary>
    /// Opens the input prefab for the code button shown in the Japanese and Thailand regions.
    /// </summary>
    void OnCode(GameObject kgo)
    {
        ResourceMgr.LoadUIResources("UI/UI_Inherit_Input_Prefab");
    }

    void OnOpenFaceBookURL(GameObject kgo)
    {
        Application.OpenURL("https://www.facebook.com/sample.page?fref=ts");
    }

	void OnFacebookBtnClick(GameObject kGo)
	{
		Singleton<SdkInterface>.Instance().CallSdkMethod(SdkExtensionMethod.FacebookLogin);
	}

	void OnGoogleBtnClick(GameObject kGo)
	{
		Singleton<SdkInterface>.Instance().CallSdkMethod(SdkExtensionMethod.GooglePlusLogin);
	}
	
    /// <summary>
    /// Only Japanese and Korean regions get an agreement; the prefab is loaded and then told which
    /// agreement type to show. The argument is unused, so Update passes its own object.
    /// </summary>
    void OnShowAgreement(GameObject kGo)
    {
        if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.Japanese ||
            Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.Korean )
        {    
            GameObject kobj = ResourceMgr.LoadUIResources("UI/UI_AGREEMENT_Prefab");
            if (kobj == null)
            {
                return;
            }


            switch (Singleton<SdkInterface>.Instance().Data.Language)
            {
                case RegionLanguage.Korean:
                    {
                        kobj.GetComponent<UIAgreement>().OnSelectAgreementType(EAgreementType.EAT_Korea);
                    }
                    break;
                case RegionLanguage.Japanese:
                    {
                        kobj.GetComponent<UIAgreement>().OnSelectAgreementType(EAgreementType.EAT_Japan);
                    }
                    break;
            }
        }
    }

    void OnBtnKakaoLogin(GameObject go)
    {

    }

    /// <summary>
    /// Checks the same two SDK flags as the button's visibility, so taps do nothing without player
    /// center support.
    /// </summary>
    void OnShowPlayerCenter(GameObject kGo)
    {
        if (m_bSDKHasPlayerCenterView && m_bSDKHasLogoutInPlayerCenterView)
        {
            Singleton<SdkInterface>.Instance().ShowPlayerCenterView();
        }
    }

    /************************************** 消息 ***************************************************/

    void OnSDKLoginSuccess()
    {
        // Login messages that arrive before Initialized has run are ignored.
        if (!m_bInitialed )
        {
            return;
        }

        // Copies the debug panel input into Game's debug UID before logging in.
        setUIDFromDebugPabel();

        Dictionary<string, int> stateList = SYSServerSystem.Instance().GetServerState();
        ConnectInfo info = SYSServerSystem.Instance().GetSelectConnectInfo();

        // A state of 3 for the selected game server stops the login with a notice.
        if (stateList.ContainsKey(info.m_iGameServerID.ToString()) && stateList[info.m_iGameServerID.ToString()] == 3)
        {
            // 服务器维护中
            SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.NetMantainance);
            return;
        }

        Singleton<SYSMsgWaitSystem>.Instance().DisableScreenWaitForEvent(EEventType.ET_Login, 0f, 15f);

        // Saving the version here is what keeps Update's Korean agreement check quiet on later
        // launches with the same version.
        string str_version = Singleton<SdkInterface>.Instance().Version;
        Singleton<ConfigSystem>.Instance().SetString(ConfigSystem.ConfigType.Account_Version, str_version);

        Singleton<SYSLogin>.Instance().Login((int)LoginType.ELT_Normal);
    }

    void OnSDKLogoutSuccess()
    {
    }

    #endregion
}
