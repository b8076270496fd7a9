/*
 * Shows the guild-war battle overlay: the two guild names, a red-versus-blue score bar, per-side
 * score digits and alive/total troop counts, all read from the SYSGuildBattleSystem singleton.
 * Update polls that system's m_nBattleDirty counter and redraws only when it differs from the
 * cached copy. Awake must run before OnOpen or OnClose, because it gathers the clip names that the
 * enter and close coroutines play. Quitting goes through a confirmation dialog before the battle
 * UI is closed and the guild scene is entered again.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using sanguoprotocol;

public class UIGuildWarGlobal : MonoBehaviour 
{
	public GameObject m_kBtnNormal;
	public GameObject m_kBtnQuit;
	public UISprite m_kSlideBar;
	public UILabel m_kGuildNameR;
	public UILabel m_kGuildNameB;
	public UIAtlasTypography m_kGuildScoreR;
	public UIAtlasTypography m_kGuildScoreB;
	public UILabel m_kGuildTroopR;
	public UILabel m_kGuildTroopB;
	public Animation m_kPanelAnimation;
	/// <summary>
	/// Holds the first two clip names found on m_kPanelAnimation: index 0 is played on open, index
	/// 1 on close.
	/// </summary>
	private string[] m_kEnterAni = new string[2];
    ChatMsg m_ChatMsg;
	UIPanelSwitch m_kPanelSwitch;
	public UIMainChatPanel m_kBtnChat;
    public UILabel m_kNewWorldMsg;
    public GameObject m_kChatBg;

	/// <summary>
	/// Last seen value of the battle system's dirty counter; -1 forces a redraw on the first Update
	/// unless the counter itself is -1.
	/// </summary>
	private int m_nDirty = -1;
	
	void Awake()
	{
		m_kPanelSwitch = GetComponent<UIPanelSwitch>();
		int _index = 0;
		// Takes clip names in the Animation component's enumeration order and stops after two;
		// with fewer clips the remaining entries stay null.
		foreach( AnimationState _kState in m_kPanelAnimation )
		{
			m_kEnterAni[_index++] = _kState.name;
			if( _index == m_kEnterAni.Length )
				break;
		}		
	}
	
	// Use this for initialization
	void Start() 
	{
		m_kGuildNameR.text = Singleton<SYSGuildBattleSystem>.Instance().m_strNameRed;
		m_kGuildNameB.text = Singleton<SYSGuildBattleSystem>.Instance().m_strNameBlue;

		m_kBtnChat.gameObject.SetActive(Singleton<SYSGuildBattleSystem>.Instance().GetJoin());
		
		UIEventListener.Get(m_kBtnNormal).onClick += OnBtnNormal;
		UIEventListener.Get(m_kBtnQuit).onClick += OnBtnQuit;

        m_kBtnChat.gameObject.transform.localPosition -= new Vector3(UIUtility.GetDockOffsetX(), 0f, 0f);
	}
	
	// Update is called once per frame
	void Update() 
	{
        if (m_nDirty != Singleton<SYSGuildBattleSystem>.Instance().m_nBattleDirty)
		{
			m_nDirty = Singleton<SYSGuildBattleSystem>.Instance().m_nBattleDirty;
			_refreshUI();
		}

        updateNewWorldMsg();
	}
	
	void _refreshUI()
	{
		//绘制状态条
		int _iPointTotal = Singleton<SYSGuildBattleSystem>.Instance().m_iPointRed + Singleton<SYSGuildBattleSystem>.Instance().m_iPointBlue;
		// Red's share of the combined points, e.g. red 30 and blue 10 give 30/40 = 0.75; with no
		// points yet the bar sits at 0.5 instead of dividing by zero.
		m_kSlideBar.fillAmount = _iPointTotal == 0 ? 0.5f : (float)Singleton<SYSGuildBattleSystem>.Instance().m_iPointRed / (float)_iPointTotal;

		
		//绘制积累积分 List<string>  E_ANIM_NAME
		List<string> _numList = new List<string>();
		// Peels decimal digits least significant first into sprite names, then reverses them: 305
		// yields D5, D0, D3 and shows D3 D0 D5. A score of 0 gives an empty list.
		for( int i = Singleton<SYSGuildBattleSystem>.Instance().m_iPointRed; i != 0; i = i / 10  )
		{
			_numList.Add("D" + i % 10);
		} 
		_numList.Reverse();
		m_kGuildScoreR.Show(_numList);
		
		// The list is reused for blue, so red's digits are cleared out before blue's are added.
		_numList.Clear();
		for( int i = Singleton<SYSGuildBattleSystem>.Instance().m_iPointBlue; i != 0; i = i / 10  )
		{
			_numList.Add("D" + i % 10);
		} 
		_numList.Reverse();
		m_kGuildScoreB.Show(_numList);

		//绘制军团人数
		m_kGuildTroopR.text = ConstString.UI_GuildWar_Troops_Count + Singleton<SYSGuildBattleSystem>.Instance().GetAliveCount( EGuildType.EGT_RED ) + "/" + Singleton<SYSGuildBattleSystem>.Instance().m_iTotalMemberRed;
		m_kGuildTroopB.text = ConstString.UI_GuildWar_Troops_Count + Singleton<SYSGuildBattleSystem>.Instance().GetAliveCount( EGuildType.EGT_BLUE ) + "/" + Singleton<SYSGuildBattleSystem>.Instance().m_iTotalMemberBlue;
	}


    private void updateNewWorldMsg()
    {
    }

    private IEnumerator clock()
    {
        yield return new WaitForSeconds(10);
    }
	
	#region Message Handle
	void OnEnable()
	{
	}
	
	void OnBtnChat( GameObject go )
	{
		//把玄阳城落后网筢、军团信息添加到聊天界秒面上
		GameObject _obj = Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_CHAT);
		UIChat _chat = _obj.GetComponent<UIChat>();
		if (_chat != null) {
			_chat.SetDefaultChannel(EChatMsgType.CMT_Group, 0);
		}
	}
	
	void OnBtnNormal( GameObject go )
	{
		Singleton<SYSGuildBattleSystem>.Instance().m_eCurrentView = EViewType.EVT_Normal;
	}
	
	void OnBtnQuit( GameObject go )
	{
		// Quit runs only as the confirmation callback, not on the click itself.
		Singleton<UIManager>.Instance().ShowConfirmAskUI(ConstString.UI_GuildWar_Quit, Quit);
	}	

	void Quit()
	{
		//回登录界面的时候要清理榜数据
		Singleton<UIManager>.Instance().CloseGuildWarBattle();
		Singleton<SYSGuild>.Instance().EnterGuildScene(true);
		Singleton<SYSGuildBattleSystem>.Instance().m_eCurrentView = EViewType.EVT_None;
	}

	#endregion
	#region UI OPENCLOSE
	//界面关闭
	void OnClose()
	{
		StartCoroutine(close());
	}
	
	IEnumerator close()
	{
		m_kPanelAnimation.Play(m_kEnterAni[1]);
		// Colliders stay off while the panel animates so it takes no clicks mid-transition; close
		// never turns them back on.
		m_kPanelSwitch.SetCollider(false);
		while (m_kPanelAnimation.isPlaying){yield return null;}
	}
	
	void OnOpen()
	{
		StartCoroutine(enter());
	}
	
	IEnumerator enter()
	{
		m_kPanelAnimation.Play(m_kEnterAni[0]);
		m_kPanelSwitch.SetCollider(false);
		while (m_kPanelAnimation.isPlaying){yield return null;}
		// Input is restored only after the enter animation has finished.
		m_kPanelSwitch.SetCollider(true);
	}
	void DisableColldier()
	{
		m_kPanelSwitch.SetCollider(false);
	}
	void EnableColldier()
	{
		m_kPanelSwitch.SetCollider(true);
	}
	#endregion
}
