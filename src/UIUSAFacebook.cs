/*
 * Runs a social panel with a base menu and two sub-panels, one for promotion and one for invites.
 * Start runs InitUI once, which fills the promotion text, builds the invite list and hooks up
 * every button; after that the handlers only switch panels or call out. Sharing sends the
 * promotion text and configured links through the SDK, inviting calls the SDK's game invite, and
 * the reward button opens the activity UI.
 */
using UnityEngine;
using System.Collections.Generic;
using sanguoprotocol;

public class UIUSAFacebook : MonoBehaviour 
{
	public GameObject m_kPanelBase;
	public GameObject m_kBtnTuiGuang;
	public GameObject m_kBtnInvite;
	public GameObject m_kBtnMainURL;
	public GameObject m_kBtnBaseClose;

	public GameObject m_kPanelTuiGuang;
	public UILabel m_kLabTuiGuangDesc;
	public UILabel m_kLabTuiGuangTitle;
	public GameObject m_kBtnTuiGuangReward;
	public GameObject m_kBtnTuiGuangShare;
	public GameObject m_kBtnTuiGuangClose;

	public GameObject m_kPanelInvite;
	public GameObject m_kBtnInviteClose;
	public List<UITexture> m_kListTexReward;
	public List<UILabel> m_kListLabCount;
	public List<UILabel> m_kListLabName;

	public GameObject m_kInviteGirdBase;
	public GameObject m_kInviteItemBase;
	public GameObject m_kBtnDoInvite;

    private CSVActivity.Item m_kActivityItem = null;
    private ActivityPlayerData m_kPlayerData = null;
    private int m_nActivityID;
    private EInviteState m_eState;
    private bool bInit = false;
	
	void Start () 
	{
		InitUI();
	}

	private void RefreshUI()
	{
		//放列表
		int nMaxIndex = CSVFacebookInviteConfig.Instance().m_kItems.Count;
		// One invite row per config entry, numbered from 1 to the entry count.
		for(int index = 1; index <= nMaxIndex; index++)
		{
			GameObject kGo = NGUITools.AddChild(m_kInviteGirdBase.gameObject, m_kInviteItemBase);
			UIInviteItem kUIInviteItem = kGo.GetComponent<UIInviteItem>();
			if (kUIInviteItem != null)
			{
				kUIInviteItem.SetData(index);
			}
		}
		// The template stays in place but hidden after the rows are cloned from it.
		m_kInviteItemBase.SetActive(false);
	}

	private void InitUI()
	{
		//公告内容
		int nZone = Singleton<ConfigSystem>.Instance().GetInt(ConfigSystem.ConfigType.TimeZone);
		// The promotion text takes the time-zone name, server name, player name and invite ID in
		// that order; OnDoShare reuses it as the share description.
		string strZone = SYSInfoSystem.Instance().GetTimeZoneName((ETimeZone)nZone);
		string strServer = SYSServerSystem.Instance().GetServerNameByID((int)PlayerData.Instance().GetServerID());
		string strName = PlayerData.Instance().GetPlayerName();
		string strID = SYSInfoSystem.Instance().GetInviteIDOnly();
		m_kLabTuiGuangDesc.text = string.Format(ConstString.UI_USA_Notice01, strZone, strServer, strName, strID);
		
		RefreshUI();
		
		//主界面按钮
		UIEventListener.Get(m_kBtnTuiGuang).onClick += OnBaseBtn; 
		UIEventListener.Get(m_kBtnInvite).onClick += OnBaseBtn; 
		UIEventListener.Get(m_kBtnMainURL).onClick += OnBaseBtn; 
		UIEventListener.Get(m_kBtnBaseClose).onClick += OnClose;
		
		//推广界面功能
		UIEventListener.Get(m_kBtnTuiGuangClose).onClick += OnClose; 
		UIEventListener.Get(m_kBtnTuiGuangReward).onClick += ShowInviteReward; 
		UIEventListener.Get(m_kBtnTuiGuangShare).onClick += OnDoShare; 
		
		//邀请界面功能
		UIEventListener.Get(m_kBtnInviteClose).onClick += OnClose; 
		UIEventListener.Get(m_kBtnDoInvite).onClick += OnDoInvite;

        bInit = true;
    }


