/*
 * Holds one shared object per game session that turns server game events, network messages and
 * player-data dirty flags into cached values, queued on-screen notices and outbound messages. Init
 * registers handlers with MessageDispatcher and the broadcast system, and Exit removes most of
 * them. Each handler reads the current event from PlayerData.GetGameEvent and then fills fields or
 * queues notices. Update runs once per frame: it recomputes the zhanli level, title and order
 * limit only when a watched dirty flag changes, then shows at most one reward notice and one
 * message box per call and runs the achievement checks. OnMyAssetDataUpdate fills the cached asset
 * values that the getters and GetResourceNum return. The rest are lookups over CSV tables and
 * builders for client-log strings.
 */
using UnityEngine;
using System;
using sanguoprotocol;
using System.IO;
using ProtoBuf;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

public class SYSInfoSystem
{
	/// <summary>
	/// Sets the size of m_strClientLog and the number of click counters written into the
	/// click-count log. GetInviteIDOnly also uses it as the base 10 when it sums digits.
	/// </summary>
	const int  Listen_Btn_Num = 10;
	/// <summary>
	/// Caches the object returned by the generic Singleton helper, so Instance only goes to the
	/// helper the first time it is called.
	/// </summary>
	private static SYSInfoSystem ms_kInfoSystem;
	/// <summary>
	/// Last dirty-flag values Update has seen. If any fresh flag differs from its stored copy, the
	/// zhanli data is recomputed. All of them start at 0.
	/// </summary>
	private int m_iTroopDirtyFlag;
	private int m_iTechDirtyFlag;
	/// <summary>
	/// Holds the last stored max zhanli (reserved int slot 0). Update compares it like a dirty
	/// flag, so a new max also forces a recompute.
	/// </summary>
	private int m_iOldDirtyFlag;
	private int m_iCardDirtyFlag;
	/// <summary>
	/// Asset flag used only by updateAssetOsslog. It is separate from m_nAssetsDirtyFlag, so the
	/// log step and the asset cache each track their own refresh.
	/// </summary>
	private int m_iAssetDirtyflag;
	private int m_iWeaponDirtyFlag;

	/// <summary>
	/// Battle zhanli of the current warriors, refreshed by Update on each recompute.
	/// </summary>
	public	int	m_iCurZhanli;
	/// <summary>
	/// Filled from the zhanli level-up event. OnEventZhanliLevel sets m_bNewLevelUpZhanli to true,
	/// and this class never clears it.
	/// </summary>
	public	int	m_iNewZhanli;
	public	int	m_iNewZhanliLevel;
	public	int	m_iZhanliLevel;
	/// <summary>
	/// Level id reached by the current zhanli, as opposed to the stored max zhanli that sets the
	/// title and the order limit.
	/// </summary>
	public int m_iUnsureZhanliLevel;
	public bool	m_bNewLevelUpZhanli;
	public	bool		m_bInteredGift;
	/// <summary>
	/// Created on first use by CreatNoticeUI. While its GameObject is active, UpdataNoticeInfo does
	/// not show the next notice.
	/// </summary>
	public	UIRewardMsg		m_kObjNoticeUI;
	/// <summary>
	/// The handler delegates are kept in fields so Exit can unregister the same instances it
	/// registered and then null them.
	/// </summary>
	public MessageDispatcher.GameEventFunc	m_FuncOpen;
	public MessageDispatcher.GameEventFunc	m_FuncValue;
	public MessageDispatcher.GameEventFunc	m_FuncZhanliLevel;
	public MessageDispatcher.GameEventFunc m_FuncAssetAddInfo;
	public MessageDispatcher.GameEventFunc m_FuncFirstRecharge;
	public MessageDispatcher.GameEventFunc m_FuncInviteInfo;
    public MessageDispatcher.GameEventFunc m_FuncChangeName;
	/// <summary>
	/// Reward notices waiting to be shown. Immediate ones show wherever the player is. Delayed ones
	/// show only while the main UI is open, and only when no immediate notice is waiting.
	/// </summary>
	public	List<NoticeInfo>	m_kImmediateNoticeList = new List<NoticeInfo>();
	public	List<NoticeInfo>	m_kDelaryNoticeList = new List<NoticeInfo>();
	/// <summary>
	/// Message box strings, shown one at a time by UpdataUIMessageNoticeInfo. The one-argument
	/// AddUIMessageNotice skips strings that are already queued.
	/// </summary>
	public	List<string>		m_kMessageBoxStringList = new List<string>();
	/// <summary>
	/// Defaults to 90 and is reset to 90 when the stored max zhanli is not positive. Otherwise
	/// Update takes it from the highest zhanli row the max has reached.
	/// </summary>
	public int m_iMaxJunLinLimit = 90;

	public bool m_bFirstLogin = true;

	public bool m_bEvaluate = false;
	public bool m_bEvaluateShow = false;
	public bool m_bFirstRecharge = false;

	/// <summary>
	/// Click counters indexed by EBtnClickCount. Init adds 11 zeros, so AddBtnCount must not run
	/// before Init.
	/// </summary>
	List<int> m_nMainUIBtnClickCount = new List<int>();
	public bool bFistTimeGetCharInfo = false;
	public bool bFirstLogin = true;

	public bool m_bToolBarState = false;

	//社交分享与邀请
	bool m_bSocialShared = false;
	/// <summary>
	/// Share state and reward index, set by OnEventInvite when the event's first int is not 1.
	/// </summary>
	int m_nSocialShareReward = 0;

	bool m_bSocialInvited = false;
	/// <summary>
	/// Invite state and reward index, set by OnEventInvite when the event's first int is 1.
	/// </summary>
	int m_nSocialInviteReward = 0;
	FacebookInviteInfo m_FacebookInviteInfo = new FacebookInviteInfo();
	List<string> m_FacebookSelectId = new List<string>();

	/// <summary>
	/// One accumulated log string per EClientLogType value, so every enum value used must be below
	/// Listen_Btn_Num. Entries are null until something is written to them.
	/// </summary>
	string[] m_strClientLog = new string[Listen_Btn_Num];
	ELevel ELastScene = ELevel.LVL_Jinzhou;

	//autolog登录游戏时间
	ulong m_nLoginStartTime = 0;
	/// <summary>
	/// Last zhanli value that triggered an achievement unlock. ListenAchievement calls again only
	/// when the value has changed.
	/// </summary>
	int m_nOldForceValue = 0;
	/// <summary>
	/// Last index-limit value that triggered achievement 1.
	/// </summary>
	int m_nOldTroopNum = 0;
	bool m_bFirstReward = false;

	/// <summary>
	/// Version strings stay "unknown" until OnVersionInfo receives at least two string parameters.
	/// </summary>
	public string m_strClinetVersion = "unknown";
	public string m_strServerVersion = "unknown";
	public string m_strServerCsvVersion = "unknown";

	/// <summary>
	/// Zhanli thresholds for showing the evaluate UI. Init fills it from row 0 of the evaluate
	/// config.
	/// </summary>
	List<int> m_lEvaluateZhanli = new List<int>();

	/// <summary>
	/// -1 means the base assets have never been read. OnMyAssetDataUpdate uses this to skip the
	/// tech-points log on its first read.
	/// </summary>
	private int m_nAssetsDirtyFlag = -1;

	/// <summary>
	/// Cached asset values. They stay at -1 until the first successful OnMyAssetDataUpdate, and the
	/// getters return that -1 unchanged.
	/// </summary>
	int m_nCardSoul = -1;
	int m_nMoney = -1;
	int m_nTechPower = -1;
	int m_nMilitaryOrder = -1;
	int m_nFreeLotteryCount = -1;
	int m_nGodLotteryValue = -1;
	int m_nLotStoneCount = -1;
	int m_nLotStoneTicket = -1;
	int m_nLotLuckPoint = -1;
	int m_nGoldCoin = -1;
	int m_nSilverCoin = -1;
	int m_nSmritiReel = -1;
	int m_nJade = -1;
	int m_nBlood = -1;
	int m_nGoldKey = -1;
	int m_nSilverKey = -1;
	int m_nRenown = -1;
    int m_hammer = -1;
    int m_gear = -1;
    int m_cardTransBlood = -1;
	int m_todayHammerBeatCount = -1;
	bool m_bDailyDiamond;


	public string	m_strTitleName = string.Empty;
	/// <summary>
	/// Static, so the SDK init state is shared by every instance of this class.
	/// </summary>
	static bool m_bIsSdkInit = false;


	/// <summary>
	/// Last special-lottery list received from the server. It is null until MSG_Special_Lottery
	/// arrives, and each new message replaces it.
	/// </summary>
	SCDataSpecialLotterys m_kLotterys = null;

	public static int ms_iEvaluate = 2;
	public SYSInfoSystem()
	{

	}

