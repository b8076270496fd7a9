/*
 * Runs a settings panel. Start wires button handlers, hides the six extra buttons, shows the two
 * SDK service buttons only when the SDK reports the service, and picks which panel variants to
 * show from channel and SDK checks. Quality and sound clicks first change QualityManager or
 * ConfigSystem and then call _RefreshUI, which redraws every indicator from that stored state.
 * Update keeps the achievement button background in step with service availability each frame.
 * Closing plays the panel animation backwards and closes the UI after 0.3 seconds.
 */
using UnityEngine;



public class UIConfig : MonoBehaviour
{
	/// <summary>
	/// The SPOT pair marks the selected quality level; the BTN pair shows the sound switch state.
	/// </summary>
	private const string SPOT_ENABLE = "ChooseButton01_Atlas";
	private const string SPOT_DISABLE = "ChooseButton02_Atlas";
	private const string BTN_ENABLE = "SwitchButton01_Atlas";
	private const string BTN_DISABLE = "SwitchButton02_Atlas";

	public GameObject m_kExitBtn;
	public GameObject m_kGameEffectLow;
	public GameObject m_kGameEffectNormal;
	public GameObject m_kGameEffectHigh;
	public UISprite m_kEffectLowSprite;
	public UISprite m_kEffectNormalSprite;
	public UISprite m_kEffectHighSprite;
	public GameObject m_kGameMusic;
	public UISprite m_kGameMusicSprite;
	public UILabel _musicConfig;
	public GameObject m_kLogout;
	public GameObject m_kAudioChat;
	public GameObject m_kAudioChatToggle;
	public UISprite m_kAudioChatSprite;
	public UILabel _audioChat;
	public GameObject m_kOld;
	public GameObject m_kSDKSetting;
	public GameObject m_kBtnDoSomething1;
	public GameObject m_kBtnDoSomething2;
	public GameObject m_kBtnDoSomething3;
	public GameObject m_kBtnDoSomething4;
	public GameObject m_kBtnDoSomething5;
	public GameObject m_kBtnDoSomething6;
	public GameObject m_kBtnGoogleLogin;
	public GameObject m_kBtnGoogleAchievement;
    public UITexture m_kBtnAchievementBgEnable;
    public UITexture m_kBtnAchievementBgDisable;
    public GameObject m_kAnimationPanel;
    public GameObject m_kPanelBase;
    public GameObject m_kPanelUSA;

	/// <summary>
	/// Volume to restore when sound is switched back on; captured just before muting, and 1 until
	/// then.
	/// </summary>
	private float _lastVolume = 1f;
	// Use this for initialization

	void Start()
	{		
        // Both SDK buttons start hidden and are shown again below only if the SDK reports the
        // service.
        if (this.m_kBtnGoogleLogin != null) this.m_kBtnGoogleLogin.SetActive(false);
        if (this.m_kBtnGoogleAchievement != null) this.m_kBtnGoogleAchievement.SetActive(false);

		UIEventListener.Get(this.m_kLogout).onClick += OnBtnLogoutClick;
		UIEventListener.Get( m_kExitBtn ).onClick += OnExit;
		UIEventListener.Get( m_kGameEffectLow ).onClick += OnQualityChange;
		UIEventListener.Get( m_kGameEffectNormal ).onClick += OnQualityChange;
		UIEventListener.Get( m_kGameEffectHigh ).onClick += OnQualityChange;
		UIEventListener.Get( m_kGameMusic ).onClick += OnGameMusic;
		// The audio chat handler only redraws; it is attached only when m_kAudioChat is assigned.
		if(m_kAudioChat != null) {
			UIEventListener.Get(m_kAudioChatToggle).onClick += OnAudioChatToggle;
		}
        // The six extra buttons start hidden.
        this.m_kBtnDoSomething1.SetActive(false);
        this.m_kBtnDoSomething2.SetActive(false);
        this.m_kBtnDoSomething3.SetActive(false);
        this.m_kBtnDoSomething4.SetActive(false);
        this.m_kBtnDoSomething5.SetActive(false);
        this.m_kBtnDoSomething6.SetActive(false);
		if (this.m_kBtnGoogleLogin != null)
		{
            UIEventListener.Get(this.m_kBtnGoogleLogin).onClick += OnGoogleLogin;
            // The login button also needs CheckGoolge to pass, while the achievement button below
            // needs only the service check.
            this.m_kBtnGoogleLogin.SetActive(Singleton<SdkInterface>.Instance().CallSdkMethodReturnBool(SdkExtensionMethod.HasGoogleService) && this.CheckGoolge());
		}
		if (this.m_kBtnGoogleAchievement != null)
		{
			UIEventListener.Get(this.m_kBtnGoogleAchievement).onClick += OnOpenAchievement;
			this.m_kBtnGoogleAchievement.SetActive(Singleton<SdkInterface>.Instance().CallSdkMethodReturnBool(SdkExtensionMethod.HasGoogleService));
		}
		// Indicators are drawn after the handlers are attached, from the stored settings.
		_RefreshUI();

        // For this channel, the old settings block is hidden and replaced by a prefab loaded at
        // runtime under m_kSDKSetting.
        if (CSVUtility.IsKakao())
        {
            this.m_kOld.gameObject.SetActive(false);            
            GameObject kNewObj = ResourceMgr.LoadUIResources("UI/UI_KAKAOCONFIG_Prefab");
            UIManager.AddChild(m_kSDKSetting, kNewObj);
        }
        else
        {
            this.m_kOld.gameObject.SetActive(true);
        }

        // Exactly one of the two base panels is active, chosen by SDK type.
        if (SYSInfoSystem.Instance().IsCAHsdktype())
        {
            this.m_kPanelUSA.gameObject.SetActive(true);
            this.m_kPanelBase.gameObject.SetActive(false);
        }
        else
        {
            this.m_kPanelUSA.gameObject.SetActive(false);
            this.m_kPanelBase.gameObject.SetActive(true);
        }
	}