	void OnDestroy()
    {

    }

	void OnBaseBtn (GameObject kGo)
    {
		// All three menu buttons share this handler; each sub-panel button shows its own panel and
		// hides the others.
		if (kGo == m_kBtnTuiGuang)
		{
			m_kPanelTuiGuang.SetActive(true);
			m_kPanelInvite.SetActive(false);
			m_kPanelBase.SetActive(false);
		}
		else if (kGo == m_kBtnInvite)
		{
			m_kPanelTuiGuang.SetActive(false);
			m_kPanelInvite.SetActive(true);
			m_kPanelBase.SetActive(false);
		}
		else if (kGo == m_kBtnMainURL)
		{
			// The main link opens externally and leaves the panels unchanged.
			Application.OpenURL(GetURL(0));
		}
	}

	private void OnClose( GameObject kGo )
	{
		// The base close button closes the whole full-screen UI; the sub-panel close buttons
		// return to the base menu.
		if (kGo == m_kBtnBaseClose)
		{
			Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_USA_facebook);
		}
		else if (kGo == m_kBtnTuiGuangClose)
		{
			m_kPanelTuiGuang.SetActive(false);
			m_kPanelBase.SetActive(true);
		}
		else if (kGo == m_kBtnInviteClose)
		{
			m_kPanelInvite.SetActive(false);
			m_kPanelBase.SetActive(true);
		}
	}

	private void ShowInviteReward( GameObject kGo )
	{
		//打开活动界面
		GameObject kActivityUi = Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_ACTIVITY_BASE);
		if (kActivityUi == null)
			return;
		// Places the activity UI 2 units nearer on z than this one.
		kActivityUi.gameObject.transform.localPosition = gameObject.transform.localPosition + new Vector3(0, 0, -2);
		UIActivityBase kBase = kActivityUi.GetComponent<UIActivityBase>();
		if (kBase == null)
			return;
		//关联UI
		int nDefaultSelectActivityID = Singleton<SYSActivitySystem>.Instance().GetActivityIDByType(EActivityType.EAT_FriendInvite);
		// Preselects the friend-invite activity in the activity UI.
		kBase.SetDefaultSelect(nDefaultSelectActivityID);
	}

	private void OnDoShare( GameObject kGo )
	{
		//分享逻辑
		string strTitle = ConstString.UI_USA_Notice10;
		string strDesc = m_kLabTuiGuangDesc.text;
		string strLink = GetURL(1);
		string strPicture= GetURL(2);

		Singleton<SdkInterface>.Instance().CallSdkMethod(SdkExtensionMethod.FacebookShareLink, 
		                                                 strTitle,
		                                                 strDesc,
		                                                 strLink,
		                                                 strPicture);
		// After sharing, the view returns to the base menu.
		m_kPanelTuiGuang.SetActive(false);
		m_kPanelBase.SetActive(true);
	}

	private bool bIsInvite = false;
	private void OnDoInvite( GameObject kGo )
	{
		bIsInvite = true;
		Singleton<SdkInterface>.Instance().CallSdkMethodFacebookGameInvite();
	}

	private string GetURL(int nIndex)
	{
		string str = "";
		// Index 0 builds the key "URL0" + 0 = "URL00" and index 1 reads "URL01" from the same INI
		// section; any other index returns a fixed picture address.
		switch (nIndex)
		{
		case 0:
			Singleton<UT_IniConfigSystem>.Instance().Get("CAHFacebook", "URL0" + nIndex, out str);
			break;
		case 1:
			Singleton<UT_IniConfigSystem>.Instance().Get("CAHFacebook", "URL0" + 1, out str);
			break;
		default:
			str = "http://cdn.example/images/pic.jpg";
			break;
		}
		return str;
	}

    /// <summary>
    /// Three states, numbered from 0.
    /// </summary>
    enum EInviteState
    {
        EIS_None = 0,
        EIS_HasInvited,
        EIS_HasReward,
    }
}