	/// <summary>
	/// Returns the object held by the generic Singleton helper and keeps it in the static field
	/// after the first call.
	/// </summary>
	public static SYSInfoSystem Instance()
	{
		if(ms_kInfoSystem == null)
		{
			ms_kInfoSystem = Singleton<SYSInfoSystem>.Instance();
		}
		return ms_kInfoSystem;
	}
    public	void	Init()
	{
		// Each handler is stored in its field before it is registered, so Exit can pass the same
		// delegate back when it unregisters.
		m_FuncOpen = OnEventLimitOpen;
		MessageDispatcher.Instance().RegeditEventFunc((int)GameEvent.EID_LimitOpenEvent, m_FuncOpen);
		m_FuncValue = OnEventLimitValue;
		MessageDispatcher.Instance().RegeditEventFunc((int)GameEvent.EID_LimitValueEvent, m_FuncValue);
		m_FuncZhanliLevel = OnEventZhanliLevel;
		MessageDispatcher.Instance().RegeditEventFunc((int)GameEvent.EID_ZhanliLevelUp, m_FuncZhanliLevel);
		m_FuncAssetAddInfo = OnEventAssetAddInfo;
		MessageDispatcher.Instance().RegeditEventFunc((int)GameEvent.EID_AddAsset, m_FuncAssetAddInfo);
		m_FuncFirstRecharge = OnEventFirstRecharge;
		MessageDispatcher.Instance().RegeditEventFunc((int)GameEvent.EID_FirstRecharge, m_FuncFirstRecharge);
		m_FuncInviteInfo = OnEventInvite;
		MessageDispatcher.Instance().RegeditEventFunc((int)GameEvent.EID_SocailInvite, m_FuncInviteInfo);
		m_FuncChangeName = OnEventChangeName;
		MessageDispatcher.Instance().RegeditEventFunc((int)GameEvent.EID_ChangeNameEvent, m_FuncChangeName);
		MessageDispatcher.Instance().RegeditEventFunc((int)GameEvent.EID_VersionInfoEvent, OnVersionInfo);
		MessageDispatcher.Instance().RegeditEventFunc((int)GameEvent.EID_FacebookInviteEvent, OnEventFacebookInvite);
		MessageDispatcher.Instance().RegeditEventFunc ((int)GameEvent.EID_ShowMessageEvent, OnEventShowTime);

		// Raw network handlers receive the message id and a stream. Unlike the event handlers,
		// they do not go through PlayerData.GetGameEvent.
		MessageDispatcher.Instance().RegeditMsgFunc ( MessageID.MSG_VESION_ERROR, OnRecieve_SCVesionError );
		MessageDispatcher.Instance().RegeditMsgFunc ( MessageID.MSG_SERVER_BUSY, OnRecieve_SCServerBusy );

		// OnBroadcastZhanliChange formats EB_ZhanLi broadcasts into display text for the broadcast
		// system.
		Singleton<SYSBroadcastSystem>.Instance().RegisterParseFunc((int)EBroadcastType.EB_ZhanLi, OnBroadcastZhanliChange);

		MessageDispatcher.Instance().RegeditMsgFunc ( MessageID.MSG_Special_Lottery, OnRecSpecialLottery );

		// Only config row 0 supplies a threshold. Update compares it with the stored max zhanli to
		// decide m_bEvaluateShow.
		CSVEvaluateConfig.Item ecitem = CSVEvaluateConfig.Instance().GetItem(0);
		int ecZhanli = ecitem.strZhanliLimit;
		m_lEvaluateZhanli.Clear();
		m_lEvaluateZhanli.Add(ecZhanli);

		//一键领取按钮点击计数器初始化
		for (int i = 0; i < 11; i++)
		{
			// Each loop pass adds one zero counter, 11 in all. A second call to Init would append
			// 11 more instead of resetting the list.
			m_nMainUIBtnClickCount.Add(0);
		}

		int m_HaveGetted = PlayerData.Instance().GetReservedInt32Value(0);
	}

	public	void	Exit()
	{
		// Each unregister is paired with its registration in Init. The handlers kept in fields are
		// nulled after they are removed.
		MessageDispatcher.Instance().UnRegeditEventFunc((int)GameEvent.EID_LimitOpenEvent, m_FuncOpen);
		m_FuncOpen	=	null;
	
		MessageDispatcher.Instance().UnRegeditEventFunc((int)GameEvent.EID_LimitValueEvent, m_FuncValue);
		m_FuncValue		=	null;

		MessageDispatcher.Instance().UnRegeditEventFunc((int)GameEvent.EID_ZhanliLevelUp, m_FuncZhanliLevel);
		m_FuncZhanliLevel	=	null;
		
		MessageDispatcher.Instance().UnRegeditEventFunc((int)GameEvent.EID_FirstRecharge, m_FuncFirstRecharge);
		m_FuncFirstRecharge = null;

		MessageDispatcher.Instance().UnRegeditEventFunc((int)GameEvent.EID_SocailInvite, m_FuncInviteInfo);
		m_FuncInviteInfo = null;

		MessageDispatcher.Instance().UnRegeditEventFunc((int)GameEvent.EID_AddAsset, m_FuncAssetAddInfo);
		m_FuncAssetAddInfo = null;

		MessageDispatcher.Instance().UnRegeditEventFunc((int)GameEvent.EID_ChangeNameEvent, m_FuncChangeName);
		m_FuncChangeName = null;

		MessageDispatcher.Instance().UnRegeditEventFunc((int)GameEvent.EID_VersionInfoEvent, OnVersionInfo);
		MessageDispatcher.Instance().UnRegeditEventFunc((int)GameEvent.EID_FacebookInviteEvent, OnEventFacebookInvite);
		MessageDispatcher.Instance().UnRegeditEventFunc((int)GameEvent.EID_ShowMessageEvent, OnEventShowTime);
		MessageDispatcher.Instance().UnRegeditMsgFunc( MessageID.MSG_Special_Lottery, OnRecSpecialLottery );

		MessageDispatcher.Instance().UnRegeditMsgFunc( MessageID.MSG_VESION_ERROR, OnRecieve_SCVesionError );
		MessageDispatcher.Instance().UnRegeditMsgFunc( MessageID.MSG_SERVER_BUSY, OnRecieve_SCServerBusy );
	}
	
