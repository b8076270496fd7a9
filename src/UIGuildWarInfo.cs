/*
 * Shows a guild-war detail panel: the battle feed as a timestamped, color-tagged text log, plus
 * the same score bar, names, score digits and troop counts as the battle overlay. Update polls two
 * independent counters on SYSGuildBattleSystem, m_nFeedDirty and m_nBattleDirty, and rebuilds only
 * the part whose counter changed. Each feed entry becomes one line through _GetWarInfoText.
 * OnBtnClose hides the panel through the owning UIGuildWar.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using sanguoprotocol;

public class UIGuildWarInfo : MonoBehaviour
{
	string[] m_kEnterAni = new string[2];
	public GameObject m_kBtnClose;
	public Animation m_kPanelAnimation;
	UIPanelSwitch m_kPanelSwitch;

	public UIGuildWar m_kGuildWar;
	public UISprite m_kSlideBar;
	public UILabel m_kGuildNameR;
	public UILabel m_kGuildNameB;
	public UIAtlasTypography m_kGuildScoreR;
	public UIAtlasTypography m_kGuildScoreB;
	public UILabel m_kGuildTroopR;
	public UILabel m_kGuildTroopB;
	public UILabel m_kContent;

	/// <summary>
	/// Cached copies of the system's two dirty counters; starting at -1 fills both parts on the
	/// first Update unless a counter is itself -1.
	/// </summary>
	private int m_nFeedDirty = -1;
	private int m_nBattleDirty = -1;

	void Awake()
	{
		UIEventListener.Get(m_kBtnClose).onClick += OnBtnClose;
		
		m_kPanelSwitch = GetComponent<UIPanelSwitch>();
		int _index = 0;
		foreach( AnimationState _kState in m_kPanelAnimation )
		{
			m_kEnterAni[_index++] = _kState.name;
			if( _index == m_kEnterAni.Length )
				break;
		}

		// Blanks the labels so nothing shows until the first Update fills them.
		m_kContent.text = string.Empty;
		m_kGuildNameR.text = string.Empty;
		m_kGuildNameB.text = string.Empty;
		m_kGuildTroopR.text = string.Empty;
		m_kGuildTroopB.text = string.Empty;
	}

	void Update()
	{
		//刷新feed
		if (m_nFeedDirty != Singleton<SYSGuildBattleSystem>.Instance().m_nFeedDirty)
		{
			m_nFeedDirty = Singleton<SYSGuildBattleSystem>.Instance().m_nFeedDirty;
			SCGuildWarBattleFeed battleFeed = Singleton<SYSGuildBattleSystem>.Instance().GetBattleFeed();
			string msg = string.Empty;
			// A missing feed or feed list leaves the log empty instead of throwing; the whole log
			// is rebuilt from scratch each time the counter changes.
			if (battleFeed != null && battleFeed.feeds != null)
			{
				foreach (var feed in battleFeed.feeds)
				{
					msg += _GetWarInfoText(feed);
				}
			}
			
			m_kContent.text = msg;
		}

		//刷新数值部分
		if (m_nBattleDirty != Singleton<SYSGuildBattleSystem>.Instance().m_nBattleDirty)
		{
			m_nBattleDirty = Singleton<SYSGuildBattleSystem>.Instance().m_nBattleDirty;

			//绘制状态条
			int _iPointTotal = Singleton<SYSGuildBattleSystem>.Instance().m_iPointRed + Singleton<SYSGuildBattleSystem>.Instance().m_iPointBlue;
			// Red's share of total points, e.g. 30 to 10 gives 0.75; 0.5 when neither side has
			// scored.
			m_kSlideBar.fillAmount = _iPointTotal == 0 ? 0.5f : (float)Singleton<SYSGuildBattleSystem>.Instance().m_iPointRed / (float)_iPointTotal;
			
			//设置名字
			m_kGuildNameR.text = Singleton<SYSGuildBattleSystem>.Instance().m_strNameRed;
			m_kGuildNameB.text = Singleton<SYSGuildBattleSystem>.Instance().m_strNameBlue;
			
			//绘制积累积分 List<string>  E_ANIM_NAME
			List<string> _numList = new List<string>();
			// Digits are collected lowest first and reversed, so 305 shows as D3 D0 D5; a score of
			// 0 shows no digits.
			for( int i = Singleton<SYSGuildBattleSystem>.Instance().m_iPointRed; i != 0; i = i / 10  )
			{
				_numList.Add("D" + i % 10);
			} 
			_numList.Reverse();
			m_kGuildScoreR.Show(_numList);
			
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
		
	}
	
	void OnBtnClose(GameObject go)
	{
		m_kGuildWar.ShowInfoView(false);
	}
	
	#region UI OPENCLOSE
	//界面关闭
	void OnClose()
	{
		StartCoroutine(close());
	}

	void OnRefreshFeed(GameObject go)
	{
		CSReqGuildWarBattleFeed package = new CSReqGuildWarBattleFeed();
		package.guild_id_a = Singleton<SYSGuildBattleSystem>.Instance().m_iGuildIDRed;
		package.guild_id_b = Singleton<SYSGuildBattleSystem>.Instance().m_iGuildIDBlue;
		// Only sends the request for both guild IDs; the log text itself changes only when
		// m_nFeedDirty moves.
		Game.Instance().GetNetMsgSender().Send(package, ProtocolType.CS_REQ_GUILD_WAR_ROUND_BATTLE_FEED);
	}
	
	IEnumerator close()
	{
		m_kPanelAnimation.Play(m_kEnterAni[1]);
		m_kPanelSwitch.SetCollider(false);
		while (m_kPanelAnimation.isPlaying){yield return null;}
	}
	
	void OnOpen()
	{
		StartCoroutine(enter());
	}
	
	IEnumerator enter()
	{
		//开启界面
		m_kPanelAnimation.Play(m_kEnterAni[0]);
		m_kPanelSwitch.SetCollider(false);
		
		while (m_kPanelAnimation.isPlaying){yield return null;}
		
		//解锁开关
		m_kPanelSwitch.SetCollider(true);
	}
	#endregion
	
	//战争详情 根据类型和相关信息拼字符串
	private string _GetWarInfoText(GuildWarBattleFeed date)
	{
		string feedInfo = string.Empty;
		
		if (date == null)
		{
			return string.Empty;
		}

		//名字设置
		string myGuildName = string.Empty;
		string otherGuildName = string.Empty;
		string myColor = "[ff0000]";
		string otherColor = "[7a96ff]";
		// Decides which side guild_id_1 belongs to: if it is the red guild, name_1 is tagged red
		// ([ff0000]) and name_2 blue ([7a96ff]); otherwise the colors and guild names swap. Each
		// [rrggbb] tag is closed by [-].
		if (Singleton<SYSGuildBattleSystem>.Instance().m_iGuildIDRed == date.guild_id_1)
		{
			myGuildName = Singleton<SYSGuildBattleSystem>.Instance().m_strNameRed;
			otherGuildName = Singleton<SYSGuildBattleSystem>.Instance().m_strNameBlue;
		}
		else
		{
			myGuildName = Singleton<SYSGuildBattleSystem>.Instance().m_strNameBlue;
			otherGuildName = Singleton<SYSGuildBattleSystem>.Instance().m_strNameRed;
			myColor = "[7a96ff]";
			otherColor = "[ff0000]";
		}

		//事件->字符串解析(唯一一个显示成功失败的事件)
		if (date.op_type == 0)
		{
			// Type 0 passes extra_data as a plain number; types 2 to 5 resolve it to a name
			// through GetCityName.
			feedInfo = string.Format(ConstString.UI_GuildWar_Info_1, myColor + date.name_1 + "[-]", otherColor + date.name_2 + "[-]", date.extra_data.ToString());
		}
		//争夺
		else if (date.op_type == 1)
		{
			feedInfo = string.Format(ConstString.UI_GuildWar_Info_2, myColor + date.name_1 + "[-]", otherColor + date.name_2 + "[-]", otherColor + date.name_2 + "[-]");
		}
		//进入禁地
		else if (date.op_type == 2)
		{
			string strCityName = Singleton<SYSGuildBattleSystem>.Instance().GetCityName(date.extra_data);
			feedInfo = string.Format(ConstString.UI_GuildWar_Info_3, myColor + date.name_1 + "[-]", otherColor + date.name_2 + "[-]", otherColor + strCityName + "[-]");
		}
		//被对方重挫血色禁地
		else if (date.op_type == 3)
		{
			string strCityName = Singleton<SYSGuildBattleSystem>.Instance().GetCityName(date.extra_data);
			feedInfo = string.Format(ConstString.UI_GuildWar_Info_4, otherColor + date.name_2 + "[-]", otherColor + strCityName + "[-]");
		}
		//团灭
		else if (date.op_type == 4)
		{
			string strCityName = Singleton<SYSGuildBattleSystem>.Instance().GetCityName(date.extra_data);
			feedInfo = string.Format(ConstString.UI_GuildWar_Info_5, myColor + date.name_1 + "[-]", myColor + strCityName + "[-]");
		}
		else if (date.op_type == 5)
		{
			string strCost = Singleton<SYSGuildBattleSystem>.Instance().GetCityName(date.extra_data);
			feedInfo = string.Format(ConstString.UI_GuildWar_Info_6, myColor + date.name_1 + "[-]", myColor + strCost + "[-]");
		}
		//日志添加时间
		if (feedInfo != string.Empty){
			DateTime eventTime = UT_TimeSystem.CTimeToDate(date.time);
			// Zero-padded HH:MM:SS, e.g. 9:05:03 becomes 【09:05:03】; the trailing newline puts
			// each entry on its own line in m_kContent.
			string time = string.Format("【{0:D2}:{1:D2}:{2:D2}】", eventTime.Hour, eventTime.Minute, eventTime.Second);
			feedInfo = time + feedInfo + "\n";
		}

		return feedInfo;
	}
}