	void Update()
	{
        // With the service present, channels passing CheckGoolge show the background matching
        // IsGoogleServiceAvailable, while the excluded channels show the enabled background.
        if (Singleton<SdkInterface>.Instance().CallSdkMethodReturnBool(SdkExtensionMethod.HasGoogleService))
        {
			if(CheckGoolge())
			{
                if (Singleton<SdkInterface>.Instance().CallSdkMethodReturnBool(SdkExtensionMethod.IsGoogleServiceAvailable))
                {
                    this.m_kBtnAchievementBgEnable.gameObject.SetActive(true);
                    this.m_kBtnAchievementBgDisable.gameObject.SetActive(false);
                }
                else
                {
                    this.m_kBtnAchievementBgEnable.gameObject.SetActive(false);
                    this.m_kBtnAchievementBgDisable.gameObject.SetActive(true);
                }
			}
			else
			{
                this.m_kBtnAchievementBgEnable.gameObject.SetActive(true);
                this.m_kBtnAchievementBgDisable.gameObject.SetActive(false);
			}
		}
	}

	void OnReturn()
	{
		OnExit( null );
	}

	void OnExit( GameObject kGo )
	{
        // The close waits 0.3 seconds while the panel animation plays in reverse; OnReturn reaches
        // here with a null sender.
        Invoke("CloseUI", 0.3f);
        ResourceMgr.ReplayAnimatioinBackwards(m_kAnimationPanel, 1.5f);
	}

    void CloseUI()
    {
        Singleton<UIManager>.Instance().CloseConfigUI();
    }

	void OnQualityChange( GameObject kGo )
	{
		// The pressed button is matched by reference; an unknown sender changes nothing but still
		// redraws.
		if( kGo == m_kGameEffectLow )
		{
			Singleton<QualityManager>.Instance().SetQualityLevel( QualityLevel.Low );
		}
		else if( kGo == m_kGameEffectNormal )
		{
			Singleton<QualityManager>.Instance().SetQualityLevel( QualityLevel.Medium );
		}
		else if( kGo == m_kGameEffectHigh )
		{
			Singleton<QualityManager>.Instance().SetQualityLevel( QualityLevel.High );
		}
		_RefreshUI();
	}

	void OnAudioChatToggle(GameObject go)
	{
		_RefreshUI();
	}

	void OnGameMusic( GameObject kGo )
	{
		// isOn is the new state, the inverse of the stored flag, which defaults to on.
		bool isOn = !Singleton<ConfigSystem>.Instance().GetBool( ConfigSystem.ConfigType.Effect_SoundSwitch, true );

		Singleton<ConfigSystem>.Instance().SetBool( ConfigSystem.ConfigType.Effect_SoundSwitch, isOn );

		// The current volume is saved before _RefreshMusic sets it to 0, so switching back
		// restores it: a volume of 0.6 is stored on mute and set again on unmute.
		if( !isOn )	//mute sound
		{
			_lastVolume = AudioListener.volume;
		}

		_RefreshUI();
	}