	public void SetEvaluateFlag()
	{
		// m_bEvaluate becomes true only when reserved int slot 2 holds exactly 10000. While it is
		// true, Update never sets m_bEvaluateShow.
		int nValue = PlayerData.Instance().GetReservedInt32Value(2);
		m_bEvaluate = (nValue == 10000);
	}
	/// <summary>
	/// 计算战力等级信息
	/// </summary>
	public void Update()
	{
		// All inputs are read before the comparison. Reserved int slot 0 holds the stored max
		// zhanli and is treated like a dirty flag.
		int		iTroopsDirtyFlag	=	PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Troops);
		int		iTechDirtyFlag		=	PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Tech);
		int		iMaxZhanli			=	PlayerData.Instance().GetReservedInt32Value(0);
		int		iCardDirtyFlag		=	Singleton<SYSCardSystem>.Instance().GetDirtyFlag();
		int		iWeaponDirtyFlag	=	PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_MagicWeapon);

		// Any single mismatch triggers the full recompute. Since the fields start at 0, the first
		// recompute happens once any input differs from 0.
		if(iTroopsDirtyFlag != m_iTroopDirtyFlag || m_iTechDirtyFlag != iTechDirtyFlag ||
		   iCardDirtyFlag != m_iCardDirtyFlag	|| iMaxZhanli != m_iOldDirtyFlag	   ||
		   m_iWeaponDirtyFlag != iWeaponDirtyFlag)
		{
			// The new flags are stored before the table walk. If the table is missing, the early
			// return still keeps the next call from retrying the same values.
			m_iTroopDirtyFlag	=	iTroopsDirtyFlag;
			m_iTechDirtyFlag	=	iTechDirtyFlag;
			m_iCardDirtyFlag	=	iCardDirtyFlag;
			m_iOldDirtyFlag		=	iMaxZhanli;
			m_iWeaponDirtyFlag  =   iWeaponDirtyFlag;

			int				iCurZhanli	=	SYSBuduiSystem.GetTotalBattleWarriorZhanli();
			int				iMaxZhanli1	=	PlayerData.Instance().GetReservedInt32Value(0);
			int iZhanliLevel = 0;
			if (iMaxZhanli1 <= 0)
			{
				// With no positive stored max zhanli, no table row is reached, so the order limit
				// falls back to 90 and the title stays empty.
				m_iMaxJunLinLimit = 90;
			}
			
			m_iCurZhanli	=	iCurZhanli;

			// The break below gives the right result only if the rows enumerate in ascending
			// nZhanliLimit order.
			Dictionary<int, CSVZhanliLevel.Item> allItems = CSVZhanliLevel.Instance().m_kItems;
			if (allItems == null)
			{
				// This early return also skips the notice, message box and achievement steps for
				// this frame.
				return;
			}
			string zhanliLevelTitle = String.Empty;
			// Example: with limits 0, 1000 and 5000, current 3000 and max 6000, the level becomes
			// the 1000 row's id, while the title and order limit come from the 5000 row. With
			// current 3000 and max 2000, all three values come from the 1000 row, and the 5000 row
			// breaks the loop.
			foreach (KeyValuePair<int, CSVZhanliLevel.Item> kvItem in allItems)
			{
				CSVZhanliLevel.Item csvItem = kvItem.Value;
				if (csvItem.nZhanliLimit <= iCurZhanli)
				{
					iZhanliLevel = csvItem.id;
				}
				if (csvItem.nZhanliLimit <= iMaxZhanli1)
				{
					m_iMaxJunLinLimit = csvItem.nOrderLimit;
					zhanliLevelTitle = csvItem.strTitle;
				}
				if (csvItem.nZhanliLimit > iMaxZhanli1 && csvItem.nZhanliLimit > iCurZhanli)
				{
					break;
				}
			}

			m_strTitleName = zhanliLevelTitle;
			m_iUnsureZhanliLevel = iZhanliLevel;
			if (m_bEvaluate == false)
			{
				// Any threshold at or below the stored max turns on m_bEvaluateShow. Nothing in
				// this class turns it off again.
				foreach (int zhanli in m_lEvaluateZhanli)
				{
					if (zhanli <= iMaxZhanli1)
					{
						m_bEvaluateShow = true;
					}
				}
			}

			// When the current zhanli exceeds the stored max, an empty GameEvent is sent as
			// CS_ZHANLI_CHANGE. It carries no parameters.
			if(iCurZhanli > iMaxZhanli1)
			{
                sanguoprotocol.GameEvent objNetEvent = new sanguoprotocol.GameEvent();
				Game.Instance().GetNetMsgSender().Send(objNetEvent, ProtocolType.CS_ZHANLI_CHANGE);
			}
		}

		// These steps run on every call, whether or not the zhanli data was recomputed.
		UpdataNoticeInfo();
		UpdataUIMessageNoticeInfo();
		updateAssetOsslog();
		RecordLoginTime();
		ListenAchievement();
    }
	private void updateAssetOsslog(){
		// Logs the cached card soul only when the base asset flag has changed. The value logged is
		// whatever OnMyAssetDataUpdate last cached, which is -1 before its first run.
		if (m_iAssetDirtyflag != PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Base_Assets)){
			int soul=GetCardSoul();
			OSSLog.Card.Soul(EOSSLogSet.Card_Soul_Holdings,soul);
			m_iAssetDirtyflag=PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Base_Assets);
		}
	}

	public long	GetYellowBattleAttendCount()
	{
		// Keeps the low 32 bits of reserved int64 slot 2, sign-extended by the arithmetic right
		// shift. Example: 0x0000000500000007 gives 7, and a low half of 0xFFFFFFFF gives -1.
		long nCount = PlayerData.Instance().GetReservedInt64Value(2) << 32 >> 32;
		return nCount;
	}


	/// <summary>
	/// 获取下一个等级的信息，用于显示下一个等级的范围
	/// </summary>
	/// <param name="iZhanli">战力</param>
	/// <param name="nZhanliMin">最小值</param>
	/// <param name="nZhanliMax">最大值</param>
	public bool GetNextLevelZhanli(int iZhanli, ref int nZhanliMin, ref int nZhanliMax)
	{
		Dictionary<int, CSVZhanliLevel.Item> allItems = CSVZhanliLevel.Instance().m_kItems;
		if (allItems == null)
		{
			return false;
		}

		// Min becomes the last limit at or below iZhanli, and max becomes the first limit above
		// it. Example: with limits 0, 1000 and 5000 and zhanli 3000, min is 1000 and max is 5000.
		// Above every limit, max stays 0 and the method still returns true.
		int nLastZhanliLimit = 0;
		int nTheZhanliLimit = 0;
		foreach (KeyValuePair<int, CSVZhanliLevel.Item> kvItem in allItems)
		{
			CSVZhanliLevel.Item csvItem = kvItem.Value;
			if (csvItem.nZhanliLimit > iZhanli)
			{
				nTheZhanliLimit = csvItem.nZhanliLimit;
				break;
			}
			nLastZhanliLimit = csvItem.nZhanliLimit;
		}
		nZhanliMin = nLastZhanliLimit;
		nZhanliMax = nTheZhanliLimit;
		
		return true;
	}

	/// <summary>
	/// 获取我个人的战力阶别名
	/// </summary>
	/// <returns></returns>
	public string GetMyZhanliLevelTitle()
	{
		// Uses the stored max zhanli from reserved slot 0, not the current battle zhanli.
		int zhanli = PlayerData.Instance().GetReservedInt32Value(0);

		return GetZhanliTitle(zhanli);
	}

	/// <summary>
	/// 获取我的战力等级
	/// </summary>
	public int GetZhanliLevel()
	{
		int zhanli = PlayerData.Instance().GetReservedInt32Value(0);

		return GetZhanliLevel(zhanli);
	}

	public int GetMaxZhanli()
	{
		return PlayerData.Instance().GetReservedInt32Value(0);
	} 

	public int GetZhanliLevel(int iZhanli)
	{
		// Returns the id of the last row whose limit is at or below iZhanli. It returns 0 when the
		// table is missing or iZhanli is below the first limit. Example: with limits 0, 1000 and
		// 5000, a zhanli of 1000 returns the 1000 row's id.
		Dictionary<int, CSVZhanliLevel.Item> allItems = CSVZhanliLevel.Instance().m_kItems;
		if (allItems == null)
		{
			return 0;
		}

		int iZhanliLevel = 0;
		foreach (KeyValuePair<int, CSVZhanliLevel.Item> kvItem in allItems)
		{
			CSVZhanliLevel.Item csvItem = kvItem.Value;
			if (csvItem.nZhanliLimit > iZhanli)
			{
				break;
			}
			iZhanliLevel = csvItem.id;
		}
		return iZhanliLevel;
	}

	public string GetZhanliTitle(int iZhanli)
	{
		// Same walk as GetZhanliLevel, but returns the row's title. The result is empty when the
		// table is missing or iZhanli is below every limit.
		string zhanliLevelTitle = String.Empty;
		Dictionary<int, CSVZhanliLevel.Item> allItems = CSVZhanliLevel.Instance().m_kItems;
		if (allItems == null)
		{
			return zhanliLevelTitle;
		}
		foreach (KeyValuePair<int, CSVZhanliLevel.Item> kvItem in allItems)
		{
			CSVZhanliLevel.Item csvItem = kvItem.Value;
			if (csvItem.nZhanliLimit > iZhanli)
			{
				break;
			}
			zhanliLevelTitle = csvItem.strTitle;
		}
		return zhanliLevelTitle;
	}

	public string GetZhanliLevelTitle(int iZhanliLevel)
	{
		string zhanliLevelTitle = String.Empty;
		// Returns whatever CSVZhanliLevel.GetTitle writes to its out parameter for this level id.
		CSVZhanliLevel.Instance().GetTitle(iZhanliLevel, out zhanliLevelTitle);
		return zhanliLevelTitle;
	}

	void OnEventFirstRecharge()
	{
		sanguoprotocol.GameEvent objNetEvent = PlayerData.Instance().GetGameEvent();
		// Any nonzero first int parameter counts as having recharged.
		m_bFirstRecharge = (objNetEvent.intparam[0] == 0) ? false : true;
	}

	void OnEventInvite()
	{
		sanguoprotocol.GameEvent objNetEvent	=	PlayerData.Instance().GetGameEvent();
		// Needs at least three ints: [0] selects invite (1) or share (anything else), [1] == 1
		// sets the flag, and [2] is the reward index.
		if(objNetEvent.intparam.Count < 3 )
		{
			return;
		}
		if(objNetEvent.intparam[0] == 1)	//邀请
		{
			m_bSocialInvited = (objNetEvent.intparam[1] == 1);
			m_nSocialInviteReward = objNetEvent.intparam[2];
		}
		else	//分享
		{
			m_bSocialShared = (objNetEvent.intparam[1] == 1);
			m_nSocialShareReward = objNetEvent.intparam[2];
		}
	}

	void OnEventFacebookInvite()
	{
		sanguoprotocol.GameEvent objNetEvent	=	PlayerData.Instance().GetGameEvent();
		// Each list in the event replaces the stored one as a whole when it is present.
		// UIInviteItem.isRefresh is then raised so the invite items redraw.
		if(objNetEvent.strparam != null)
		{
			m_FacebookInviteInfo.m_strInviteId = objNetEvent.strparam;
		}
		if(objNetEvent.intparam != null)
		{
			m_FacebookInviteInfo.m_iRewardId = objNetEvent.intparam;
		}
		UIInviteItem.isRefresh = true;
	}

	public FacebookInviteInfo GetFacebookInviteInfo()
	{
		return m_FacebookInviteInfo;
	}

	public void SetFacebookSelectId(List<string> m_sSelect)
	{
		// Stores the caller's list reference, so later changes the caller makes to that list show
		// up in GetFacebookSelectId.
		m_FacebookSelectId = m_sSelect;
	}

	public List<string> GetFacebookSelectId()
	{
		return m_FacebookSelectId;
	}
	public void SendSelectList()
	{
		List<string> invitedIDlist = GetFacebookSelectId();
		// Nothing is sent when no friend ids are selected.
		if (invitedIDlist.Count > 0)
		{
			sanguoprotocol.GameEvent objNetEvent = new sanguoprotocol.GameEvent();
			objNetEvent.strparam = invitedIDlist;
			Game.Instance().GetNetMsgSender().Send(objNetEvent, ProtocolType.CS_FACEBOOK_INVITED_IDS);
		}
	}

	void OnEventChangeName()
	{
		sanguoprotocol.GameEvent objNetEvent	=	PlayerData.Instance().GetGameEvent();
		// Returns early when the event has no string parameters. Otherwise intparam[0] selects the
		// result: 0 and 1 queue an error message, and 2 queues success and sets the player name
		// from the first string. Any other code does nothing.
		if(objNetEvent.strparam.Count < 1 )
		{
			return;
		}
		switch(objNetEvent.intparam[0])
		{
		case 0:	//名字已经存在
		{
			AddUIMessageNotice(ConstString.PlayerNameExsit);
		}
			break;
		case 1:	//非法字符
		{
			AddUIMessageNotice(ConstString.InvalidName);
		}
			break;
		case 2:	//OK
		{
			AddUIMessageNotice(ConstString.UI_Char_Info_DoSuccess);
			string Name = objNetEvent.strparam[0];
			PlayerData.Instance().SetPlayerName(Name);
		}
			break;
		}
	}

	void OnEventShowTime()
	{
		sanguoprotocol.GameEvent objNetEvent	=	PlayerData.Instance().GetGameEvent();
		// The first string parameter is queued as a message box. The one-argument
		// AddUIMessageNotice skips it if the same text is already waiting.
		string times = objNetEvent.strparam[0];
		AddUIMessageNotice(times);
	}

	void OnVersionInfo()
	{
		sanguoprotocol.GameEvent objNetEvent	=	PlayerData.Instance().GetGameEvent();
		// Needs two strings: [0] is the server CSV version and [1] is the server version. The
		// client version comes from CSVVersion row 0 and stays "unknown" when that row is missing.
		if(objNetEvent.strparam.Count < 2)
		{
			return;
		}
		m_strServerCsvVersion = objNetEvent.strparam[0];
		m_strServerVersion = objNetEvent.strparam[1];
		CSVVersion.Item csvItem = CSVVersion.Instance().GetItem(0);
		if (csvItem != null)
		{
			m_strClinetVersion = csvItem.strID;
		}
	}
	
	void OnEventLimitOpen()
	{
		sanguoprotocol.GameEvent objNetEvent	=	PlayerData.Instance().GetGameEvent();
		// Passes the opened limit index to MN_TaskLevelOpen listeners without any other handling.
		int iLimitIndex			=	objNetEvent.intparam[0];
		MessageHelper.Broadcast<int>(MessageName.MN_TaskLevelOpen, iLimitIndex);
	}

	void	OnEventLimitValue()
	{
		sanguoprotocol.GameEvent objNetEvent	=	PlayerData.Instance().GetGameEvent();
		// Reads ints [0] and [2]. Only limit indexes 11 and 12 produce a notice, each with its own
		// format string and reward source type 1.
		int iLimitIndex			=	objNetEvent.intparam[0];
		int iValue				=	objNetEvent.intparam[2];
		if (iLimitIndex == 11)
		{
			AddNoticeText(1, string.Format(ConstString.AssetAddTextFormat10, iValue));
		}
		else if (iLimitIndex == 12)
		{
			AddNoticeText(1, string.Format(ConstString.AssetAddTextFormat9, iValue));
		}
	}
	
	void OnEventZhanliLevel()
	{
		sanguoprotocol.GameEvent objNetEvent	=	PlayerData.Instance().GetGameEvent();
		// Params [0] to [2] are the new zhanli, the new level and the level. The new level's order
		// limit is shown as an immediate text notice when its row exists.
		m_iNewZhanli			=	objNetEvent.intparam[0];
		m_iNewZhanliLevel		=	objNetEvent.intparam[1];
		m_iZhanliLevel			=	objNetEvent.intparam[2];
		m_bNewLevelUpZhanli		=	true;

		OSSLog.Player.PowerUp(m_iNewZhanli);

		CSVZhanliLevel.Item csvItem = CSVZhanliLevel.Instance().GetItem(m_iNewZhanliLevel);
		if (csvItem != null)
		{
			AddNoticeText(1, string.Format(ConstString.UI_Junlin_Limit, csvItem.nOrderLimit));
		}
	}

	void OnEventAssetAddInfo()
	{
		sanguoprotocol.GameEvent objNetEvent	=	PlayerData.Instance().GetGameEvent();

		// Two layouts are accepted: more than three ints means type, subclass, value, source;
		// otherwise type, value, source, with subclass 0. Example: [3, 7, 50, 2] gives type 3,
		// subclass 7, value 50 and source 2.
		int iRewardSubclass = 0;
		int iRewardType,	iRewardValue, iRewardSrcType;
		if (objNetEvent.intparam.Count > 3)
		{
			iRewardType = objNetEvent.intparam[0];
			iRewardSubclass = objNetEvent.intparam[1];
			iRewardValue = objNetEvent.intparam[2];
			iRewardSrcType = objNetEvent.intparam[3];
		}
		else
		{
			iRewardType = objNetEvent.intparam[0];
			iRewardValue = objNetEvent.intparam[1];
			iRewardSrcType = objNetEvent.intparam[2];
		}

		// Rewards with source 0 or 5 produce no notice.
		if (iRewardSrcType == 0)
		{
			return;
		}
		if (iRewardSrcType == 5)
		{
			return;
		}

		AddNotice(iRewardType, iRewardValue, iRewardSrcType, iRewardSubclass);
	}

	void AddNoticeObj(NoticeInfo objInfo, bool bImmediate)
	{
		// A null notice is ignored. Otherwise it goes to the immediate or the delayed queue.
		if (objInfo == null)
		{
			return;
		}
		if (bImmediate)
		{
			m_kImmediateNoticeList.Add(objInfo);
		}
		else
		{
			m_kDelaryNoticeList.Add(objInfo);
		}
	}

	public void AddNoticeText(int iRewardSourceType, string strContent)
	{
		// Text notices are always immediate. ShowNoticeInfo shows the text instead of reward
		// fields whenever m_strContent is not null.
		NoticeInfo objInfo = new NoticeInfo();
		objInfo.m_iRewardSourceType = iRewardSourceType;
		objInfo.m_strContent = strContent;
		AddNoticeObj(objInfo, true);
	}

	public void AddNoticeImmediate(int iRewardType, int iRewardValue, int iRewardSourceType, bool bImmediate)
	{
		NoticeInfo objInfo = new NoticeInfo();
		objInfo.m_iRewardType = iRewardType;
		objInfo.m_iRewardValue = iRewardValue;
		objInfo.m_iRewardSourceType = iRewardSourceType;
		AddNoticeObj(objInfo, bImmediate);
	}

	public void AddNotice(int iRewardType, int iRewardValue, int iRewardSourceType, int iRewardSubClass = 0)
	{
		// Sources in the first case group queue an immediate notice, and those in the second a
		// delayed one. Every other source returns without queuing anything.
		bool bImmediate = false;
		switch ((ERewardSrcType)iRewardSourceType)
		{
		case ERewardSrcType.RST_Task:	//任务目标奖励
		case ERewardSrcType.RST_BattleTask: //每日任务
		case ERewardSrcType.RST_RestIndexLandContventioal: //每日常规械斗
		case ERewardSrcType.RST_Guide:	//引导
		case ERewardSrcType.RST_RestIndexLandElite:	//每日精英械斗
		case ERewardSrcType.RST_RestIndexLandSpecial: //特殊副本
		case ERewardSrcType.RST_MapNewMailMoneyBonus:    //领取newMail的金钱奖励

        case ERewardSrcType.RST_DispatchReward: //派遣
        case ERewardSrcType.RST_PlayerUpgrade:  //玩家升级
        case ERewardSrcType.RST_EquipForge:     //装备锻造
        case ERewardSrcType.RST_Dailytask:		//每日运营活动
        case ERewardSrcType.RST_Dailytask1:		//精英副本奖励s
        case ERewardSrcType.RST_RestIndexLandPowerful: //世界1boss
        case ERewardSrcType.RST_RestIndexLandPowerful2: //世界2boss

			bImmediate = true;
			break;
		case ERewardSrcType.RST_Dice:		//骰子
		case ERewardSrcType.RST_EverydayLogin:	//登陆
        case ERewardSrcType.RST_Package:	//礼包购买
        case ERewardSrcType.RST_Reward:
		case ERewardSrcType.RST_LotteryConsume:
			break;	//lottery

		default:
			return;
		}
		
		NoticeInfo objInfo = new NoticeInfo();
		objInfo.m_iRewardType = iRewardType;
		objInfo.m_iRewardValue = iRewardValue;
		objInfo.m_iRewardSourceType = iRewardSourceType;
		// The subclass travels in m_iRewardValue2 and is passed on to SetRewardInfo when the
		// notice is shown.
		objInfo.m_iRewardValue2 = iRewardSubClass;
		AddNoticeObj(objInfo, bImmediate);
	}

	private void ShowNoticeInfo(NoticeInfo objInfo)
	{
		if (objInfo == null)
		{
			return;
		}
		// Creates the notice UI on first use. The title is chosen by reward source type, and the
		// body is either the text or the reward type, value and subclass.
		CreatNoticeUI();
		string szTitle = UTF8String.GetAssetAddTitle(objInfo.m_iRewardSourceType);
		if (objInfo.m_strContent != null)
		{
			m_kObjNoticeUI.SetRewardText(szTitle, objInfo.m_strContent);
		}
		else
		{
			m_kObjNoticeUI.SetRewardInfo(szTitle, objInfo.m_iRewardType, objInfo.m_iRewardValue, objInfo.m_iRewardValue2);
		}
	}

	void UpdataNoticeInfo()
	{
		// Shows at most one notice per call. Nothing is shown while a notice is still active, a
		// scene is loading, the guide is up or a dialog is open.
		if (m_kObjNoticeUI &&  m_kObjNoticeUI.gameObject.activeSelf == true)
		{
			return;
		}
		if (Game.Instance().IsLoadingScene())
		{
			return;
		}
		if (UIMain.IsOnGuideUI())
		{
			return;
		}
		if (Singleton<UIManager>.Instance().IsUIOpen(FULLSCREENUI.UI_Dialog))
		{
			return;
		}
		// Immediate notices always go first, so a delayed notice waits until the immediate queue
		// is empty and the main UI is open.
		if (m_kImmediateNoticeList.Count > 0)	//立即提示
		{
			ShowNoticeInfo(m_kImmediateNoticeList[0]);
			m_kImmediateNoticeList.RemoveAt(0);
		} else if(m_kDelaryNoticeList.Count > 0)	//延迟提示，需要等待到首页时才显示
		{
			if (!Singleton<UIManager>.Instance().IsUIOpen(FULLSCREENUI.UI_MAIN))
				return;
			if (Singleton<UIManager>.Instance().IsUIOpen(FULLSCREENUI.UI_Dialog))
			{
				return;
			}
			NoticeInfo objInfo = m_kDelaryNoticeList[0];
			ShowNoticeInfo(m_kDelaryNoticeList[0]);
			m_kDelaryNoticeList.RemoveAt(0);
		}
	}

	/// <summary>
	/// Time.time when the last message box was shown. m_bShowUIMessage blocks the next box until
	/// SetShowUIManage(false) is called.
	/// </summary>
	float m_fShowUIMessageTime = 0.0f;
	bool m_bShowUIMessage = false;

	public void SetShowUIManage(bool bSetShow)
	{
		// Calling this with false is the only way shown here to let the next queued message box
		// appear.
		m_bShowUIMessage = bSetShow;
	}
	void UpdataUIMessageNoticeInfo()
	{
		// One queued string becomes a message box per call, unless a box is already marked as
		// showing or a dialog is open.
		if (m_kMessageBoxStringList.Count > 0 && !m_bShowUIMessage)
		{
			if (Singleton<UIManager>.Instance().IsUIOpen(FULLSCREENUI.UI_Dialog))
			{
				return;
			}
			string str = m_kMessageBoxStringList[0];
			Singleton<UIManager>.Instance().ShowMessageUI(str);
			m_kMessageBoxStringList.RemoveAt(0);

			m_fShowUIMessageTime = Time.time;
			
			m_bShowUIMessage = true;
		}
	}

	public void AddUIMessageNotice(string str)
	{
		// Skips the string when identical text is already queued.
		if (m_kMessageBoxStringList.Contains(str) == false)
			m_kMessageBoxStringList.Add(str);
	}
	public void AddUIMessageNotice(string str, bool bFlag)
	{	
		// Adds only when bFlag is true. Unlike the other overload, it does not skip duplicates.
		if(bFlag)
			m_kMessageBoxStringList.Add(str);
	}
	public void CreatNoticeUI()
	{
		// Loads the reward prefab once and keeps it hidden, so the active check in
		// UpdataNoticeInfo does not block until a notice is shown.
		if (m_kObjNoticeUI == null)
		{
			GameObject objGameObj = ResourceMgr.LoadUIResources("UI/UI_REWARD_MSG_Prefab");
			m_kObjNoticeUI = objGameObj.GetComponent<UIRewardMsg>();
			
			m_kObjNoticeUI.gameObject.SetActive(false);
		}
	}

	void OnRecieve_SCVesionError(int iMsgType, MemoryStream kStream )
	{
        		// The stream content is ignored; any version error just queues a fixed message.
        		AddUIMessageNotice(ConstString.VesionError);
	}

	void OnRecieve_SCServerBusy(int iMsgType, MemoryStream kStream )
	{
		AddUIMessageNotice(ConstString.ServerBusyError);
	}

	public bool OnBroadcastZhanliChange(int nBroadcastID, List<string> strParam, List<int> intParam, out string strOutput)
	{
		// Returns false with a null output unless the id is EB_ZhanLi and there is exactly one
		// string and at least one int. The player name and zhanli then fill the broadcast
		// template.
		strOutput = null;
		if (nBroadcastID != (int)EBroadcastType.EB_ZhanLi)
		{
			return false;
		}

		if (strParam.Count != 1)
		{
			return false;
		}
		if (intParam.Count < 1)
		{
			return false;
		}
		
		string szplayerName = strParam[0];
		int iZhanli = intParam[0];

		string szTemp = UTF8String.BroadcastFormatter(EBroadcastType.EB_ZhanLi);
		strOutput = string.Format(szTemp, szplayerName, iZhanli);
		return true;
	}

	public void OnMyAssetDataUpdate()
	{
		// The cache is refreshed only when the base asset flag changed. If the data object is
		// null, the flag is not stored, so the next call tries again.
		if(m_nAssetsDirtyFlag != PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Base_Assets))
		{
			SCDataMyAssets data = PlayerData.Instance().GetDataObject<SCDataMyAssets>(DataTypeIndex.DTI_Base_Assets);
			if(data == null)
			{
				return;
			}

			// Tech points are logged only when the value changed and this is not the first read,
			// since m_nAssetsDirtyFlag is still -1 on the first read.
			if(m_nTechPower!=data.nTechPower){
				if(m_nAssetsDirtyFlag!=-1){
					OSSLog.Tech.Points(EOSSLogSet.Tech_SpiritFruit_Holdings,data.nTechPower);					
				}
			}
			m_nCardSoul					   =	data.cardsoul;
			m_nMoney					   =	data.money;
			m_nTechPower				   =	data.nTechPower;
			m_nMilitaryOrder			   =	data.nMilitaryOrder;
			m_nFreeLotteryCount			   =	data.lotcardcount;
			m_nGodLotteryValue			   =	data.godvalue;
			m_bDailyDiamond                =    (data.bDailyDiamond == 0)? false:true;

			m_nSmritiReel				   =	data.nSmritiReel;
			m_nLotStoneCount			   =	data.nLotStoneCount;
			m_nLotStoneTicket			   =	data.nLotStoneTicket;
			m_nLotLuckPoint				   =	data.nLotLuckPoint;
			m_nGoldCoin					   =	data.nGoldCoin;
			m_nSilverCoin				   =	data.nSilverCoin;
			m_nJade						   =	data.nJade;
			m_nBlood					   = 	data.nBlood;
			m_nGoldKey					   =	data.nGoldKey;
			m_nSilverKey				   =	data.nSilverKey;
            m_hammer                       = 	data.nHammer;
            m_gear                         =    data.nGear;
			m_cardTransBlood 			   =	data.nCardTotalTransferdBlood;
			m_todayHammerBeatCount		   =	data.nTodayHammerBeatCount;

			
			// The flag is stored last, after every field has been copied from the same data
			// object.
			m_nAssetsDirtyFlag				=	PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Base_Assets);
		}
	}

	public int GetAssetDirty()
	{
		// Returns -1 until the first successful asset cache refresh.
		return m_nAssetsDirtyFlag;
	}

	public int GetCardSoul()
	{
		return m_nCardSoul;
	}
	
	public int GetMoney()
	{
		return m_nMoney;
	}
	
	public int GetTechPower()
	{
		return m_nTechPower;
	}
	
	public int GetMilitaryOrder()
	{
		return m_nMilitaryOrder;
	}
	
	public int GetFreeLotteryCount()
	{
		return m_nFreeLotteryCount;
	}
	
	public int GetGodLotteryValue()
	{
		return m_nGodLotteryValue;
	}

	public bool GetDialyDiamondUsed()
	{
		return m_bDailyDiamond;
	}
	
	public int GetDialyLotteryStoneCount()
	{
		return m_nLotStoneCount;
	}
	
	public int GetLotteryStoneTicket()
	{
		return m_nLotStoneTicket;
	}
	
	public int GetSmritiReel()
	{
		return m_nSmritiReel;
	}

	public int GetLotLuckPoint()
	{
		return m_nLotLuckPoint;
	}
	
	public int GetGoldCoin()
	{
		return m_nGoldCoin;
	}
	
	public int GetSilverCoin()
	{
		return m_nSilverCoin;
	}

	public int GetJade()
	{
		return m_nJade;
	}
	
	public int GetBlood()
	{
		return m_nBlood;
	}

    public int GetHammer()
    {
        return m_hammer;
    }

    public int GetGear()
    {
        return m_gear;
    }

	public int GetTodayBeatCount()
	{
		return m_todayHammerBeatCount;
	}

	public bool IsShowEvaluteUI()
	{
		if (!m_bEvaluateShow)
		{
			return false;
		}
		return true;
	}

	public void SetFirstLogin(bool flag)
	{
		bFirstLogin = flag;
	}
	
	public bool GetFirstRecharge()
	{
		return m_bFirstRecharge;
	}

	public bool GetShared()
	{
		return m_bSocialShared;
	}

	public int GetShareIndex()
	{
		return m_nSocialShareReward;
	}

	public bool GetInvited()
	{
		return m_bSocialInvited;
	}

	public int GetInviteIndex()
	{
		return m_nSocialInviteReward;
	}

	public int GetGoldKey()
	{
		return m_nGoldKey;
	}
	
	public int GetSilverKey()
	{
		return m_nSilverKey;
	}

	public string	GetResourceName(ERewardType eType, int subType = -1)
	{
		// Cards, weapons and weapon materials are looked up by subType, and a missing row gives an
		// empty string. Challenge items use their own table. Every other type reads the resource
		// table keyed by the reward type and localizes the title with ConstString.Lan.
		string strName = string.Empty;
		switch (eType)
		{
		case ERewardType.RT_Card:
			// A negative subType leaves the name empty without any table lookup.
			if (subType >= 0)
			{
				string name = string.Empty;
				CSVCard.Item cardItem = CSVCard.Instance().GetItem(subType);
				if( null == cardItem )
				{
					return string.Empty;
				}
                name = cardItem.strName;
                strName = name;
			}
			break;
        case ERewardType.RT_Weapon: //神器
            if (subType >= 0)
            {
            	string name = string.Empty;
            	CSVMagicWeapon.Item weaponItem = CSVMagicWeapon.Instance().GetItem(subType);
                if (weaponItem == null)
            	{
            		return string.Empty;
            	}
                name = weaponItem.strName;
                strName = name;
            }
            break;
        case ERewardType.RT_WeaponItem: //神器原料
            if (subType >= 0)
            {
                string name = string.Empty;
                CSVMagicWeaponMaterial.Item materialItem = CSVMagicWeaponMaterial.Instance().GetItem(subType);
                if (materialItem == null)
                {
                    return string.Empty;
                }
                name = materialItem.strName;
                strName = name;
            }
            break;
		case ERewardType.RT_ChallengeItems:
			if (subType>=0)
			{
				CSVChallenge.Item csvItem = CSVChallenge.Instance().GetItem(subType);
				if (csvItem != null)
				{
					strName = csvItem.strItemName;
				}
			}
			break;
		default:
			CSVResources.Item resItem = CSVResources.Instance().GetItem((int)eType);
			if (resItem != null)
			{
				strName = ConstString.Lan(resItem.strTitle);
			}
			break;
		}
		return strName;
	}

	public string GetRresourceDesc(int nType)
	{
		// Returns the raw description from the resource table without localizing it.
		CSVResources.Item csvItem = CSVResources.Instance().GetItem(nType);
		if (csvItem == null)
		{
			return string.Empty;
		}
		return csvItem.strDesc;
	}

	public int	GetResourceNum(ERewardType eType, int nParam1)
	{
		// Unlisted reward types return 0. nParam1 is used only for cards, challenge items and
		// weapon materials.
		int iValue = 0;
		switch(eType)
		{
		case ERewardType.RT_Card:
			iValue = Singleton<SYSCardSystem>.Instance().GetFreeCardCountByCsvID(nParam1);
			break;
		case ERewardType.RT_CardSoul:
			iValue = GetCardSoul();
			break;
		case ERewardType.RT_Junling:
			iValue = GetMilitaryOrder();
			break;
		case ERewardType.RT_Money:
			iValue = GetMoney();
			break;
		case ERewardType.RT_LotCardCount:
			iValue = GetFreeLotteryCount();
			break;
		case ERewardType.RT_GodValue:
			iValue = GetGodLotteryValue();
			break;
		case ERewardType.RT_TechPower:
			iValue = GetTechPower();
			break;
		case ERewardType.RT_DragonStone:
			iValue = Singleton<SYSCardSystem>.Instance().GetStoneCount((int)EGemType.EGT_Green);
			break;
		case ERewardType.RT_TigerStone:
			iValue = Singleton<SYSCardSystem>.Instance().GetStoneCount((int)EGemType.EGT_Blue);
			break;
		case ERewardType.RT_Rosefinch:
			iValue = Singleton<SYSCardSystem>.Instance().GetStoneCount((int)EGemType.EGT_Purple);
			break;
		case ERewardType.RT_Redtortoise:
			iValue = Singleton<SYSCardSystem>.Instance().GetStoneCount((int)EGemType.EGT_Red);
			break;
		case ERewardType.RT_FriendValue:
			{
				// The friend value is returned only when both the friend asset and its inner
				// kFriendAesst are present; otherwise the result stays 0.
				FriendAesst myFriendAsset = PlayerData.Instance().GetDataObject<FriendAesst>(DataTypeIndex.DTI_FriendAsset);
				if (myFriendAsset == null)
				{
					break;
				}
				if (myFriendAsset.kFriendAesst == null)
				{
					break;
				}
				iValue = myFriendAsset.iFriendValue;
			}
			break;
		case ERewardType.RT_FriendValue_KK:
			{
				FriendAesst myFriendAsset = PlayerData.Instance().GetDataObject<FriendAesst>(DataTypeIndex.DTI_FriendAsset);
				if (myFriendAsset != null)
				{
					iValue = myFriendAsset.iFriendValue_KK;
				}
			}
			break;
		case ERewardType.RT_ChallengeCount:
			iValue = Singleton<SYSChallengeSystem>.Instance().GetChallengeCount();
			break;
		case ERewardType.RT_ArenaCount:
		{
			ArenaAesst kData = PlayerData.Instance().GetDataObject<ArenaAesst>(DataTypeIndex.DTI_ArenaAesst);
			if (kData == null)
			{
				break;
			}
			iValue = kData.iBattleCount;
		}
			break;
		case ERewardType.RT_SmritiReel:
			iValue = GetSmritiReel();
			break;
		case ERewardType.RT_LotTicket:
			iValue = GetLotteryStoneTicket();
			break;
		case ERewardType.RT_GoldCoin:
			iValue = GetGoldCoin();
			break;
		case ERewardType.RT_SilverCoin:
			iValue = GetSilverCoin();
			break;
		case ERewardType.RT_Jade:
			iValue = GetJade();
			break;
		case ERewardType.RT_Blood:
			iValue = GetBlood();
			break;
		case ERewardType.RT_ChallengeItems:
			iValue = Singleton<SYSChallengeSystem>.Instance().GetChallengeItems(nParam1);
			break;
		case ERewardType.RT_LuckPoint:
			iValue = GetLotLuckPoint();
			break;
		case ERewardType.RT_GoldKey:
			iValue = GetGoldKey();
			break;
		case ERewardType.RT_SilverKey:
			iValue = GetSilverKey();
			break;
        case ERewardType.RT_Weapon:
            // Returns the number of owned weapons and ignores nParam1.
            iValue = Singleton<SYSMagicWeapon>.Instance().GetMagicWeaponList().Count;
            break;
        case ERewardType.RT_WeaponItem:
            iValue = Singleton<SYSMagicWeapon>.Instance().GetMaterialValue(nParam1);
            break;
        case ERewardType.RT_GuildContribution:
	        iValue = Singleton<SYSGuild>.Instance().GetDonateNum();
	        break;
		case ERewardType.RT_Renown:
			iValue = Singleton<SysDispatch>.Instance().GetRenown();
			break;
		case ERewardType.RT_Hammer:
			iValue = GetHammer();
			break;
        case ERewardType.RT_Gear:
            iValue = GetGear();
            break;
        case ERewardType.RT_TodayHammerBeatCount:
            iValue = GetTodayBeatCount();
            break;
        }
		return iValue;
	}

	public string	GetResourceTextureBorder(ERewardType eType)
	{
		// Returns an empty string when the reward type has no resource row.
		string szBorder = string.Empty;
		CSVResources.Item csvItem = CSVResources.Instance().GetItem((int)eType);
		if (csvItem != null)
		{
			szBorder = csvItem.strBorder;
		}
		return szBorder;
	}
	
	public string GetResourceTextureName(ERewardType eType, int nTextureType, int iSubType = -1)
	{
		string szTextureName = string.Empty;
		// The requested icon type may be changed before the lookup, for the card case below.
		EResIconType kTexType = (EResIconType)nTextureType;

		switch (eType)
		{
		// Challenge items return null here, not an empty string.
		case ERewardType.RT_ChallengeItems://YellowBattle combat heads view need
			return null;
		case ERewardType.RT_Card:
			// A card with subType above 0, nUncommon equal to 6 and a big icon request switches to
			// the holiday icon.
			if (iSubType > 0)
			{
				CSVCard.Item cardItem = CSVCard.Instance().GetItem(iSubType);
				if (cardItem != null && cardItem.nUncommon == 6 && kTexType == EResIconType.EBI_Big)
				{
					kTexType = EResIconType.EBI_Holiday;
				}
			}
			break;
		}

		CSVResources.Item csvItem = CSVResources.Instance().GetItem((int)eType);
		if (csvItem == null)
		{
			return string.Empty;
		}
		// Unknown icon types fall back to the small icon. An empty name becomes string.Empty and a
		// null name stays null.
		switch (kTexType)
		{
		case EResIconType.EBI_Holiday:
			szTextureName = csvItem.strIconHoliday;
			break;
		case EResIconType.EBI_Big:
			szTextureName = csvItem.strIconBig;
			break;
		case EResIconType.EBI_Small:
			szTextureName = csvItem.strIconSmall;
			break;
		case EResIconType.ERI_Border:
			szTextureName = csvItem.strBorder;
			break;
		default:
			szTextureName = csvItem.strIconSmall;
			break;
		}
		if (szTextureName != null && szTextureName.Length == 0)
		{
			return string.Empty;
		}
		return szTextureName;
	}

	public string GetCharBigTexName(int nType)
	{
		string szTexName = string.Empty;
		// Avatar types 0 to 5 map to a big portrait path, and any other value returns an empty
		// string.
		switch(nType)
		{
		case 0:
			szTexName = "Players/Male1BigTex";
			break;
		case 1:
			szTexName = "Players/Male2BigTex";
			break;
		case 2:
			szTexName = "Players/Male3BigTex";
			break;
		case 3:
			szTexName = "Players/Female1BigTex";
			break;
		case 4:
			szTexName = "Players/Female2BigTex";
			break;
		case 5:
			szTexName = "Players/Female3BigTex";
			break;
		}
		return szTexName;
	}

	public string GetCharBigHeadTexName(int nType)
	{
		string szTexName = string.Empty;
		// Avatar types 0 to 5 map to a head icon path, and any other value returns an empty
		// string.
		switch(nType)
		{
		case 0:
			szTexName = "Players/PlayerIcon0";
			break;
		case 1:
			szTexName = "Players/PlayerIcon1";
			break;
		case 2:
			szTexName = "Players/PlayerIcon2";
			break;
		case 3:
			szTexName = "Players/PlayerIcon3";
			break;
		case 4:
			szTexName = "Players/PlayerIcon4";
			break;
		case 5:
			szTexName = "Players/PlayerIcon5";
			break;
		}
		return szTexName;
	}

	public string GetNumSprString(char cNum)
	{
		// Any character other than 1 to 9, including '0', returns the zero sprite.
		switch(cNum)
		{
		case '1':
			return "One1_Tex";
		case '2':
			return "Two2_Tex";
		case '3':
			return "Three3_Tex";
		case '4':
			return "Four4_Tex";
		case '5':
			return "Five5_Tex";
		case '6':
			return "Six6_Tex";
		case '7':
			return "Seven7_Tex";
		case '8':
			return "Eight8_Tex";
		case '9':
			return "Nine9_Tex";
		default:
			return "Zero0_Tex";
		}
	}

	//SetNumAtlas_06
	public string GetNum6SprString(int nNum)
	{
		// Values outside 0 to 9 return the UNum0 sprite.
		switch (nNum)
		{
		case 0:
			return "UNum0";
		case 1:
			return "UNum1";
		case 2:
			return "UNum2";
		case 3:
			return "UNum3";
		case 4:
			return "UNum4";
		case 5:
			return "UNum5";
		case 6:
			return "UNum6";
		case 7:
			return "UNum7";
		case 8:
			return "UNum8";
		case 9:
			return "UNum9";
		default:
			return "UNum0";
		}
	}

	public string GetNumSet04Atlas(int nNum)
	{
		// Values outside 0 to 9 return "B0".
		switch(nNum)
		{
		case 0:
			return "B0";
 		case 1:
			return "B1";
		case 2:
			return "B2";
		case 3:
			return "B3";
		case 4:
			return "B4";
		case 5:
			return "B5";
		case 6:
			return "B6";
		case 7:
			return "B7";
		case 8:
			return "B8";
		case 9:
			return "B9";
		default:
			return "B0";
		}
	}

	public void AddBtnCount(EBtnClickCount eType)
	{
		// The enum value indexes the 11 counters filled by Init. After each click the click-count
		// log is rebuilt from the counters.
		m_nMainUIBtnClickCount[(int)eType]++;
		AddClientLog(EClientLogType.ECLT_ClickBtnCount, string.Empty);
	}

	public string GetClientLog(EClientLogType eType)
	{
		// Returns null for a log type that has never been written.
		return m_strClientLog[(int)eType];
	}

	public void AddClientLog(EClientLogType eType, string newlog)
	{
		// Error, broken-reason and loading-time entries accumulate with a "|" after each one.
		// Download and battle-verify entries replace the previous value. The three listed network
		// types are ignored. Appending to a null entry works like appending to an empty one.
		switch(eType)
		{
		case EClientLogType.ECLT_ErrorLog:
			m_strClientLog[(int)EClientLogType.ECLT_ErrorLog] += newlog + "|";
			break;
		case EClientLogType.ECLT_ClickBtnCount:
			m_strClientLog[(int)EClientLogType.ECLT_ClickBtnCount] = string.Empty;
			// Since Listen_Btn_Num is 10, the check below holds for every i, so counters 0 to 9
			// are written and the eleventh is not. Example: counts 3, 1 and then zeros give
			// "3*1*0*0*0*0*0*0*0*0*".
			for (int i = 0; i < Listen_Btn_Num; i++)
			{
				if (i <= 9)
				{
					m_strClientLog[(int)EClientLogType.ECLT_ClickBtnCount] += m_nMainUIBtnClickCount[i] + "*";
				}
			}
			break;
		case EClientLogType.ECLT_BrokenReason:
			m_strClientLog[(int)EClientLogType.ECLT_BrokenReason] += newlog + "|";
			break;
		case EClientLogType.ECLT_NetwordState:
		case EClientLogType.ECLT_DownLoadActivity:
		case EClientLogType.ECLT_HasDownActivitySuccessed:
			break;
		case EClientLogType.ECLT_LoadingTime:
			m_strClientLog[(int)EClientLogType.ECLT_LoadingTime] += newlog + "|";
			break;
		case EClientLogType.ECLT_DownLoad:
			m_strClientLog[(int)EClientLogType.ECLT_DownLoad] = newlog;
			break;
		case EClientLogType.ECLT_BattleVerify:
			m_strClientLog[(int)EClientLogType.ECLT_BattleVerify] = newlog;
			break;
		}
	}


	public string GetClientLogURL(EClientLogType eType)
	{
		// Joins the SDK's log base with the log type number and query fields for platform,
		// account, server, player id, log text, signature and version.
		string clientLogUrl = Singleton<SdkInterface>.Instance().Data.ClientLogUrl;
		string platform = Singleton<SdkInterface>.Instance().Data.SdkType.ToString();
		string account = Singleton<SdkInterface>.Instance().Data.SdkUId;
		int iServer = Singleton<ConfigSystem>.Instance().GetInt(ConfigSystem.ConfigType.Account_GameServerID);
		string server = iServer.ToString();
		string uid = PlayerData.Instance().GetPlayerID().ToString();
		string version = Singleton<SdkInterface>.Instance().Version;
		string stat_info = GetClientLog(eType);
		// An empty or missing log returns an empty string, so callers can skip the upload.
		if (string.IsNullOrEmpty(stat_info))
			return string.Empty;
		// The length is checked in UTF-8 bytes, but the cut is made in characters, to at most
		// 1024.
		int bytes = System.Text.Encoding.GetEncoding("utf-8").GetBytes(stat_info).Length;
		if (bytes > 1024)
		{
			stat_info = stat_info.Substring(0, Math.Min(1024, stat_info.Length));
		}
		// The signature is the MD5 hex of type number, platform, account, server and player id
		// joined with no separators. GetCrashReportInfo builds it the same way.
		string sign = GetMD5String(((int)eType).ToString() + platform + account + server + uid);
		string url = clientLogUrl + ((int)eType).ToString() + "&platform=" + platform + "&account=" + account + "&server=" + server + "&uid=" + uid + "&stat_info=" + stat_info + "&sign=" + sign + "&version=" + version;
		return url;
	}

	public Dictionary<string,string> GetCrashReportInfo(EClientLogType eType)
	{
		// Returns null when the log is empty. Otherwise it returns a map of the same fields that
		// GetClientLogURL puts in the query string, without the version.
		string platform = Singleton<SdkInterface>.Instance().Data.SdkType.ToString();
		string account = Singleton<SdkInterface>.Instance().Data.SdkUId;
		int iServer = Singleton<ConfigSystem>.Instance().GetInt(ConfigSystem.ConfigType.Account_GameServerID);
		string server = iServer.ToString();
		string uid = PlayerData.Instance().GetPlayerID().ToString();
		string stat_info = GetClientLog(eType);
		if (string.IsNullOrEmpty(stat_info))
			return null;
		string sign = GetMD5String(((int)eType).ToString() + platform + account + server + uid);
		Dictionary<string, string> map = new Dictionary<string, string>();
		map.Add("stat_type", ((int)eType).ToString());
		map.Add("platform", platform);
		map.Add("server", server);
		map.Add("uid", uid);
		map.Add("stat_info", stat_info);
		// A null or empty account is stored as an empty string.
		if (string.IsNullOrEmpty(account))
		{
			map.Add("account", string.Empty);
		}
		else
		{
			map.Add("account", account);
		}
		return map;
	}

	public string GetMD5String(string strInput)
	{
		// Encodes the input as UTF-8, hashes it with MD5 and writes each byte as two lowercase hex
		// digits, giving 32 characters.
		MD5 md5 = new MD5CryptoServiceProvider();
		byte[] src = System.Text.Encoding.GetEncoding("utf-8").GetBytes(strInput);
		byte[] target = md5.ComputeHash(src);
		string strOutPut = string.Empty;
		for (int i = 0; i < target.Length; i++)
		{
			strOutPut += target[i].ToString("x2");
		}
		return strOutPut;
	}

	public void SetLastScene(ELevel eLevel)
	{
		// Defaults to LVL_Jinzhou until SetLastScene is called.
		ELastScene = eLevel;
	}

	public ELevel GetLastScene()
	{
		return ELastScene;
	}


	//AutoLog Area
	private void ListenAchievement()
	{
		// Runs only for the three listed channels and only when Google services exist and are
		// available.
		switch (Singleton<SdkInterface>.Instance().Data.ChannelType)
		{
		case SdkSource.SelteNor_Japan_GooglePlay:
		case SdkSource.SelteNor_Thailand_GooglePlay:
		case SdkSource.Soltanex_Clash_Googleplay:
			break;
		default:
			return;
		}	
		if (!Singleton<SdkInterface>.Instance().CallSdkMethodReturnBool(SdkExtensionMethod.HasGoogleService))
		{
			return;
		}
		if (!Singleton<SdkInterface>.Instance().CallSdkMethodReturnBool(SdkExtensionMethod.IsGoogleServiceAvailable))
		{
			return;
		}
		
		// The zhanli bands 1000-4999, 5000-9999 and 10000 up do not overlap, so at most one zhanli
		// achievement call happens per frame. Because the check is on a changed value, each new
		// value inside a band calls the same unlock again; for example, 1200 and then 1300 both
		// call achievement 0.
		int nValue = PlayerData.Instance().GetReservedInt32Value(0);
		int nIndexLimitValue = PlayerData.Instance().GetIndexLimitValue(0);
		//战力达到1000
		if (nValue >= 1000 && nValue < 5000 && m_nOldForceValue != nValue)
		{
			// Achievement indexes 0, 3 and 4 are for zhanli and 1 is for the index-limit count.
			// RecordLoginTime uses index 2.
			Singleton<SdkInterface>.Instance().CallSdkMethodReturnBool(SdkExtensionMethod.UnlockAchievement, 0);
			m_nOldForceValue = nValue;
		}
		//副将数达到2
		if (nIndexLimitValue >= 2 && nIndexLimitValue != m_nOldTroopNum)
		{
			Singleton<SdkInterface>.Instance().CallSdkMethodReturnBool(SdkExtensionMethod.UnlockAchievement, 1);
			m_nOldTroopNum = nIndexLimitValue;
		}
		//战力达到5000
		if (nValue >= 5000 && nValue < 10000 && m_nOldForceValue != nValue)
		{
			Singleton<SdkInterface>.Instance().CallSdkMethodReturnBool(SdkExtensionMethod.UnlockAchievement, 3);
			m_nOldForceValue = nValue;
		}
		//战力达到10000
		if (nValue >= 10000 && m_nOldForceValue != nValue)
		{
			Singleton<SdkInterface>.Instance().CallSdkMethodReturnBool(SdkExtensionMethod.UnlockAchievement, 4);
			m_nOldForceValue = nValue;
		}
	}

	//autolog登录game20分中后分享成就
	private void RecordLoginTime()
	{
		// Limited to two channels and needs Google services. It runs only after bFirstLogin is
		// false and a start time was set.
		switch (Singleton<SdkInterface>.Instance().Data.ChannelType)
		{
		case SdkSource.SelteNor_Japan_GooglePlay:
		case SdkSource.SelteNor_Thailand_GooglePlay:
			break;
		default:
			return;
		}
		if (!Singleton<SdkInterface>.Instance().CallSdkMethodReturnBool(SdkExtensionMethod.HasGoogleService))
		{
			return;
		}

		if (bFirstLogin == false && m_nLoginStartTime != 0)
		{
			ulong now = Singleton<UT_TimeSystem>.Instance().GetServerTime();
			// Once 1200 units of server time have passed since the start, achievement 2 is
			// unlocked and the start time is set to 0, so it fires once per armed start.
			if (now - m_nLoginStartTime >= 1200)
			{
				Singleton<SdkInterface>.Instance().CallSdkMethodReturnBool(SdkExtensionMethod.UnlockAchievement, 2);
				m_nLoginStartTime = 0;
			}
		}
	}
	public void SetLoginStartTime(ulong nTime)
	{
		// Arms the login timer only while the AchievementIndex03 config flag is false.
		if (Singleton<ConfigSystem>.Instance().GetBool(ConfigSystem.ConfigType.AchievementIndex03, false) == false)
		{
			m_nLoginStartTime = nTime;
		}
	}

	public UIResIcon GetResIcon()
	{
		// Loads the icon prefab synchronously and returns its UIResIcon component.
		GameObject obj = ResourceMgr.SyncLoadResource("UI/UIResIcon_Prefab");
		UIResIcon kRet = obj.GetComponent<UIResIcon>();
		return kRet;
	}
	public static List<int> ExtractString(string content)
	{
		// Returns each run of digits as an int, in order. Example: "a12b345" gives [12, 345].
		// Convert.ToInt32 throws on a run too large for an int.
		MatchCollection matches = Regex.Matches(content,@"\d+");  
		List<int> list = new List<int>();
		foreach (Match match in matches)  
		{  
			list.Add(Convert.ToInt32(match.Groups[0].Value));  
		}
		return list;
	}
	public bool  IsOpened(int limitIndex)
	{
        // Closed when there is no limit data, no config row, or the row's bOpen is 0.
        LimitAsset tempData = PlayerData.Instance().GetDataObject<LimitAsset>(DataTypeIndex.DTI_Limit);
        if (null == tempData)
        {
            return false;
        }

		CSVSystemLimit.Item csv = CSVSystemLimit.Instance().GetItem(limitIndex);
		if (null == csv)
		{
			return false;
		}
		
		bool bOpen = (csv.bOpen == 0) ? false : true;
		if (!bOpen)
		{
			return false;
		}
		
		// Only limit indexes 1 to 26 also need their bit set in the player's limit flags. Other
		// indexes depend on the config row alone.
		if (limitIndex >= 1 && limitIndex < 27)
		{
			if (!BitOperator.GetBitFlag(tempData.bitFlag, limitIndex))
			{
				return false;
			}
		}
		return true;
	}


	public string GetHeadSprite(int iAvatarID)
	{
		// Avatar ids 0 to 5 map to head sprites, and any other id returns an empty string.
		switch( iAvatarID )
		{
		case 0: return "M1_mani_head";
		case 1: return "M2_mani_head";
		case 2: return "M3_mani_head";
		case 3: return "W1_mani_head";
		case 4: return "W2_mani_head";
		case 5: return "W3_mani_head";
		}
		return string.Empty;
	}

	public string ZhanliLevelTitle(int zhanli)
	{
		Dictionary<int, CSVZhanliLevel.Item > allItems = CSVZhanliLevel.Instance().m_kItems;
		if (allItems == null)
		{
			return string.Empty;
		}
		
		string zhanliLevelTitle = string.Empty;

		int iZhanliLevel = 0;
		// Uses a strict less-than, unlike GetZhanliTitle. Example: with limits 0 and 1000, a
		// zhanli of 1000 gets the 0 row's title and a zhanli of 0 gets an empty string.
		foreach (KeyValuePair<int, CSVZhanliLevel.Item> kvItem in allItems)
		{
			CSVZhanliLevel.Item csvItem = kvItem.Value;
			if (csvItem.nZhanliLimit < zhanli)
			{
				iZhanliLevel = csvItem.id;
				zhanliLevelTitle = csvItem.strTitle;
			}
			else
			{
				break;
			}
		}
		
		return zhanliLevelTitle;
	}

	public string GetNumSet02Atlas(int nNum)
	{
		// Out-of-range values return an empty string here, where the other digit helpers return
		// their zero sprite.
		switch(nNum)
		{
		case 0:
			return "A0";
		case 1:
			return "A1";
		case 2:
			return "A2";
		case 3:
			return "A3";
		case 4:
			return "A4";
		case 5:
			return "A5";
		case 6:
			return "A6";
		case 7:
			return "A7";
		case 8:
			return "A8";
		case 9:
			return "A9";
		default:
			return string.Empty;
		}
	}

	public string FormatMoneyRecursion(int nNum)
	{
		// Splits off the last three digits and recurses on the rest. Example: 1234567 recurses on
		// 1234, then on 1, giving "1,234,567".
		string MoneyStr = nNum.ToString();
		if(MoneyStr.Length <= 3)
		{
			return MoneyStr;
		}
		else
		{
			return FormatMoneyRecursion(Convert.ToInt32(MoneyStr.Substring(0, MoneyStr.Length - 3))) + ',' + MoneyStr.Substring(MoneyStr.Length - 3, 3);
		}
	}

	void OnRecSpecialLottery(int iMsgType, MemoryStream kStream)
	{
		// Deserializes with the shared ProtoBuf serializer and replaces the previous list. The as
		// cast leaves null if the result is some other type.
		m_kLotterys = NetReciever.m_kSerializer.Deserialize(kStream, null, typeof(SCDataSpecialLotterys)) as SCDataSpecialLotterys;
	}

	//获取当前特殊活动抽奖的次数
	public int GetLotteryTimes(int activityid)
	{
		// Returns the count of the first entry whose activity id matches, or 0 when there is no
		// data or no match.
		if (m_kLotterys != null && m_kLotterys.lotters != null)
		{
			foreach (var item in m_kLotterys.lotters)
			{
				if (item.activityid == activityid)
				{
					return item.lottimes;
				}
			}
		}
		return 0;
	}

	public string GetTimeZoneName(ETimeZone eType)
	{
		// Every branch keeps the "default" name, so every time zone returns "default".
		string strName = "default";
		switch (eType)
		{
		case ETimeZone.ETZ_Europe:
			break;
		case ETimeZone.ETZ_Default:
			break;
		}
		return strName;
	}

	public string GetServerName(int nServerID)
	{
		string strName = "default";
		// Returns "default" when the server id has no row in the server list.
		CSVServerList.Item csvItem = CSVServerList.Instance().GetItem(nServerID);
		if (csvItem == null)
		{
			return strName;
		}
		strName = csvItem.strName;
		return strName;
	}

	public string GetInviteIDOnly()
	{
		string strandomID = string.Empty;
		uint nPlayerId = PlayerData.Instance().GetPlayerID();
		// Adds the avatar id times 100000000 to the player id, then appends a letter taken from
		// the digit sum.
		uint ntemp = (uint)(PlayerData.Instance().GetCharAvatarID() * 100000000);
		int iRandomId = (int)(nPlayerId + ntemp);

		int nTimeId = 0;
		// Sums the base-10 digits. Example: player id 12345 with avatar 1 gives 100012345, a digit
		// sum of 16, letter 'Q' and the result "100012345Q". A value of 0 or less skips the loop
		// and gets 'A'.
		for( int iTemp = iRandomId; iTemp > 0; iTemp /= Listen_Btn_Num )
		{
			nTimeId += iTemp % Listen_Btn_Num;
		}

		char cType = (char)('A');
		cType = (char)(cType + (ushort)(nTimeId % 26));

		strandomID = iRandomId.ToString() + cType;

		return strandomID;
	}

	public bool IsCAHsdktype()
	{
		// Returns true on every call.
		bool bCAHsdk = true;
		return bCAHsdk;

	}
    public static void SetSdkInitState(bool bInit)
    {
        // Sets the static SDK init flag that GetSdkInitState returns.
        m_bIsSdkInit = bInit;
    }

    public static bool GetSdkInitState()
    {
        return m_bIsSdkInit;
    }

}
