/*
 * Keeps one activity object for each row of the CSVActivity table, picking the subclass from the
 * row's type in Init, and routes activity game events to the object whose id is the event's first
 * integer. OnActivityInfoUpdate applies the server's activity list and rebuilds the display order,
 * and Update rebuilds that order again whenever SYSInfoSystem's max zhanli changes. Update also
 * ticks the open activities and shows at most one city prompt at a time. The Yellow Battle
 * subclass registers four network handlers. While its UI is open and its zhanli is positive, it
 * polls the server on timers. It keeps rankings, a notice queue and special-NPC state, and it
 * bumps a dirty counter that the UI can watch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using sanguoprotocol;

public class SYSActivitySystem : Singleton<SYSActivitySystem>
{
    /// <summary>
    /// Keyed by CSVActivity row id and filled only in Init, so GetAcivity returns null for any id
    /// that has no table row.
    /// </summary>
    private Dictionary<int, SYSAcivityBase> m_kActivityMap = new Dictionary<int, SYSAcivityBase>();

    /// <summary>
    /// Set by JoinActivity or RestoreBattle, and 0 until either one runs.
    /// </summary>
    private int m_kCurActivity = 0;
    /// <summary>
    /// Rebuilt by RefreshOrder. GetOpenActivity returns this same list object, so a caller that
    /// holds it sees every later rebuild.
    /// </summary>
    private List<int> m_iOpendActivity  = new List<int>();

    /// <summary>
    /// Last max zhanli seen by Update; when the value changes, RefreshOrder runs again.
    /// </summary>
    private int m_nZhanli = 0;

    /// <summary>
    /// Starts at -1, so the first OnActivityInfoUpdate that finds a non-null list sets it to 0. The
    /// UI can compare GetDirtyFlag with a value it saved earlier.
    /// </summary>
    private int m_nDirtyFlag = -1;
    /// <summary>
    /// HashSet.Add returns false for an id already present, so each activity prompts at most once
    /// for the lifetime of this object.
    /// </summary>
    private HashSet<int> m_kPrompted = new HashSet<int>();

    /// <summary>
    /// The handler is registered before the activities are built. Init() runs before Init(item) on
    /// each object, and every object starts closed until server data is applied through
    /// OnActivityInfoUpdate.
    /// </summary>
    public void Init()
    {
        MessageDispatcher.Instance().RegeditEventFunc(GameMessageType.EV_GAMEMSGACTIVITY, OnEventActivity);
        var iter = CSVActivity.Instance().m_kItems.GetEnumerator();
        while (iter.MoveNext())
        {
            CSVActivity.Item item = iter.Current.Value;
            SYSAcivityBase activitybase = CreatAcivity(item.nType);
            activitybase.Init();
            activitybase.Init(item);
            activitybase.SetOpen(false);
            m_kActivityMap.Add(item.id, activitybase);
        }
    }

    /// <summary>
    /// Only open activities get their Update call.
    /// </summary>
    public void Update()
    {
        var iter = m_kActivityMap.GetEnumerator();
        while (iter.MoveNext())
        {
            var kPair = iter.Current;
            var acivity = kPair.Value;
            if (acivity.IsOpen())
            {
                acivity.Update();
            }
        }

        // Rebuilds the order only on a change, so an unchanged zhanli costs no sort.
        int maxzhanli = SYSInfoSystem.Instance().GetMaxZhanli();
        if (m_nZhanli != maxzhanli)
        {
            m_nZhanli = maxzhanli;
            RefreshOrder();
        }
        ShowActivityPrompt();
    }
	     
    public void OnActivityAessetUpdate()
    {
        MessageHelper.Broadcast(MessageName.MN_CAH_FacebookInivte);
    }
    /// <summary>
    /// Linear search of the accumulation list, where the first entry with a matching iActivityId
    /// wins. Returns null when the asset, its list or a match is missing.
    /// </summary>
    public AccumulationActivityPlayerData GetAccumulationActivityPlayerDataById(int iActivityId)
    {
        AccumulationActivityAsset pAccumulationActivityAsset = PlayerData.Instance().GetDataObject<AccumulationActivityAsset>(
            DataTypeIndex.DTI_AccumulationActivityAsset);
        if(pAccumulationActivityAsset == null || pAccumulationActivityAsset.kAccumulationActivityAsset == null)
        {
            return null;
        }

        int nCount = pAccumulationActivityAsset.kAccumulationActivityAsset.Count;
        for(int i = 0; i < nCount; i++)
        {
            if(iActivityId == pAccumulationActivityAsset.kAccumulationActivityAsset[i].iActivityId)
            {
                return pAccumulationActivityAsset.kAccumulationActivityAsset[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Applies the server's activity list. A null asset or list returns before anything changes.
    /// </summary>
    public void OnActivityInfoUpdate()
    {
        ActivityInfo kActivityInfo = PlayerData.Instance().GetDataObject<ActivityInfo>(DataTypeIndex.DTI_ActivityInfoData);
        if(kActivityInfo == null)
        {
            return;
        }

        if(kActivityInfo.kActivityInfo == null)
        {
            return;
        }

        int nCount = kActivityInfo.kActivityInfo.Count;

        // Bumped even when the list is empty, so the UI still redraws after everything has been
        // closed.
        m_nDirtyFlag ++;

        // Everything is closed first, so an activity missing from this server list ends up closed.
        var iter = m_kActivityMap.GetEnumerator();
        while (iter.MoveNext())
        {
            var pair = iter.Current;
            if(pair.Value != null)
            {
                pair.Value.SetOpen(false);
            }
        }

        for (int i = 0; i < nCount; i++)
        {
            if (kActivityInfo.kActivityInfo[i] == null)
            {
                continue;
            }

            int iID = kActivityInfo.kActivityInfo[i].iID;

            // Entries whose id has no table row are skipped.
            SYSAcivityBase kActivity = GetAcivity(iID);

            if(kActivity != null)
            {
                kActivity.SetInfo(kActivityInfo.kActivityInfo[i]);
            }
        }

        RefreshOrder();        
    }

    /// <summary>
    /// In the city, shows the prompt of the first open activity with a CSVActivityPrompt row not yet
    /// prompted; the next one follows once that prompt has closed.
    /// </summary>
    private void ShowActivityPrompt()
    {
        // A prompt is shown only in a city scene and only while no prompt UI is already open.
        if (!Singleton<SYSSceneHelp>.Instance().IsInCityScene((int)Game.Instance().GetCurScene()) ||
            Singleton<UIManager>.Instance().IsUIOpen(FULLSCREENUI.UI_ACTIVITY_PROMPT))
        {
            return;
        }
        foreach (int iID in m_iOpendActivity)
        {
            // The Add call comes last, so an id is marked as prompted only once it is open and has
            // a prompt row. An id that fails the earlier tests can still prompt later.
            if (IsActivtiyOpen(iID) && CSVActivityPrompt.Instance().GetItem(iID) != null && m_kPrompted.Add(iID))
            {
                GameObject go = Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_ACTIVITY_PROMPT, true);
                if (go != null)
                {
                    // Unity's SendMessage calls a method named SetActivity on the prompt object's
                    // components, passing the id.
                    go.SendMessage("SetActivity", iID);
                }
                return;
            }
        }
    }
    /// <summary>
    /// Orders every server-listed activity that has both a table row and an object, closed ones
    /// included, into m_iOpendActivity. Each is packed into one long: bit 62 when m_nNextCloseTime
    /// is nonzero, bit 61 when open, nSortID from bit 32 up, and the id in the low 32 bits. Sorting
    /// ascending and then reversing gives descending order, so nonzero close time comes first, then
    /// open, then higher nSortID, then higher id. For example, open id 5 with nSortID 3 gives 2^61
    /// + 3·2^32 + 5, and the modulo by 2^32 recovers 5. An nSortID above 2^29−1 would reach the
    /// flag bits.
    /// </summary>
    private void RefreshOrder()
    {
        ActivityInfo kActivityInfo = PlayerData.Instance().GetDataObject<ActivityInfo>(DataTypeIndex.DTI_ActivityInfoData);
        if (kActivityInfo == null)
        {
            return;
        }

        if (kActivityInfo.kActivityInfo == null)
        {
            return;
        }

        // An early return above keeps the previous order, but past this point the list is rebuilt
        // from scratch.
        m_iOpendActivity.Clear();
        List<long> ActivitySort = new List<long>();
        foreach (var act in kActivityInfo.kActivityInfo)
        {
            var item = CSVActivity.Instance().GetItem(act.iID);
            var activitybase = GetAcivity(act.iID);
            if (item != null && activitybase != null)
            {
                long bIsReady = (activitybase.m_nNextCloseTime == 0) ? 0 : (1L << 62);//是否在预告
                long bIsOpen = (!activitybase.IsOpen()) ? 0 : (1L << 61);//是否开启
                long nSortID = (long)item.nSortID << 32;
                ActivitySort.Add(bIsReady + bIsOpen + nSortID + act.iID);
            }
        }

        ActivitySort.Sort();
        ActivitySort.Reverse();
        for (int i = 0; i < ActivitySort.Count; i++)
        {
            m_iOpendActivity.Add((int)(ActivitySort[i] % (1L << 32)));
        }
    }

    /// <summary>
    /// Linear search of the activity asset by iID. Returns null when the asset, its list or a match
    /// is missing.
    /// </summary>
    public ActivityPlayerData GetPlayerDataById(int nActivityId)
    {
        ActivityAsset pActivityAsset = PlayerData.Instance().GetDataObject<ActivityAsset>(DataTypeIndex.DTI_ActivityAsset);
        if(pActivityAsset == null)
        {
            return null;
        }

        if (pActivityAsset.kActivityAsset == null)
        {
            return null;
        }

        for (int i = 0; i < pActivityAsset.kActivityAsset.Count; i++)
        {
            if (pActivityAsset.kActivityAsset[i].iID == nActivityId)
            {
                return pActivityAsset.kActivityAsset[i];
            }
        }

        return null;
    }

    public int GetCurrentActivityID()
    {
        return m_kCurActivity;
    }

    /// <summary>
    /// intparam[0] holds the activity id. Events for ids that have no object are dropped, and an
    /// empty intparam is logged as a server error.
    /// </summary>
    private void OnEventActivity()
    {
        GameEvent kEvent = PlayerData.Instance().GetGameEvent();
        if (kEvent.intparam.Count <= 0)
        {
            Debug.LogError("Activity GameEvent param not enough. server error");
            return;
        }

        int iActivityID = kEvent.intparam[0];
        SYSAcivityBase kActivity = GetAcivity(iActivityID);
        if(kActivity != null)
        {
            kActivity.OnAcivityEvent(kEvent);
        }
    }
    public SYSAcivityBase GetAcivity(int iActivityID)
    {
        if(!m_kActivityMap.ContainsKey(iActivityID))
        {
            return null;
        }
        return m_kActivityMap[iActivityID];
    }
    /// <summary>
    /// Maps the table's type number to a subclass. FriendInvite and any unknown type get the plain
    /// base class.
    /// </summary>
    private SYSAcivityBase CreatAcivity(int AcivityType)
    {
        switch ((EActivityType)AcivityType)
        {
            case EActivityType.EAT_RichCard:
                return new SYSAcivityRichCard();
            case EActivityType.EAT_GoldCard:
                return new SYSActivityGoldCard();
            case EActivityType.EAT_LotteryStone:
                return new SYSActivityLotteryStone();
            case EActivityType.EAT_YellowBattle:
                return new SYSActivityYellowBattle();
            case EActivityType.EAT_LoginReward:
                return new SYSActivityLoginReward();
            case EActivityType.EAT_ExtraReward:
                return new SYSActivityExtraReward();
            case EActivityType.EAT_Accumulation:
                return new SYSActivityAccumulation();
            case EActivityType.EAT_FriendInvite:
                return new SYSAcivityBase();
            case EActivityType.EAT_NormalRechargeBack:
                return new SYSActivityNormalRechargeBack();
            case EActivityType.EAT_FirstRecharge:
                return new SYSAcivityFirstRecharge();
            case EActivityType.EAT_LunaCard:
                return new SYSActivityLunaCard();
            case EActivityType.EAT_Challenge:
                return new SYSActivityChallenge();
            case EActivityType.EAT_SpecialLottery:
                return new SYSActivitySpecialLottery();
            default:
                return new SYSAcivityBase();
        }
    }

    /// <summary>
    /// Mini picture path from the table row, or an empty string when the id has no row.
    /// </summary>
    public string GetAcivityTexture(int iActivityID)
    {
        CSVActivity.Item itemData = CSVActivity.Instance().GetItem(iActivityID);
        if (itemData != null)
        {
           return itemData.strMiniPic;
        }
        return string.Empty;
    }

    /// <summary>
    /// Base picture path from the table row, or an empty string when there is no row.
    /// </summary>
    public string GetAcivityBaseGBTexture(int iActivityID)
    {
        CSVActivity.Item itemData = CSVActivity.Instance().GetItem(iActivityID);
        if (itemData != null)
        {
            return itemData.strGBBasePic;
        }
        return string.Empty;
    }

    /// <summary>
    /// Dynamic picture path from the table row, or an empty string when there is no row.
    /// </summary>
    public string GetAcivityBaseGBDynamicTexture(int iActivityID)
    {
        CSVActivity.Item itemData = CSVActivity.Instance().GetItem(iActivityID);
        if (itemData != null)
        {
            return itemData.strGBDynamicPic;
        }
        return string.Empty;
    }

    //外部接口
    public void JoinActivity(int iActivityID)
    {
        SYSAcivityBase kActivity = GetAcivity(iActivityID);

        // The current id is recorded even when no object exists, in which case JoinIn is not
        // called.
        m_kCurActivity = iActivityID;
        if (kActivity != null)
        {
            kActivity.JoinIn();
        }
    }
    /// <summary>
    /// With true, returns true as soon as any activity's m_bNeccessary is true, whether or not it
    /// is open. With false, returns true when any activity is open. An empty map gives false.
    /// </summary>
    public bool IsHaveValidActivtiy(bool bNeccessary)
    {
        var iter = m_kActivityMap.GetEnumerator();
        while (iter.MoveNext())
        {
            var kPair = iter.Current;
            var kActivity = kPair.Value;

            if (bNeccessary)
            {
                if (kActivity != null && bNeccessary == kActivity.m_bNeccessary)
                {
                    return true;
                }

            }
            else
            {
                if (kActivity != null && kActivity.IsOpen())
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// False for unknown ids.
    /// </summary>
    public bool IsActivtiyOpen(int iActivityID)
    {
        SYSAcivityBase kActivity = GetAcivity(iActivityID);
        if (kActivity != null)
        {
            return kActivity.IsOpen();
        }
        return false;
    }

    public int GetDirtyFlag()
    {
        return m_nDirtyFlag;
    }

    public List<int> GetOpenActivity()
    {
        return m_iOpendActivity;
    }

    /// <summary>
    /// Sets the current id the way JoinActivity does, but calls no JoinIn.
    /// </summary>
    public void RestoreBattle(int iActivityID)
    {
        m_kCurActivity = iActivityID;
    }

    /// <summary>
    /// Returns the first open activity of the given type in the table's enumeration order, or 0
    /// when none is open.
    /// </summary>
    public int GetActivityIDByType(EActivityType eType)
    {
        int result = 0;
        var iter = CSVActivity.Instance().m_kItems.GetEnumerator();
        while (iter.MoveNext())
        {
            var kPair = iter.Current;
            CSVActivity.Item itemData = kPair.Value;
            if (itemData.nType == (int)eType && IsActivtiyOpen(itemData.id))
            {
                result = itemData.id;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Always returns 0.
    /// </summary>
    public int GetInviteRewardCount()
    {
        return 0;
    }
};

/// <summary>
/// One ranking row; the Yellow Battle class uses it for both player and guild rankings, keyed by
/// rank.
/// </summary>
public class RewardPlayerInfo
{
    public string m_sName = string.Empty;
    public int m_nKilledWarriors = 0;
};

/// <summary>
/// The player's own guild row, filled from self_guild_info.
/// </summary>
public class RewardGuildInfo
{
    public int rank = 0;
    public string m_sName = string.Empty;
    public int m_nKilledWarriors = 0;
    public int m_nJoinCount = 0;
};

/// <summary>
/// Copied from the Yellow Battle player info message; m_fLeftRestTime is an int taken from
/// nLeftTime.
/// </summary>
public class YellowBattlePlayerInfo
{
    public int m_fLeftRestTime = 0;
    public int m_nKillWarriors = 0;
    public int m_nFatigue = 0;       
    public const int MaxFatigue = 100;
};

/// <summary>
/// The Yellow Battle activity. It talks to the server through CS_ACTIVITY_EVENT requests, whose
/// intparam[1] is the message type, and receives four dedicated response messages.
/// </summary>
public class SYSActivityYellowBattle : SYSAcivityBase
{

    /// <summary>
    /// All three stay at -1 until InitLocalData copies nParam1 to nParam3 from a Yellow Battle row.
    /// </summary>
    public int m_nStartCount = -1;
    public int m_nBuyCount = -1;
    public int m_nBuyCost = -1;

    public const int CSVSpecialLevelBase = 10000;//特殊npc只显示一个奖励帽.给个指定值
    private const float m_fUpdatePlayerDataPeriod   = 5.0f; // 5000ms更新个人状态
    private const float m_fUpdateActivityDataPeriod = 10.0f; // 10s更新一次场上状态
    private const float m_fUpdateNoticeDataPeriod   = 10.0f; //10s更新一次跑马灯
    /// <summary>
    /// Guild ranking request interval, in seconds.
    /// </summary>
    private const float m_fUpdateGuildPeriord       = 30.0f;

    /// <summary>
    /// The accumulators start at their full periods, so the first polling Update sends every
    /// request at once.
    /// </summary>
    private float m_fUpdatePlayerData = m_fUpdatePlayerDataPeriod;
    private float m_fUpdateActivityData = m_fUpdateActivityDataPeriod;
    private float m_fUpdateNoticeData = m_fUpdateNoticeDataPeriod;
    private float m_fUpdateGuild      = m_fUpdateGuildPeriord;

    /// <summary>
    /// Versions come from the last accepted response and are sent back with the next request; they
    /// stay at -1 until a response arrives.
    /// </summary>
    private int m_nActivityDataVersion = -1;
    private int m_nNoticeDataVersion = -1;
    private const int Special_Enemy_Count = 4;
    /// <summary>
    /// Set once a special NPC's threshold exceeds the activity zhanli, and never cleared here.
    /// </summary>
    private bool[] m_bNpcOpen = new bool[Special_Enemy_Count];
    /// <summary>
    /// Set only when an NPC opens after the first activity data message; SetNpcPromptOver clears
    /// these flags.
    /// </summary>
    private bool[] m_bPromptNpcOpen = new bool[Special_Enemy_Count];
    private bool m_bFirstEnter = true;
    /// <summary>
    /// Server-reported zhanli. A value of 0 or below stops polling and makes the join, fight, buy
    /// and drop requests do nothing.
    /// </summary>
    private long m_nActivityZhanli = 0;

    private int m_nBattleLevel = 0;
    private int m_nZhanliLevel = 0;

    /// <summary>
    /// Advances only on Updates that poll, so reopening the UI adds the whole closed gap to each
    /// accumulator and fires every request at once.
    /// </summary>
    private float m_fLastTime = 0;
    /// <summary>
    /// Thresholds from CSVYellowBattleNPCOpen rows 1 to 4, stored at indices 0 to 3.
    /// </summary>
    private long[] m_arrCSVNPCZhanli = new long[Special_Enemy_Count];

    /// <summary>
    /// Bumped by each accepted player, activity, notice or guild response.
    /// </summary>
    private int m_nDirtyFlag = -1;
    public int GetDrityFlag()
    {
        return m_nDirtyFlag;
    }

    private bool m_bUIOpen = false;
    private bool m_bInit = false;
    /// <summary>
    /// True while the last player info reported fatigue below 1; SendJoinReq refuses to send while
    /// it is set.
    /// </summary>
    private bool m_bOutOfCount = false;
    /// <summary>
    /// While set, Update reopens the Yellow Battle UI whenever the main UI is open.
    /// </summary>
    private bool m_bShowUIYellowBattle = false;
    /// <summary>
    /// Last nonzero value from a Drop event, kept until ResettGainFatigue sets it to 0.
    /// </summary>
    private int m_nGainFatigue = 0;

    private YellowBattlePlayerInfo m_PlayerInfo = new YellowBattlePlayerInfo();
    private Dictionary<int, RewardPlayerInfo> m_dRewardPlayers = new Dictionary<int, RewardPlayerInfo>();
    private Dictionary<int, RewardPlayerInfo> m_dRewardGuild = new Dictionary<int, RewardPlayerInfo>();
    private List<string> m_lNotice = new List<string>();
    /// <summary>
    /// Notice format strings keyed by their row's nParam; received notices are matched on nZhanli.
    /// </summary>
    private Dictionary<int, string> m_dCSVNotice = new Dictionary<int, string>();
    private RewardGuildInfo m_kMyGuildInfo = new RewardGuildInfo();

    private SCYellowBattlePlayerInfo m_kSCYellowBattlePlayerInfo = new SCYellowBattlePlayerInfo();
    private SCYellowBattleActivityInfo m_kSCYellowBattleActivityInfo = new SCYellowBattleActivityInfo();
    private SCYellowBattleNotices m_kSCYellowBattleNotices = new SCYellowBattleNotices();
    private SCGuildHuangjinRankingInfo m_kGuildInfo = new SCGuildHuangjinRankingInfo();

    public int GetBattleLevel()
    {
        return m_nBattleLevel;
    }
    public int GetZhanliLevel()
    {
        return m_nZhanliLevel;
    }
    public YellowBattlePlayerInfo GetPlayerInfo()
    {
        return m_PlayerInfo;
    }
    public RewardGuildInfo GetGuildInfo()
    {
        return m_kMyGuildInfo;
    }
    public Dictionary<int, RewardPlayerInfo> GetRankPlayers()
    {
        return m_dRewardPlayers;
    }
    public Dictionary<int, RewardPlayerInfo> GetRankGuilds()
    {
        return m_dRewardGuild;
    }
    public long GetActivityZhanli()
    {
        return m_nActivityZhanli;
    }
    /// <summary>
    /// The notices form a FIFO queue. This returns an empty string when the queue is empty, and
    /// RemoveNoticeFront does nothing then.
    /// </summary>
    public string GetNoticeFront()
    {
        string sfront = string.Empty;
        if (m_lNotice.Count > 0)
        {
            sfront = m_lNotice[0];
        }
        return sfront;
    }
    public void RemoveNoticeFront()
    {
        if (m_lNotice.Count > 0)
        {
            m_lNotice.RemoveAt(0);
        }
    }
    /// <summary>
    /// A bad table returns false before any handler is registered. Otherwise the four response
    /// handlers are registered, prompt flags are cleared, and the row's parameters are copied.
    /// </summary>
    public override bool InitEx(CSVActivity.Item rItem)
    {
        if(!InitCSV())
        {
            return false;
        }

        MessageDispatcher.GameMsgFunc pFunc = new MessageDispatcher.GameMsgFunc(RecieveActivityData);
        MessageDispatcher.Instance().RegeditMsgFunc((int)ProtocolType.SC_YELLOWBATTLE_ACTIVITYINFO, pFunc);

        pFunc = new MessageDispatcher.GameMsgFunc(RecievePlayerData);
        MessageDispatcher.Instance().RegeditMsgFunc((int)ProtocolType.SC_YELLOWBATTLE_PLAYERINFO, pFunc);

        pFunc = new MessageDispatcher.GameMsgFunc(RecieveNotices);
        MessageDispatcher.Instance().RegeditMsgFunc((int)ProtocolType.SC_YELLOWBATTLE_NOTICE, pFunc);

        pFunc = new MessageDispatcher.GameMsgFunc(RecieveGuildInfo);
        MessageDispatcher.Instance().RegeditMsgFunc((int)ProtocolType.SC_GUILD_HUANGJIN_RANKING, pFunc);

        for (int i = 0; i< Special_Enemy_Count; i++)
        {
            m_bPromptNpcOpen[i] = false;
        }

        InitLocalData(rItem);

        return true;
    }   
    /// <summary>
    /// Row 0 must exist and parse, but its value is not kept. Rows 1 to 4 must all exist and parse,
    /// or the method fails. Notice rows are read from id 1 up to the first missing id, so a gap
    /// ends the scan. When two rows share an nParam, the first one is kept.
    /// </summary>
    bool InitCSV()
    {
        long nZhanli = 0;
        CSVYellowBattleNPCOpen.Item item = CSVYellowBattleNPCOpen.Instance().GetItem(0);
        if(item == null)
        {
            return false;
        }
        if (!long.TryParse(item.strZhanli, out nZhanli))
        {
            return false;
        }

        for (int i = 1; i < Special_Enemy_Count + 1; i++)
        {
            item = CSVYellowBattleNPCOpen.Instance().GetItem(i);
            if (item == null)
            {
                return false;
            }
            if(!long.TryParse(item.strZhanli, out nZhanli))
            {
                return false;
            }
            m_arrCSVNPCZhanli[i - 1] = nZhanli;
        }

        int iIndex = 1;
        while (true)
        {
            CSVYellowBattleNotice.Item NoticeItem = CSVYellowBattleNotice.Instance().GetItem(iIndex);

            if(NoticeItem == null)
            {
                break;
            }

            if(!m_dCSVNotice.ContainsKey(NoticeItem.nParam))
            {
                m_dCSVNotice.Add(NoticeItem.nParam, NoticeItem.strText);
            }

            iIndex ++;
        }

        return true;

    }
    /// <summary>
    /// intparam[1] is the message type. Level needs at least four integers: -1 in [2] shows the
    /// MilitaryOrdersNotEnough notice and keeps the old levels, and any other value stores [2] as
    /// battle level and [3] as zhanli level. Drop stores a nonzero [2]. Buy treats a 0 in [2] as
    /// success.
    /// </summary>
    public override void OnAcivityEvent(GameEvent kGameEvent)
    {
        if (kGameEvent == null)
        {
            return;
        }

        if (kGameEvent.intparam.Count < 2)
        {
            Debug.LogError("Activity RichCard GameEvent param not enough. server error");
            return;
        }
        switch ((EActivityYellowBattleMsgType)kGameEvent.intparam[1])
        {
            case EActivityYellowBattleMsgType.YBMT_Level:
                if(kGameEvent.intparam.Count > 3)
                {
                    if(kGameEvent.intparam[2] == -1)
                    {
                        SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.MilitaryOrdersNotEnough);
                        return;
                    }
                    m_nBattleLevel = kGameEvent.intparam[2];
                    m_nZhanliLevel = kGameEvent.intparam[3];
                }
                break;
            case EActivityYellowBattleMsgType.YBMT_Drop:
                if (kGameEvent.intparam.Count > 2)
                {
                    if(kGameEvent.intparam[2] != 0)
                    {
                        m_nGainFatigue = kGameEvent.intparam[2];
                    }
                }
                break;
            case EActivityYellowBattleMsgType.YBMT_Buy:
                if(kGameEvent.intparam.Count > 2)
                {
                    if(kGameEvent.intparam[2] != 0)
                    {
                        SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.BuyFail);
                    }
                    else
                    {
                        SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.BuySuccess);
                    }
                }
                break;
            default:
                break;
        }
    }    
    public override bool JoinIn()
    {
        Singleton<UIManager>.Instance().ShowYellowBattleUI();
        return true;
    }

    /// <summary>
    /// The UI reopen check runs even when polling is off.
    /// </summary>
    public override void Update()
    {
        if(m_bShowUIYellowBattle && Singleton<UIManager>.Instance().IsUIOpen(FULLSCREENUI.UI_MAIN))
        {
            Singleton<UIManager>.Instance().ShowYellowBattleUI();
        }
        
        // Polling needs both the UI open and a positive zhanli. m_fLastTime is set only after the
        // pollers run, so each poller measures the time since the last polling Update.
        if (!m_bUIOpen || m_nActivityZhanli <= 0)
        {
            return;
        }

        UpdatePlayerData();
        UpdateActivityData();
        UpdateNoticeData();
        UpdateGuildInfo();

        m_fLastTime = Time.time;        
    }
    private void SendUpdateActivityDataReq(int nVersion)
    {
        SendActivityReq(EActivityYellowBattleMsgType.YBMT_Baseinfo, nVersion);
    }

    private void SendUpdateNoticeDataReq(int nVersion)
    {
        SendActivityReq(EActivityYellowBattleMsgType.YBMT_Notice, nVersion);
    }

    public void SendUpdatePlayerDataReq()
    {
        SendActivityReq(EActivityYellowBattleMsgType.YBMT_Playerinfo);
    }

    private void SendRestOverReq()
    {
        SendActivityReq(EActivityYellowBattleMsgType.YBMT_Fatigue);
    }
    /// <summary>
    /// Guild ranking request, sent as its own protocol type with no integer parameters.
    /// </summary>
    private void SendGuildReq()
    {
        GameEvent kEvent = new GameEvent();
        kEvent.eventtype = (int)GameMessageType.EV_YBATTLERANKING;
        Game.Instance().GetNetMsgSender().Send(kEvent, ProtocolType.CS_REQ_GUILD_HUANGJIN_RANKING);
    }

    /// <summary>
    /// Builds [activity id, message type, third value] and sends it as CS_ACTIVITY_EVENT. For
    /// example, SendJoinReq(2) sends [id, Level, 2].
    /// </summary>
    private void SendActivityReq(EActivityYellowBattleMsgType eMsg, int nParam = 0)
    {
        GameEvent kEvent = new GameEvent();
        kEvent.intparam = new List<int>(); //0:活动id, 1:消息类型, 2: 活动level
        kEvent.intparam.Add(m_iAcivityID);
        kEvent.intparam.Add((int)eMsg);
        // A parameter of 0 counts as absent, so a version or level of 0 is sent as the current
        // battle level instead. The initial version of -1 is sent as -1.
        if (nParam != 0)
        {
            kEvent.intparam.Add(nParam);
        }
        else
        {
            kEvent.intparam.Add(m_nBattleLevel);
        }

        Game.Instance().GetNetMsgSender().Send(kEvent, ProtocolType.CS_ACTIVITY_EVENT);
    }
    /// <summary>
    /// Example: with Updates every 0.5 s, the tenth one brings the total to 5.0, sends the request
    /// and resets to 0, dropping any overshoot. The other three pollers work the same way.
    /// </summary>
    void UpdatePlayerData()
    {
        m_fUpdatePlayerData += Time.time - m_fLastTime;
        if (m_fUpdatePlayerData < m_fUpdatePlayerDataPeriod)
        {
            return;
        }

        m_fUpdatePlayerData = 0.0f;
        SendUpdatePlayerDataReq();
    }
    void UpdateActivityData()
    {
        m_fUpdateActivityData += Time.time - m_fLastTime;
        if (m_fUpdateActivityData < m_fUpdateActivityDataPeriod)
        {
            return;
        }

        m_fUpdateActivityData = 0.0f;
        SendUpdateActivityDataReq(m_nActivityDataVersion);
    }
    void UpdateNoticeData()
    {
        m_fUpdateNoticeData += Time.time - m_fLastTime;
        if(m_fUpdateNoticeData < m_fUpdateNoticeDataPeriod)
        {
            return;
        }
        m_fUpdateNoticeData = 0.0f;

        SendUpdateNoticeDataReq(m_nNoticeDataVersion);
    }
    private void UpdateGuildInfo()
    {
        m_fUpdateGuild += Time.time - m_fLastTime;
        if (m_fUpdateGuild < m_fUpdateGuildPeriord)
        {
            return;
        }

        m_fUpdateGuild = 0.0f;
        SendGuildReq();
    }
    void RecieveGuildInfo(int iMsgType, MemoryStream kStream)
    {
        // The stream is rewound before deserializing, because the dispatcher's read position is
        // not assumed to be at the start.
        kStream.Seek(0, SeekOrigin.Begin);
        m_kGuildInfo = NetReciever.m_kSerializer.Deserialize(kStream, null, typeof(SCGuildHuangjinRankingInfo)) as SCGuildHuangjinRankingInfo;
        if (m_kGuildInfo == null)
        {
            return;
        }

        // A failed deserialize leaves both tables as they were. On success the ranking table is
        // rebuilt, and the first entry for a duplicate rank wins.
        m_nDirtyFlag ++;
        m_dRewardGuild.Clear();

        if (m_kGuildInfo.rankings != null)
        {
            foreach (var info in m_kGuildInfo.rankings)
            {
                if (m_dRewardGuild.ContainsKey((int)info.ranking))
                {
                    continue;
                }

                RewardPlayerInfo RewardInfo = new RewardPlayerInfo();

                RewardInfo.m_sName = info.name;
                RewardInfo.m_nKilledWarriors = (int)info.huangjin_total_killed;

                m_dRewardGuild.Add((int)info.ranking, RewardInfo);
            }
        }
        // self_guild_info is absent when the player belongs to no guild.
        if (m_kGuildInfo.self_guild_info != null)
        {
            // When self_guild_info is absent, the previous own-guild values remain.
            m_kMyGuildInfo.rank = (int)m_kGuildInfo.self_guild_info.ranking;
            m_kMyGuildInfo.m_sName = m_kGuildInfo.self_guild_info.name;
            m_kMyGuildInfo.m_nKilledWarriors = (int)m_kGuildInfo.self_guild_info.huangjin_total_killed;
            m_kMyGuildInfo.m_nJoinCount = (int)m_kGuildInfo.self_guild_info.huangjin_member_count;
        }
    }
    void RecieveActivityData(int iMsgType, MemoryStream kStream)
    {
        kStream.Seek(0, SeekOrigin.Begin);
        m_kSCYellowBattleActivityInfo = NetReciever.m_kSerializer.Deserialize(kStream, null, typeof(SCYellowBattleActivityInfo)) as SCYellowBattleActivityInfo;
        // An empty record list is ignored entirely, including its zhanli and version.
        if (m_kSCYellowBattleActivityInfo == null || m_kSCYellowBattleActivityInfo.playerRecord == null ||
            m_kSCYellowBattleActivityInfo.playerRecord.Count == 0)
        {
            return;
        }
        m_nDirtyFlag++;
        m_dRewardPlayers.Clear();
        m_nActivityZhanli = m_kSCYellowBattleActivityInfo.nZhanli;
        m_nActivityDataVersion = m_kSCYellowBattleActivityInfo.nVersion;

        foreach (var info in m_kSCYellowBattleActivityInfo.playerRecord)
        {
            if (m_dRewardPlayers.ContainsKey(info.nRank))
            {
                continue;
            }
            RewardPlayerInfo RewardInfo = new RewardPlayerInfo();
            RewardInfo.m_sName = info.sName;
            RewardInfo.m_nKilledWarriors = info.nKilledWarriors;
            m_dRewardPlayers.Add(info.nRank, RewardInfo);
        }

        // An NPC opens once its threshold exceeds the activity zhanli. Example: thresholds 100,
        // 200, 300 and 400 with zhanli 250 open indices 2 and 3.
        for (int i = 0; i < Special_Enemy_Count; i++)
        {
            if (m_arrCSVNPCZhanli[i] > m_nActivityZhanli && !m_bNpcOpen[i])
            {
                // NPCs already open on the first message are not prompted; only later openings
                // are.
                if (m_bInit)
                {
                    m_bPromptNpcOpen[i] = true;
                }

                m_bNpcOpen[i] = true;
            }   
        }

        if (!m_bInit)
        {
            m_bInit = true;
        }
        // Polling stops at zhanli 0 or below, so the guild ranking is requested here instead.
        if(m_nActivityZhanli <= 0)
        {
            SendGuildReq();
        }
    }
    void RecievePlayerData(int iMsgType, MemoryStream kStream)
    {
        kStream.Seek(0, SeekOrigin.Begin);
        m_kSCYellowBattlePlayerInfo = NetReciever.m_kSerializer.Deserialize(kStream, null, typeof(SCYellowBattlePlayerInfo)) as SCYellowBattlePlayerInfo;
        if (m_kSCYellowBattlePlayerInfo == null)
        {
            return;
        }

        m_nDirtyFlag++;
        // Fatigue below 1 sets the out-of-count flag, and any later value of 1 or more clears it.
        if(m_kSCYellowBattlePlayerInfo.nFatigue < 1)
        {
            m_bOutOfCount = true;
        }
        else if(m_bOutOfCount)
        {
            m_bOutOfCount = false;
        }

        m_PlayerInfo.m_nFatigue = m_kSCYellowBattlePlayerInfo.nFatigue;
        m_PlayerInfo.m_nKillWarriors = m_kSCYellowBattlePlayerInfo.nKilledWarriors;
        m_PlayerInfo.m_fLeftRestTime = m_kSCYellowBattlePlayerInfo.nLeftTime;
    }   
    void RecieveNotices(int iMsgType, MemoryStream kStream)
    {
        kStream.Seek(0, SeekOrigin.Begin);
        m_kSCYellowBattleNotices = NetReciever.m_kSerializer.Deserialize(kStream, null, typeof(SCYellowBattleNotices)) as SCYellowBattleNotices;
        // An empty notice list keeps the old queue and version.
        if(m_kSCYellowBattleNotices == null || m_kSCYellowBattleNotices.kNotice == null ||
            m_kSCYellowBattleNotices.kNotice.Count == 0)
        {
            return;
        }

        m_nDirtyFlag++;
        m_lNotice.Clear();
        m_nNoticeDataVersion = (int)m_kSCYellowBattleNotices.nVersion;
        for (int i = 0; i < m_kSCYellowBattleNotices.kNotice.Count;i++)
        {
            int nZhanli = m_kSCYellowBattleNotices.kNotice[i].nZhanli;
            string strName = m_kSCYellowBattleNotices.kNotice[i].sName;

            // The player name fills {0} in the matching template; notices whose nZhanli has no
            // template are dropped.
            if (m_dCSVNotice.ContainsKey(nZhanli))
            {
                string srNotice = string.Format(m_dCSVNotice[nZhanli], strName);
                m_lNotice.Add(srNotice);
            }
        }
    }
    /// <summary>
    /// Reads YellowBattle/TotalCount from the ini config. Returns 0 when the key is missing or does
    /// not parse, and logs a parse failure.
    /// </summary>
    public int GetYellowBattleTotalCount()
    {
        string tmp = String.Empty;
        int TotalCount = 0;
        bool result = Singleton<UT_IniConfigSystem>.Instance().Get("YellowBattle", "TotalCount", out tmp);
        if (result)
        {
            try
            {
                int itmp = int.Parse(tmp);
                TotalCount = itmp;
            }
            catch (Exception e3)
            {
                Debug.LogError(e3.Message);
            }
        }
        return TotalCount;
    }
    public void SetUIOpen(bool bOpen)
    {
        if (bOpen != m_bUIOpen)
        {
            m_bUIOpen = bOpen;
        }
    }
 
    //外部接口    
    public void SendJoinReq(int nArea)
    {
        // Out of fatigue shows a notice. A zhanli of 0 or below returns silently. Only areas 1 to
        // 3 are sent, as the Level request's parameter.
        if (m_bOutOfCount)
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.FatigueOut);
            return;
        }
        if (m_nActivityZhanli <= 0)
        {
            return;
        }
        if (nArea > 0 && nArea < 4)
        {
            SendActivityReq(EActivityYellowBattleMsgType.YBMT_Level, nArea);
        }
    }
    public void SendFightReq()
    {
        if (m_nActivityZhanli <= 0)
        {
            return;
        }
        // With a battle level of 0, SendActivityReq still sends 0 as the level.
        SendActivityReq(EActivityYellowBattleMsgType.YBMT_Fight, m_nBattleLevel);
    }
    public void SendBuyReq()
    {
        if (m_nActivityZhanli <= 0)
        {
            return;
        }
        SendActivityReq(EActivityYellowBattleMsgType.YBMT_Buy);
    }
    public void SendDropReq()
    {
        if (m_nActivityZhanli <= 0)
        {
            return;
        }
        SendActivityReq(EActivityYellowBattleMsgType.YBMT_Drop);
    }

    public bool IsNpcOpen(EActivityYellowBattleNPC eNPC)
    {
        // Values outside the open range between None and NormalStart return false rather than
        // index the arrays.
        if (eNPC <= EActivityYellowBattleNPC.YBNPC_None || eNPC >= EActivityYellowBattleNPC.YBNPC_NormalStart)
        {
            return false;
        }

        // The NPC enum starts at 1 after None, so subtract 1 to get the array index.
        return m_bNpcOpen[(int)eNPC - 1];
    }

    public bool IsNpcPrompt(EActivityYellowBattleNPC eNPC)
    {
        if (eNPC <= EActivityYellowBattleNPC.YBNPC_None || eNPC >= EActivityYellowBattleNPC.YBNPC_NormalStart)
        {
            return false;
        }

        return m_bPromptNpcOpen[(int)eNPC - 1];
    }

    /// <summary>
    /// Clears only the prompt flags; the open flags are kept.
    /// </summary>
    public void SetNpcPromptOver()
    {
        for (int i = 0; i < Special_Enemy_Count; i++)
        {
            m_bPromptNpcOpen[i] = false;
        }
    }
    /// <summary>
    /// Afterwards, requests sent without a parameter carry level 0.
    /// </summary>
    public void ClearBattleInfo()
    {
        m_nBattleLevel = 0;
        m_nZhanliLevel = 0;
    }
    public int GetGainFatigue()
    {
        return m_nGainFatigue;
    }
    public void ResettGainFatigue()
    {
        m_nGainFatigue = 0;
    }
    public void SetInYellowBattle(bool bIn)
    {
        m_bShowUIYellowBattle = bIn;
    }
    public bool GetFirstEnter()
    {
        return m_bFirstEnter;
    }
    public void SetFirstEnter(bool bFirst)
    {
        m_bFirstEnter = bFirst;
    }
    void InitLocalData(CSVActivity.Item item)
    {
        // A null or non-Yellow Battle row is logged, and the three counts stay at -1.
        if(item == null || item.nType != (int)EActivityType.EAT_YellowBattle)
        {
            Debug.LogError("wrong activity type!!!");
            return;
        }
        m_nStartCount = item.nParam1;
        m_nBuyCount = item.nParam2;
        m_nBuyCost = item.nParam3;   
    }
}