	void OnBtnLogoutClick(GameObject go)
	{
        Debug.Log("******zhu xiao api**000*");
		Singleton<SdkInterface>.Instance().CallSdkMethodLogout();
	}

	void OnDoSomething1(GameObject go)
	{
		// In Japanese, the first extra action shows the shop-law help instead of the SDK action.
		if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.Japanese)
		{
			OnShopLaw();
			return;
		}
		Singleton<SdkInterface>.Instance().DoSomething1();
	}

	void OnDoSomething2(GameObject go)
	{
		Singleton<SdkInterface>.Instance().DoSomething2();
	}

	void OnDoSomething3(GameObject go)
	{
		Singleton<SdkInterface>.Instance().DoSomething3();
	}

	void OnDoSomething4(GameObject go)
	{
		// In Japanese, the fourth action opens the inherit settings screen and closes this panel.
		if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.Japanese)
		{
			Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_Inherit_Set);
            OnExit(null);
			return;
		}
		Singleton<SdkInterface>.Instance().DoSomething4();
	}
		
	void OnDoSomething5(GameObject go)
	{
		Singleton<SdkInterface>.Instance().DoSomething5();
	}

	void OnDoSomething6(GameObject go)
	{
		Singleton<SdkInterface>.Instance().DoSomething6();
	}

	void OnGoogleLogin(GameObject kGo)
	{
		Singleton<SdkInterface>.Instance().CallSdkMethod(SdkExtensionMethod.GooglePlusLogin);
	}

	void OnOpenAchievement(GameObject kGo)
	{
		// Achievements open only when the service reports itself available.
		if (Singleton<SdkInterface>.Instance().CallSdkMethodReturnBool(SdkExtensionMethod.IsGoogleServiceAvailable))
		{
			Singleton<SdkInterface>.Instance().CallSdkMethod(SdkExtensionMethod.DisplayAchievement);
		}
	}
	private void _RefreshUI()
	{
		QualityLevel eCurLevel = Singleton<QualityManager>.Instance().GetQualityLevel();
		// Each quality marker gets the enabled sprite only when it matches the current level, so
		// at most one is lit.
		m_kEffectLowSprite.spriteName = (eCurLevel == QualityLevel.Low)?SPOT_ENABLE	: SPOT_DISABLE;
		m_kEffectNormalSprite.spriteName = (eCurLevel == QualityLevel.Medium)?SPOT_ENABLE	: SPOT_DISABLE;
		m_kEffectHighSprite.spriteName = (eCurLevel == QualityLevel.High)?SPOT_ENABLE		: SPOT_DISABLE;

		_RefreshAudioChat();
		_RefreshMusic();
	}

	private void _RefreshMusic()
	{
		bool isOn = Singleton<ConfigSystem>.Instance().GetBool( ConfigSystem.ConfigType.Effect_SoundSwitch, true );
		m_kGameMusicSprite.spriteName = ( isOn ? BTN_ENABLE : BTN_DISABLE );
		_musicConfig.text = (isOn ? ConstString.Open : ConstString.Close);
		// Every redraw re-applies either mute or the saved volume to the listener.
		AudioListener.volume = isOn ? _lastVolume : 0;
	}

	private void _RefreshAudioChat()
	{
	}

	private void OnShopLaw()
	{
		GameObject go = Singleton<UIManager>.Instance().ShowHelpUI(UIHelp.HelpItem.HI_ShopLaw);
		// The help panel, when one is returned, is shifted by -2.5 on its local z axis.
		if (go != null)
			go.transform.localPosition += new Vector3(0f, 0f, -2.5f);
	}

	private bool CheckGoolge()
	{
		// Returns false for the three listed channel types and true for every other channel.
		if((Singleton<SdkInterface>.Instance().Data.ChannelType == SdkSource.SelteNor_Thailand_GooglePlay
			||Singleton<SdkInterface>.Instance().Data.ChannelType == SdkSource.SelteNor_Thailand_ThirdParty
			||Singleton<SdkInterface>.Instance().Data.ChannelType == SdkSource.SelteNor_English_GooglePlay)) //泰国认为google+不存在
		{
			return false;
		}
		
		return true;
	}
}
