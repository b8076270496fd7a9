/*
 * Holds the client's copies of server-pushed player data and answers game queries about them. Init
 * binds each DataTypeIndex slot to one message type, a protobuf type and an optional callback, and
 * registers one shared receiver with MessageDispatcher. When a message arrives it is deserialized
 * into its slot, the slot's dirty counter is bumped, and the callback runs. Getters read these
 * snapshots through GetDataObject and return 0, empty or false until the matching message has
 * arrived. Shop slots, repeat-battle counts and battle speed live in separate fields fed by
 * callbacks, and the login reply drives the enter-game, client-info and push-registration
 * requests.
 */
using UnityEngine;
using System.Collections.Generic;
using sanguoprotocol;
using System;
using ProtoBuf.Meta;
using ProtoBuf;
using System.Diagnostics;
using System.IO;
using LitJson;

public class PlayerData
{
	public enum EventType
	{
		ET_Evaluate = 30,
	}

	/// <summary>
	/// Number of shop display slots; a card's goodsid must fall in 0..4 to be accepted by
	/// AddOneShopCard.
	/// </summary>
	private const int nMaxShowCardNum = 5;

	/// <summary>
	/// Lazily created by Instance(); Init must still be called once on it before any message
	/// arrives.
	/// </summary>
	private static PlayerData ms_kInstance;
    /// <summary>
    /// One DataInfo per DataTypeIndex, filled by Init; every slot is non-null only after Init has
    /// run.
    /// </summary>
    private DataInfo[] m_kDataInfo = new DataInfo[(int)DataTypeIndex.DTI_MAX];
    /// <summary>
    /// Maps a protocol message type to the same DataInfo object held in m_kDataInfo, so
    /// OnRecieve_SCDataMsg can find a slot from the incoming type.
    /// </summary>
    private Dictionary<int, DataInfo> m_kDataInfoMap = new Dictionary<int, DataInfo>();
	public int m_iRepeatBattleCount;		//三连战剩余次数
	public int m_iRepeatBattleBuyNum;		//玩家扫荡购买次数
	private GameEvent m_kGameEvent;
	private CSGetPlayerBasicInfo m_kCSGetPlayerBasicInfo;

    /// <summary>
    /// The three shop dictionaries are keyed by display slot (the card's goodsid) and are written
    /// only by AddOneShopCard.
    /// </summary>
    private Dictionary<int, int> m_kShopCardRecharge = new Dictionary<int, int>();
    private Dictionary<int, int> m_kShopCardHasGot = new Dictionary<int, int>();
    private Dictionary<int, Card> m_kShopCardShow = new Dictionary<int, Card>();
    /// <summary>
    /// Card from the most recent lottery take response, returned by GetFreeRewardCard; stays null
    /// until such a response arrives.
    /// </summary>
    private Card m_kShopRewardCard = null;

    /// <summary>
    /// Speed factors indexed by the server's battleSpeed value, so that value must be 0, 1 or 2;
    /// for example, battleSpeed 2 gives factor 3, while 0 and 1 both give 1.
    /// </summary>
    public float[] m_fBattleSpeedArray = new float[] { 1,1,3};
    public float m_fBattleSpeed=1;

	/// <summary>
	/// Ensures CS_CLIENT_INFO is sent at most once for the lifetime of this object, even when user
	/// data is pushed again.
	/// </summary>
	private bool _updateClientInfoDone = false;

	//----------------------------------------------------------
	public PlayerData()
	{
	}

	/// <summary>
	/// Creates the instance on first call only; it does not call Init, so the caller must do that.
	/// </summary>
	public static PlayerData Instance()
	{
		if (null == ms_kInstance)
		{
            ms_kInstance = new PlayerData();
		}

		return ms_kInstance;
    }

    /// <summary>
    /// Must run exactly once: SetDataBaseInfo adds each message type to m_kDataInfoMap with
    /// Dictionary.Add, which throws on a duplicate key, so a second Init or a message type reused
    /// by two slots fails. Callbacks given as method groups are bound to the singleton instances
    /// that exist at this moment.
    /// </summary>
    public void Init()
    {
        // Every slot gets an empty DataInfo, including slots never configured below, so
        // index-based lookups never see null.
        for (int i = 0; i < (int)DataTypeIndex.DTI_MAX; ++i)
        {
            m_kDataInfo[i] = new DataInfo();
        }

        SetDataBaseInfo(DataTypeIndex.DTI_User, (int)ProtocolType.SC_USER, typeof(SCDataUser), OnUserDataUpdate);
        SetDataBaseInfo(DataTypeIndex.DTI_Card, (int)ProtocolType.SC_MYCARDS, typeof(SCDataCards), OnCardDataUpdate);
        SetDataBaseInfo(DataTypeIndex.DTI_Task, (int)ProtocolType.SC_DATA_MYTASKS, typeof(SCDataMyTasks), Singleton<SYSTaskSystem>.Instance().OnTaskDataUpdate);
        SetDataBaseInfo(DataTypeIndex.DTI_Troops, (int)ProtocolType.SC_TROOPS, typeof(SCDataTroops), OnSCTroops);
        SetDataBaseInfo(DataTypeIndex.DTI_Tech, (int)ProtocolType.SC_SOLDIRES, typeof(SCDataSoldiresTech), null);
        SetDataBaseInfo(DataTypeIndex.DTI_Base_Assets, (int)ProtocolType.SC_DATA_MYASSETS, typeof(SCDataMyAssets), SYSInfoSystem.Instance().OnMyAssetDataUpdate);
        SetDataBaseInfo(DataTypeIndex.DTI_Res, (int)ProtocolType.SC_RES_PRODUCE_SYNC_STAT, typeof(SCResourceProduceAsset), null);
        SetDataBaseInfo(DataTypeIndex.DTI_PVP, (int)ProtocolType.SC_PVP_INFO, typeof(SCPvPInfo), null);
        SetDataBaseInfo(DataTypeIndex.DTI_Limit, (int)ProtocolType.SC_LIMIT_ASSET, typeof(LimitAsset), null);
        SetDataBaseInfo(DataTypeIndex.DTI_Reserved, (int)ProtocolType.SC_RESERVED_ASSET, typeof(ReservedDataAsset), SYSInfoSystem.Instance().SetEvaluateFlag);
        SetDataBaseInfo(DataTypeIndex.DTI_Challenge, (int)ProtocolType.SC_CHALLENGE_ASSET, typeof(ChallengeDataAsset), null);
        SetDataBaseInfo(DataTypeIndex.DTI_Guide, (int)ProtocolType.SC_DATA_GUIDE, typeof(SCDataGuide), null);
        SetDataBaseInfo(DataTypeIndex.DTI_Level, (int)ProtocolType.SC_DATALEVELS, typeof(SCDataLevels), null);
        SetDataBaseInfo(DataTypeIndex.DTI_Adventure, (int)ProtocolType.SC_ADVENTURE_ARCHIVE, typeof(SCAdventureArchive), null);
        SetDataBaseInfo(DataTypeIndex.DTI_Enemy, (int)ProtocolType.SC_ENEMY_ASSET, typeof(EnemyAsset), null);
        SetDataBaseInfo(DataTypeIndex.DTI_Shop, (int)ProtocolType.SC_RECHARGE_REWARD, typeof(SCRechargeReward), OnShopDataUpdate);
        SetDataBaseInfo(DataTypeIndex.DTI_ChatMsg, (int)ProtocolType.CHAT_MSG, typeof(ChatMsg), Singleton<SYSChat>.Instance().OnChatMsgUpdate);
        SetDataBaseInfo(DataTypeIndex.DTI_ShopGameGoods, (int)ProtocolType.GameEvent_BuyGameGoods, typeof(GameEvent), Singleton<SYSShopSystem>.Instance().OnBuyGameGoodsUpdate);
        SetDataBaseInfo(DataTypeIndex.DTI_TuituReward, (int)ProtocolType.SC_TUITU_REWARD_ASSET, typeof(SCTuituRewardAsset), null);
        SetDataBaseInfo(DataTypeIndex.DTI_ActivityAsset, (int)ProtocolType.SC_PLAYER_ACTIVITY_ASSET, typeof(ActivityAsset), Singleton<SYSActivitySystem>.Instance().OnActivityAessetUpdate);
        SetDataBaseInfo(DataTypeIndex.DTI_AccumulationActivityAsset, (int)ProtocolType.SC_PLAYER_ACCUMULATION_ACTIVITY_ASSET, typeof(AccumulationActivityAsset), null);
        SetDataBaseInfo(DataTypeIndex.DTI_ActivityInfoData, (int)ProtocolType.SC_ACTIVITY_INFO, typeof(ActivityInfo), Singleton<SYSActivitySystem>.Instance().OnActivityInfoUpdate);
        SetDataBaseInfo(DataTypeIndex.DTI_MailAsset, (int)ProtocolType.SC_MAIL_BASE_INFO, typeof(MailBaseAesst), Singleton<SYSMailSystem>.Instance().OnMailAessetUpdate);
        SetDataBaseInfo(DataTypeIndex.DTI_MailDetailInfo, (int)ProtocolType.SC_MAIL_DETAIL_INFO, typeof(MailBaseData), Singleton<SYSMailSystem>.Instance().OnMailDetailInfoUpdate);
        SetDataBaseInfo(DataTypeIndex.DTI_FriendAsset, (int)ProtocolType.SC_FRIEND_ASSET, typeof(FriendAesst), Singleton<SYSFriendSystem>.Instance().OnFriendAessetUpdate);
        SetDataBaseInfo(DataTypeIndex.DTI_FriendReqList, (int)ProtocolType.SC_FRIEND_REQ_LIST, typeof(FriendReqList), Singleton<SYSFriendSystem>.Instance().OnFriendReqListUpdate);
        SetDataBaseInfo(DataTypeIndex.DTI_StrangerSkill, (int)ProtocolType.SC_STRANGER_SKILL, typeof(FriendReqList), Singleton<SYSFriendSystem>.Instance().OnStrangerSkillListUpdate);
        SetDataBaseInfo(DataTypeIndex.DTI_ArenaAesst, (int)ProtocolType.SC_ARENA_ASSET, typeof(ArenaAesst), Singleton<SYSArenaSystem>.Instance().OnArenaAesstUpdate);
        SetDataBaseInfo(DataTypeIndex.DTI_ArenaBattleInfo, (int)ProtocolType.SC_ARENA_BATTLE_INFO, typeof(ArenaBattleInfo), Singleton<SYSArenaSystem>.Instance().OnArenaBattleInfoUpdate);
        SetDataBaseInfo(DataTypeIndex.DTI_ArenaTotalRank, (int)ProtocolType.SC_ARENA_TOTAL_RANK, typeof(ArenaTotalRank), Singleton<SYSArenaSystem>.Instance().OnArenaTotalRankUpdate);
        SetDataBaseInfo(DataTypeIndex.DTI_ArenaLastTotalRank, (int)ProtocolType.SC_ARENA_LAST_TOTAL_RANK, typeof(ArenaTotalRank), null);
        SetDataBaseInfo(DataTypeIndex.DTI_ArenaBattleRecord, (int)ProtocolType.SC_ARENA_BATTLE_RECORD, typeof(ArenaBattleRecordInfo), Singleton<SYSArenaSystem>.Instance().OnArenaBattleRecord);
        SetDataBaseInfo(DataTypeIndex.DTI_InviteInfo, (int)ProtocolType.SC_INVITE_ASSET_INFO, typeof(InviteAesst), null);
		SetDataBaseInfo (DataTypeIndex.DTI_PositionAsset, (int)ProtocolType.SC_POSITION_ASSET_INFO, typeof(SCPositionAsset),null);
        SetDataBaseInfo (DataTypeIndex.DTI_RechargeBackAsset, (int)ProtocolType.SC_RECHARGE_BACK_ASSET, typeof(SCRechargeBackAsset), null);
        SetDataBaseInfo(DataTypeIndex.DTI_RemotePlayerDetailedInfo, (int)ProtocolType.SC_REMOTEPLAYER_DETAILEDINFO, typeof(SCRemotePlayerDetailedInfo), Singleton<SYSRemotePlayerSystem>.Instance().OnReceiveRemotePlayerDetailedInfo);
        SetDataBaseInfo(DataTypeIndex.DTI_LunaCardAsset, (int)ProtocolType.SC_LUNACARD_ASSET, typeof(SCLunaCardAsset), null);
        SetDataBaseInfo(DataTypeIndex.DTI_BattleResultAsset, (int)ProtocolType.SC_RLT_REPEAT_BATTLE, typeof(RepeatBattleResultList), null);
        SetDataBaseInfo(DataTypeIndex.DTI_DispatchCompleteEvent, (int)ProtocolType.SC_NOTIFY_EVENT_SHOW, typeof(SCNotifyEventShow), null);
        // Repeat-battle counts are delivered as a game event rather than a data message;
        // OnRepeatBattleCount reads them from the stored GameEvent.
        MessageDispatcher.Instance().RegeditEventFunc((int)EventGame.REPEAT_COUNT, OnRepeatBattleCount);
        SetDataBaseInfo(DataTypeIndex.DTI_CompetitorRankInfo, (int)ProtocolType.SC_COMPETITOR_TOTAL_RANK, typeof(ArenaTotalRank), Singleton<SYSCompetitor>.Instance().OnRankInfo);
        SetDataBaseInfo(DataTypeIndex.DTI_CompetitorBattleInfo, (int)ProtocolType.SC_COMPETITOR_BATTLE_INFO, typeof(CompetitorInfo), Singleton<SYSCompetitor>.Instance().OnBattleInfo);
        SetDataBaseInfo(DataTypeIndex.DTI_CompetitorTarget, (int)ProtocolType.SC_GetFriendArenaTargets, typeof(ArenaBattleInfo), null);
        SetDataBaseInfo(DataTypeIndex.DTI_PlanBudui, (int)ProtocolType.SC_PLAN_TROOPS, typeof(SCDataTroops), Singleton<SYSBuduiSystem>.Instance().OnSCPlanTroop);
        SetDataBaseInfo(DataTypeIndex.DTI_GuildWarInfo, (int)ProtocolType.SC_GUILD_WAR_INFO, typeof(SCGuildWarInfo), Singleton<SYSGuildBattleSystem>.Instance().OnGuildWarInfo);
        SetDataBaseInfo(DataTypeIndex.DTI_GuildWarBuildingView, (int)ProtocolType.SC_VIEW_BUILDING, typeof(SCViewBuilding), Singleton<SYSGuildBattleSystem>.Instance().OnViewBuildingInfo);
        SetDataBaseInfo(DataTypeIndex.DTI_GuildWarBuildingState, (int)ProtocolType.SC_NOTIFY_BUILDING_STATE, typeof(SCNotifyBuildingState), Singleton<SYSGuildBattleSystem>.Instance().OnNotifyBuildingState);
        SetDataBaseInfo(DataTypeIndex.DTI_GuildWarPlayerState, (int)ProtocolType.SC_NOTIFY_GUILD_WAR_PLAYER_STATE, typeof(SCNotifyGuildWarPlayerState), Singleton<SYSGuildBattleSystem>.Instance().OnNotifyPlayerState);
        SetDataBaseInfo(DataTypeIndex.DTI_GuildWarStage, (int)ProtocolType.SC_NOTIFY_GUILD_WAR_STAGE, typeof(SCNotifyGuildWarStage), Singleton<SYSGuildBattleSystem>.Instance().OnNotifyWarStage);
        SetDataBaseInfo(DataTypeIndex.DTI_GuildWarCmd, (int)ProtocolType.SC_GUILD_WAR_MASTER_CMD, typeof(SCGuildWarMasterCmd), Singleton<SYSGuildBattleSystem>.Instance().OnNotifyCmd);
        SetDataBaseInfo(DataTypeIndex.DTI_GlobalPlayerInfo, (int)ProtocolType.CS_GET_PLAYER_BASIC_INFO, typeof(SCGetPlayerBasicInfo), Singleton<SysGlobalPlayerInfoSystem>.Instance().OnReceivedGlobalPlayerInfo);
        SetDataBaseInfo(DataTypeIndex.DTI_BattleSetting, (int)ProtocolType.SC_ACKBATTLE_SETTING, typeof(SCAckBattleSetting), OnSCBattleSetting);
        
        // Login replies and game events have their own decoders instead of going through the
        // shared data-slot receiver.
        MessageDispatcher.GameMsgFunc func1 = OnRecieve_NEW_SCLogin;
        MessageDispatcher.Instance().RegeditMsgFunc((int)ProtocolType.N_LC_RTL_LOGIN, func1);

        MessageDispatcher.GameMsgFunc func2 = OnRecieve_GameEvent;
        MessageDispatcher.Instance().RegeditMsgFunc((int)ProtocolType.SC_GAME_EVENT, func2);
    }

    /// <summary>
    /// Records the message type, target type and callback for one slot and routes that message type
    /// to the shared receiver. Out-of-range indices are ignored before any registration takes
    /// place.
    /// </summary>
    private void SetDataBaseInfo(DataTypeIndex eIndex, int iMsgType, Type rDataType, MessageDispatcher.MsgHandlerCBFunc rFunc)
    {
        if (eIndex < 0 || eIndex >= DataTypeIndex.DTI_MAX)
        {
            return;
        }

        m_kDataInfo[(int)eIndex].SetBaseInfo(iMsgType, rDataType, rFunc);

        // list common data receive func.
        MessageDispatcher.GameMsgFunc func = OnRecieve_SCDataMsg;
        MessageDispatcher.Instance().RegeditMsgFunc(iMsgType, func);
        m_kDataInfoMap.Add(iMsgType, m_kDataInfo[(int)eIndex]);
    }

    /// <summary>
    /// Returns null for an index outside 0..DTI_MAX-1; every public accessor below relies on this
    /// check and turns null into a neutral default.
    /// </summary>
    private DataInfo GetDateInfo(DataTypeIndex eType)
    {
        if (eType < 0 || eType >= DataTypeIndex.DTI_MAX)
        {
            return null;
        }
        return m_kDataInfo[(int)eType];
    }

    /// <summary>
    /// The dirty flag is a change counter: it increases on every received message and on local
    /// edits, so a consumer can keep the last value it saw and refresh when the value differs.
    /// </summary>
    public int GetDataDirtyFlag(DataTypeIndex eType)
    {
        DataInfo rInfo = GetDateInfo(eType);
        if (rInfo == null)
        {
            return 0;
        }
        return rInfo.m_iDirtyFlag;
    }

    public void SetDataDirtyFlag(DataTypeIndex eType, int iValue)
    {
        DataInfo rInfo = GetDateInfo(eType);
        if (rInfo == null)
        {
            return;
        }
        rInfo.m_iDirtyFlag = iValue;
    }

    public void IncreaseDirtyFlag(DataTypeIndex eType)
    {
        DataInfo rInfo = GetDateInfo(eType);
        if (rInfo == null)
        {
            return;
        }
        rInfo.m_iDirtyFlag++;
    }

    public object GetDataObject(DataTypeIndex eType)
    {
        DataInfo rInfo = GetDateInfo(eType);
        if (rInfo == null)
        {
            return null;
        }

        return rInfo.m_iDataObject;
    }

    /// <summary>
    /// Casts the raw slot object; a slot still holding null yields null for reference types, but a
    /// slot holding a different type throws InvalidCastException.
    /// </summary>
    public T GetDataObject<T>(DataTypeIndex eType)
    {
        DataInfo rInfo = GetDateInfo(eType);
        if (rInfo == null)
        {
            return default(T);
        }

        return (T)rInfo.m_iDataObject;
    }
    /// <summary>
    /// Scans the slots in index order and returns the first object of type T. Types shared by
    /// several slots (SCDataTroops for DTI_Troops and DTI_PlanBudui, ArenaTotalRank for three rank
    /// slots) resolve to the lowest-indexed slot that holds data. Requires Init, since every array
    /// entry is dereferenced.
    /// </summary>
    public T GetDataObject<T>() where T : class
    {
        foreach (DataInfo dataInfo in m_kDataInfo)
        {
            if (dataInfo.m_iDataObject as T != null)
                return dataInfo.m_iDataObject as T;
        }
        return default(T);
    }

    /// <summary>
    /// Replaces the slot object without touching its dirty flag; callers such as OnSCTroops bump
    /// the flag separately.
    /// </summary>
    public bool SetDataObject(DataTypeIndex eType, object rObject)
    {
        DataInfo rInfo = GetDateInfo(eType);
        if (rInfo == null)
        {
            return false;
        }

        rInfo.m_iDataObject = rObject;
        return true;
    }

    /// <summary>
    /// Shared receiver for every type registered by SetDataBaseInfo. Deserialization replaces the
    /// whole snapshot rather than merging it, and the object is stored and the flag bumped before
    /// the callback runs, so the callback's GetDataObject calls see the new data.
    /// </summary>
    private void OnRecieve_SCDataMsg(int iMsgType, MemoryStream kStream)
    {
        DataInfo rInfo;
        if (!m_kDataInfoMap.TryGetValue(iMsgType, out rInfo))
        {
            return;
        }

        rInfo.m_iDataObject = NetReciever.m_kSerializer.Deserialize(kStream, null, rInfo.m_iDataType);
        rInfo.m_iDirtyFlag++;

        if (rInfo.m_kMsgHandlerCBFunc != null)
        {
            rInfo.m_kMsgHandlerCBFunc();
        }
    }

    public GameEvent GetGameEvent()
    {
        return m_kGameEvent;
    }

	public CSGetPlayerBasicInfo GetGlobalPlayerInfo()
	{
		return m_kCSGetPlayerBasicInfo;
	}

    /// <summary>
    /// A guide step counts as finished when its bit in nGuideData is set; before guide data arrives
    /// every step reads as unfinished.
    /// </summary>
    public bool IsGuideFinish(int eGuideType)
    {
		SCDataGuide kData = GetDataObject<SCDataGuide>(DataTypeIndex.DTI_Guide);
		if (null == kData)
		{
			return false;
		}

		return BitOperator.GetBitFlag(kData.nGuideData, eGuideType);
    }

	/// <summary>
	/// Returns true only once all ten snapshots checked here have arrived (user, tech, troops,
	/// cards, levels, assets, tasks, adventure, resource production and tuitu reward); any missing
	/// one makes it false.
	/// </summary>
	public bool PlayerdataInitFinish()
	{
		SCDataUser scData = GetDataObject<SCDataUser>(DataTypeIndex.DTI_User);
		if (null == scData)
		{
			return false;
		}

        SCDataSoldiresTech scSolderTech = GetDataObject<SCDataSoldiresTech>(DataTypeIndex.DTI_Tech);
        if (null == scSolderTech)
        {
            return false;
        }

		SCDataTroops scDataTroops = GetDataObject<SCDataTroops>(DataTypeIndex.DTI_Troops);
		if (null == scDataTroops)
		{
			return false;
		}

        SCDataCards scCards = GetDataObject<SCDataCards>(DataTypeIndex.DTI_Card);
        if (null == scCards)
        {
            return false;
        }

        SCDataLevels scLevelDatas = GetDataObject<SCDataLevels>(DataTypeIndex.DTI_Level);
        if (null == scLevelDatas)
        {
            return false;
        }


        SCDataMyAssets scDataAssets = GetDataObject<SCDataMyAssets>(DataTypeIndex.DTI_Base_Assets);
        if (null == scDataAssets)
        {
            return false;
        }

		SCDataMyTasks scTasks = GetDataObject<SCDataMyTasks>(DataTypeIndex.DTI_Task);
		if (null == scTasks)
		{
			return false;
		}

        SCAdventureArchive scDataArchives = GetDataObject<SCAdventureArchive>(DataTypeIndex.DTI_Adventure);
        if (null == scDataArchives)
        {
            return false;
        }

        SCResourceProduceAsset scDataProduceRes = GetDataObject<SCResourceProduceAsset>(DataTypeIndex.DTI_Res);
        if (null == scDataProduceRes)
        {
            return false;
        }

        SCTuituRewardAsset scDataTuitu = GetDataObject<SCTuituRewardAsset>(DataTypeIndex.DTI_TuituReward);
        if (null == scDataTuitu)
        {
            return false;
        }
		return true;
	}

	/// <summary>
	/// Stores the event before dispatching it, because handlers such as OnRepeatBattleCount read it
	/// back through GetGameEvent. A stream that does not decode as a GameEvent leaves null stored
	/// and dispatches nothing.
	/// </summary>
	public void RecieveGameEvent(MemoryStream kStream, sanguoSerializer kSerializer)
	{
		m_kGameEvent = kSerializer.Deserialize(kStream, null, typeof(GameEvent)) as GameEvent;
		if (null != m_kGameEvent)
		{
			MessageDispatcher.Instance().ProcessEvent(m_kGameEvent.eventtype);
		}
	}

    /// <summary>
    /// Edits only the local troop snapshot; nothing is sent and the dirty flag is unchanged.
    /// nTroopIndex must be a valid index into troops.
    /// </summary>
    public void SaveZhanfa(int nTroopIndex, int nZhanfa)
    {
        SCDataTroops scTroop = GetDataObject<SCDataTroops>(DataTypeIndex.DTI_Troops);
        if (null == scTroop)
        {
            return;
        }

        scTroop.troops[nTroopIndex].zhanfa = nZhanfa;
        UnityEngine.Debug.Log("save zhanfa: index = " + nTroopIndex + " zhanfa = " + nZhanfa);
    }

    /// <summary>
    /// Uses the user snapshot's avatarmodel as the key into CSVCharList; before user data arrives
    /// the key is 0.
    /// </summary>
    public string GetPlayerTexture()
    {
        string name = CSVCharList.Instance().GetItem(Instance().GetCharAvatarID()).strIconDialog;
        return name;
    }

	public int GetServerID()
	{
		return SYSServerSystem.Instance().GetSelectConnectInfo().m_iGameServerID;
	}

	public string GetPlayerName()
	{
		SCDataUser scData = GetDataObject<SCDataUser>(DataTypeIndex.DTI_User);
		if (null == scData)
		{
			return string.Empty;
		}

		return scData.playername;
	}

	/// <summary>
	/// Changes only the local copy and bumps the dirty flag so views refresh; no rename request is
	/// sent from here.
	/// </summary>
	public void SetPlayerName(string strName)
	{
		SCDataUser scData = GetDataObject<SCDataUser>(DataTypeIndex.DTI_User);
		if (null == scData)
		{
			return;
		}

		scData.playername = strName;
		IncreaseDirtyFlag(DataTypeIndex.DTI_User);
	}

	public uint GetPlayerID()
	{
		SCDataUser scData = GetDataObject<SCDataUser>(DataTypeIndex.DTI_User);
		if (null == scData)
		{
			return 0;
		}

		return (uint)scData.uiPlayerID;
	}

	public int GetCharAvatarID()
	{
		SCDataUser scData = GetDataObject<SCDataUser>(DataTypeIndex.DTI_User);
		if (null == scData)
		{
			return 0;
		}

        return scData.avatarmodel;
	}

    /// <summary>
    /// Walks the levels from index 1 upward and returns the last index in the unbroken run whose
    /// opened value has bit iType set, or 0 if level 1 already fails. Example: normalopen = [x, 1,
    /// 1, 0] with iType 0 gives i=1 and i=2 passing and i=3 stopping the loop, so the result is 2.
    /// </summary>
    public int GetMaxOpenedIndex( int iType)
    {
        SCDataLevels scLevelDatas = GetDataObject<SCDataLevels>(DataTypeIndex.DTI_Level);
        if (null == scLevelDatas)
        {
            return 0;
        }

        int iOpen = -1;
        for (int i = 1; i < scLevelDatas.normalopen.Count; ++i)
        {
            int iOpenedValue = GetLevelOpenedValue(i);

            if (iOpenedValue > 0 && ((iOpenedValue & (1 << iType)) != 0))
            {
                iOpen = i;
            }
            else
            {
                break;
            }
        }

        if( iOpen == -1 )
        {
            return 0;
        }
        return iOpen;
    }

    /// <summary>
    /// Level 0 is always open. Otherwise the answer is one bit of normalopen[nLevel]: bit 0 for
    /// normal, bit 1 for hell and bit 7 for nightmare; any other difficulty returns false. nLevel
    /// must be a valid index into normalopen.
    /// </summary>
    public bool GetLevelOpened(int nLevel, int eDiff)
    {
        if (0 == nLevel)
        {
            return true;
        }

        SCDataLevels scLevelDatas = GetDataObject<SCDataLevels>(DataTypeIndex.DTI_Level);
        if (null == scLevelDatas)
        {
            return false;
        }

        if ((int)EDiff.ED_NORMAL == eDiff)
        {
            return ((scLevelDatas.normalopen[nLevel] & (1 << 0)) == 0) ? false : true;
        }
        else if ((int)EDiff.ED_HELL == eDiff)
        {
            return ((scLevelDatas.normalopen[nLevel] & (1 << 1)) == 0) ? false : true;
        }
        else if ((int)EDiff.ED_NIGHTMARE == eDiff)
        {
            return ((scLevelDatas.normalopen[nLevel] & (1 << 7)) == 0) ? false : true;
        }


        return false;
    }

    /// <summary>
    /// Normal difficulty reads normalstars and hell difficulty reads hellstars. Any other
    /// difficulty, a negative index or an index past the list end returns 0 stars.
    /// </summary>
    public int GetLevelStar(int nLevelIndex, int iType)
    {
        SCDataLevels scLevelDatas = GetDataObject<SCDataLevels>(DataTypeIndex.DTI_Level);
        if (null == scLevelDatas)
        {
            return 0;
        }
        if (nLevelIndex < 0)
        {
            return 0;
        }
        if ((int)EDiff.ED_NORMAL == iType)
        {
            if (scLevelDatas.normalstars.Count > nLevelIndex)
            {
                return scLevelDatas.normalstars[nLevelIndex];
            }
        }

        if ((int)EDiff.ED_HELL == iType)
        {
            if (scLevelDatas.hellstars.Count > nLevelIndex)
            {
                return scLevelDatas.hellstars[nLevelIndex];
            }
        }

        return 0;
    }

    /// <summary>
    /// Returns the raw opened bitmask of a level, or 0 when the level is out of range or level data
    /// has not arrived; GetMaxOpenedIndex treats 0 as the end of the opened run.
    /// </summary>
    public int GetLevelOpenedValue(int nLevel)
    {
        SCDataLevels scLevelDatas = GetDataObject<SCDataLevels>(DataTypeIndex.DTI_Level);
        if (null == scLevelDatas)
        {
            return 0;
        }

        if (nLevel < 0 || nLevel >= scLevelDatas.normalopen.Count)
        {
            return 0;
        }

        return scLevelDatas.normalopen[nLevel];
    }

    /// <summary>
    /// Indices at or past the end of IntFlag return 0, the same value as an unset entry.
    /// </summary>
    public int GetIndexLimitValue(int iIndex)
    {
        LimitAsset scLimitAsset = GetDataObject<LimitAsset>(DataTypeIndex.DTI_Limit);
        if (null == scLimitAsset)
        {
            return 0;
        }

        if (iIndex >= scLimitAsset.IntFlag.Count)
        {
            return 0;
        }

        return scLimitAsset.IntFlag[iIndex];
    }

    /// <summary>
    /// The 32-bit and 64-bit reserved arrays are indexed independently; a missing asset or an index
    /// past the end gives 0.
    /// </summary>
    public int GetReservedInt32Value(int iIndex)
    {
        ReservedDataAsset scReserved = GetDataObject<ReservedDataAsset>(DataTypeIndex.DTI_Reserved);
        if (null == scReserved)
        {
            return 0;
        }

        if (iIndex >= scReserved.Int32Data.Count)
        {
            return 0;
        }

        return scReserved.Int32Data[iIndex];
    }

    public long GetReservedInt64Value(int iIndex)
    {
        ReservedDataAsset scReserved = GetDataObject<ReservedDataAsset>(DataTypeIndex.DTI_Reserved);
        if (null == scReserved)
        {
            return 0;
        }

        if (iIndex >= scReserved.Int64Data.Count)
        {
            return 0;
        }

        return scReserved.Int64Data[iIndex];
    }

    /// <summary>
    /// Guarantees that cards is a list rather than null for readers. Together with the increment in
    /// OnRecieve_SCDataMsg, each card message raises the flag by two.
    /// </summary>
    private void OnCardDataUpdate()
    {
        SCDataCards scCards = GetDataObject<SCDataCards>(DataTypeIndex.DTI_Card);
        if (null == scCards.cards)
        {
            scCards.cards = new List<SCDataCards.OneCard>();
        }

        IncreaseDirtyFlag(DataTypeIndex.DTI_Card);
    }

    /// <summary>
    /// Stores one shop card under its goodsid slot, replacing any earlier entry in each dictionary.
    /// The checks run in order and return early, so a negative consumeCount leaves the slot with a
    /// display card but no recharge or status entry, and a status outside the open range NONE..MAX
    /// leaves it with a display card and recharge count but no status.
    /// </summary>
    private void AddOneShopCard(SCShopCardData card)
    {
        int iIndex = card.goodsid;

        if (iIndex < 0 || iIndex >= nMaxShowCardNum)
        {
            UnityEngine.Debug.LogError("error server data.");
            return;
        }

        if (m_kShopCardShow.ContainsKey(iIndex))
        {
            m_kShopCardShow.Remove(iIndex);
        }

        m_kShopCardShow.Add(iIndex, new Card(card.cardID, card.cardLevel, card.cardAdvLevel));

        if (m_kShopCardRecharge.ContainsKey(iIndex))
        {
            m_kShopCardRecharge.Remove(iIndex);
        }
        
        if (card.consumeCount < 0)
        {
            UnityEngine.Debug.LogError("error server data.");
            return;
        }
        m_kShopCardRecharge.Add(iIndex, card.consumeCount);

        if (m_kShopCardHasGot.ContainsKey(iIndex))
        {
            m_kShopCardHasGot.Remove(iIndex);
        }
        
        if (card.cardStatus <= (int)SCShopCardData.CardStatus.NONE || card.cardStatus >= (int)SCShopCardData.CardStatus.MAX)
        {
            UnityEngine.Debug.LogError("error server data.");
            return;
        }
        m_kShopCardHasGot.Add(iIndex, card.cardStatus);
    }

    /// <summary>
    /// A query response applies every listed card; a take response is applied only when it carries
    /// exactly one card, which also becomes the reward card. Any other response type is logged. The
    /// dirty flag is bumped in every case, even when nothing was stored.
    /// </summary>
    private void OnShopDataUpdate()
    {
        SCRechargeReward scCards = GetDataObject<SCRechargeReward>(DataTypeIndex.DTI_Shop);
        if (null == scCards.cards)
        {
            scCards.cards = new List<SCShopCardData>();
        }

        if ((int)CS_LOTTERY_Type.CS_LOTTERY_QUERY == scCards.rspType)
        {
            foreach (SCShopCardData card in scCards.cards)
            {
                AddOneShopCard(card);
            }
        }
        else if ((int)CS_LOTTERY_Type.CS_LOTTERY_TAKE == scCards.rspType)
        {
            if (1 == scCards.cards.Count)
            {
                SCShopCardData card = scCards.cards[0];
                m_kShopRewardCard = new Card(card.cardID, card.cardLevel, card.cardAdvLevel);
                AddOneShopCard(card);
            }
        }
        else
        {
            UnityEngine.Debug.LogError("unexist type.");
        }

        IncreaseDirtyFlag(DataTypeIndex.DTI_Shop);
    }

    /// <summary>
    /// Returns null, after logging, for a slot that has never received a card.
    /// </summary>
    public Card GetShopShowCardByShopID(int iIndex)
    {
        Card showCard = null;
        if (!m_kShopCardShow.TryGetValue(iIndex, out showCard))
        {
            UnityEngine.Debug.LogError("have not got shop card id " + iIndex);
            return null;
        }

        return showCard;
    }

    /// <summary>
    /// On a miss, TryGetValue overwrites the out value with default(int), so a missing slot logs an
    /// error and returns 0.
    /// </summary>
    public int GetRechargeNum(int iIndex)
    {
        int limit = -1;
        if (!m_kShopCardRecharge.TryGetValue(iIndex, out limit))
        {
            UnityEngine.Debug.LogError("have not got shop recharge limit id " + iIndex);
        }

        return limit;
    }

    /// <summary>
    /// Same lookup as GetRechargeNum: a slot with no status logs an error and returns 0.
    /// </summary>
    public int GetShopCardStatus(int iIndex)
    {
        int status = -1;
        if (!m_kShopCardHasGot.TryGetValue(iIndex, out status))
        {
            UnityEngine.Debug.LogError("have not got shop recharge limit id " + iIndex);
        }

        return status;
    }

    public Card GetFreeRewardCard()
    {
        return m_kShopRewardCard;
    }

	/// <summary>
	/// Runs on every user-data message. Each time it reports login success and calls EnterGame with
	/// the current player ID and name, which are already stored because the shared receiver sets
	/// the slot before calling back.
	/// </summary>
	private void OnUserDataUpdate()
	{
		Game.Instance().OnLoginSuccessed();

		// Device and SDK details for the server; empty SDK fields are replaced with placeholder
		// values so every field is populated.
		sanguoprotocol.ClientInfo c = new sanguoprotocol.ClientInfo();
		c.deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
        c.iChannelType = (int)Singleton<SdkInterface>.Instance().Data.ChannelType;
		c.deviceModel = SystemInfo.deviceModel; 
		c.deviceName = SystemInfo.deviceName; 
		c.operatingSystem= SystemInfo.operatingSystem; 
		c.processorCount = SystemInfo.processorCount; 
		c.processorType = SystemInfo.processorType; 
		c.supportedRenderTargetCount = SystemInfo.supportedRenderTargetCount; 
		c.systemMemorySize = SystemInfo.systemMemorySize; 
		c.network = Application.internetReachability.ToString ();   // NetworkReachability
 
        c.QualityLevel = Singleton<ConfigSystem>.Instance().GetInt(ConfigSystem.ConfigType.Effect_Quality).ToString();
        if (String.IsNullOrEmpty(Singleton<SdkInterface>.Instance().Data.SdkUId))
        {
            c.sdkuid = "unknown";
        }
        else
        {
            c.sdkuid = Singleton<SdkInterface>.Instance().Data.SdkUId;
        }

        if (String.IsNullOrEmpty(Singleton<SdkInterface>.Instance().Data.SdkUname))
        {
            c.sdkuname = "unknown";
        }
        else
        {
            c.sdkuname = Singleton<SdkInterface>.Instance().Data.SdkUname;
        }

        if (String.IsNullOrEmpty(Singleton<SdkInterface>.Instance().Data.SdkIpv4))
        {
            c.sdkipv4 = "127.0.0.1";
        }
        else
        {
            c.sdkipv4 = Singleton<SdkInterface>.Instance().Data.SdkIpv4;
        }

        // The message is built on every call but sent only on the first one.
        if(!_updateClientInfoDone)
        {
			Game.Instance().GetNetMsgSender().Send(c, ProtocolType.CS_CLIENT_INFO);
			_updateClientInfoDone = true;
        }
        UnityEngine.Debug.Log("System Info deviceUniqueIdentifier " +  SystemInfo.deviceUniqueIdentifier
            + " ChannelType " + Singleton<SdkInterface>.Instance().Data.ChannelType
            + " deviceModel "+ SystemInfo.deviceModel
            + " deviceName " + SystemInfo.deviceName
            + " operatingSystem " + SystemInfo.operatingSystem
            + " processorCount " + SystemInfo.processorCount
            + " processorType " + SystemInfo.processorType
            + " systemMemorySize " + SystemInfo.systemMemorySize);
        
		Singleton<SdkInterface>.Instance().EnterGame(SYSServerSystem.Instance().GetSelectConnectInfo().m_iGameServerID,
                          Instance().GetPlayerID().ToString(), Instance().GetPlayerName());
	}

    //ProtocolType.N_SC_LOGIN
    private void OnRecieve_NEW_SCLogin(int iMsgType, MemoryStream kStream)
    {
        NSCLogin scLogin = NetReciever.m_kSerializer.Deserialize(kStream, null, typeof(NSCLogin)) as NSCLogin;

        if (0 == scLogin.uid)
        {
            // new role.
            return;
        }

        Game.Instance().m_iUID = scLogin.uid;
        // Account IDs are saved to config only when the reply carries a non-empty strMac.
        if(scLogin.strMac!=string.Empty)
        {
            Singleton<ConfigSystem>.Instance().SetInt(ConfigSystem.ConfigType.Accout_UID, scLogin.uid);
            Singleton<ConfigSystem>.Instance().SetInt(ConfigSystem.ConfigType.Account_AID, scLogin.aid);
            Singleton<ConfigSystem>.Instance().SetInt(ConfigSystem.ConfigType.Account_PID, scLogin.playerid);
            Singleton<ConfigSystem>.Instance().SetString(ConfigSystem.ConfigType.Account_MacID, scLogin.strMac);

            // In the editor, each uid is appended to a space-separated UIDS list, and a per-uid
            // record holds the mac, aid and server id separated by spaces.
            if (Application.isEditor)
            {
                string strUids = PlayerPrefs.GetString("UIDS");
                PlayerPrefs.SetString("UIDS", strUids + " " + scLogin.uid.ToString());
                PlayerPrefs.SetString("PINFO:" + scLogin.uid.ToString(), scLogin.strMac + " " + scLogin.aid.ToString() + " " + scLogin.serverid);
            }
        }

        UnityEngine.Debug.Log("NEW_SCLogin UID " + scLogin.uid + " AID " + scLogin.aid + " PID " + scLogin.playerid);

        sanguoprotocol.NEnterGame ce = new sanguoprotocol.NEnterGame();
        ce.uid = scLogin.uid;
        ce.playerid = scLogin.playerid;
        ce.bDebug = 0;
        ce.serverid = 0;
        int ChannelType = (int)Singleton<SdkInterface>.Instance().Data.ChannelType;
        // The channel type is replaced by a fixed channel value when CSVUtility.IsKakao() returns
        // true, before it becomes the account prefix.
        if (CSVUtility.IsKakao())
        {
            ChannelType = (int)SdkData.SdkChannelType.GLOBAL_KAKAO;
        }
        // Builds the account ID as "channel:account"; for example, channel 3 and account "abc"
        // give "3:abc".
        ce.accountID = ChannelType.ToString() + ":" + scLogin.accountID;
        // The server-supplied jsonParam is parsed, extended with IP, UName and LoginType, and
        // reserialized. It must therefore be a valid JSON object, or the parse or indexer
        // assignment fails.
        JsonData tmpJsonData = JsonMapper.ToObject(scLogin.jsonParam);
        tmpJsonData["IP"] = Singleton<SdkInterface>.Instance().Data.SdkIpv4;
        tmpJsonData["UName"] =  Singleton<SdkInterface>.Instance().Data.SdkUname;
        tmpJsonData["LoginType"] = Singleton<SYSLogin>.Instance().m_nLoginType;
        ce.jsonParam = tmpJsonData.ToJson();

        Game.Instance().GetNetMsgSender().Send(ce, ProtocolType.N_ENTER_GAME);
        UnityEngine.Debug.Log("Sent_EnterGame UID " + scLogin.uid + " AID " + scLogin.aid + " PID " + scLogin.playerid);

        Singleton<BS_DataBase>.Instance().Event(DataBaseEventType.LoginSucess, scLogin.playerid.ToString());

        #region 推送服务器通知
        // PUSH服务器通知
        int nDeviceType = 0;
        int nChannelType = (int)Singleton<SdkInterface>.Instance().Data.ChannelType;
        string strPushUserId = Singleton<PushInterface>.Instance().PushData.PushUserId;
        int nGameServerId = scLogin.serverid;
        string strPostUrl = Singleton<PushInterface>.Instance().PushData.PostDataUrl;
        // Query parameters for the push endpoint; the device type is always sent as 0.
        strPostUrl = strPostUrl + "?device_type=" + nDeviceType + "&platform=" + nChannelType + "&account=" + scLogin.accountID + "&server=" + nGameServerId
            + "&uid=" + scLogin.playerid + "&user_id=" + strPushUserId;
        UnityEngine.Debug.Log("Push send url=" + strPostUrl);
		// The push request is made only when a push user ID exists. The success log prints only if
		// isDone is already true when it is read right after the WWW is created.
		if (strPushUserId != null && strPushUserId != string.Empty) {
            WWW www = new WWW(strPostUrl);
            if (www.isDone)
                UnityEngine.Debug.Log("Push Data Send Successfully!");
        }
        #endregion

        Singleton<SYSTaskSystem>.Instance().Clear();
    }

	private void OnRecieve_GameEvent(int iMsgType, MemoryStream kStream)
	{
		Instance().RecieveGameEvent(kStream, NetReciever.m_kSerializer);
	}
    
    //处理服务器推送过来的一些数据 一般这些数据没有客户端要求，服务器不定时推送消息
    //或者客户端没有发送请求，服务器自动推送的 
	private void OnRepeatBattleCount()
	{
		GameEvent kGameEvent = Instance().GetGameEvent();

		if (kGameEvent.eventtype != (int)EventGame.REPEAT_COUNT)
		{
			return ;
		}

		if (kGameEvent.intparam.Count < 2)
		{
			return ;
		}

		m_iRepeatBattleCount = kGameEvent.intparam[0]; //三连战剩余次数
		m_iRepeatBattleBuyNum = kGameEvent.intparam[1];//玩家扫荡购买次数
	}

    /// <summary>
    /// Maps each of the six avatar model values to its head sprite name; any other ID yields an
    /// empty string.
    /// </summary>
    public string GetHeadSprite(int iAvatarID)
    {
        switch (iAvatarID)
        {
            case (int)AvatarModelDataType.AMT_ModelManOne:
                return "M1_mani_head";
            case (int)AvatarModelDataType.AMT_ModelManTwo:
                return "M2_mani_head";
            case (int)AvatarModelDataType.AMT_ModelManThree:
                return "M3_mani_head";
            case (int)AvatarModelDataType.AMT_ModelWomanOne:
                return "W1_mani_head";
            case (int)AvatarModelDataType.AMT_ModelWomanTwo:
                return "W2_mani_head";
            case (int)AvatarModelDataType.AMT_ModelWomanThree:
                return "W3_mani_head";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Copies autoBattle and battleSpeed from the troop snapshot into the battle-setting slot,
    /// creating that object if no setting message has arrived yet, and bumps the slot's flag. It
    /// then switches a running battle's run mode to match and updates the speed factor.
    /// troops.battleSpeed must be 0..2 to index m_fBattleSpeedArray.
    /// </summary>
    private void OnSCTroops()
    {
        SCDataTroops troops = GetDataObject<SCDataTroops>(DataTypeIndex.DTI_Troops);
        SCAckBattleSetting setting = GetDataObject<SCAckBattleSetting>(DataTypeIndex.DTI_BattleSetting);
        
        if (setting == null)
            setting = new SCAckBattleSetting();
        setting.autoBattle = troops.autoBattle;
        setting.battleSpeed = troops.battleSpeed;
        SetDataObject(DataTypeIndex.DTI_BattleSetting, setting);
        IncreaseDirtyFlag(DataTypeIndex.DTI_BattleSetting);

        if (Singleton<SYSBattleSystem>.Instance().m_kBattleData != null)
        {
            Singleton<SYSBattleSystem>.Instance().m_kBattleData.runmode = setting.autoBattle ? (int)BattleRunMode.EBBattleManuaAuto : (int)BattleRunMode.EBBattleManualFollow;
        }

        m_fBattleSpeed = m_fBattleSpeedArray[setting.battleSpeed];
    }

    /// <summary>
    /// Applies the server's acknowledged setting: the logic DLL receives 1 when autoBattle is true
    /// and 0 otherwise, and the speed factor is read from m_fBattleSpeedArray, so battleSpeed must
    /// be 0..2.
    /// </summary>
    private void OnSCBattleSetting()
    {
        SCAckBattleSetting nSetting = GetDataObject<SCAckBattleSetting>(DataTypeIndex.DTI_BattleSetting);
        UnityEngine.Debug.Log(string.Format("AutoBattle:{0}|SpeedUp:{1}", nSetting.autoBattle, nSetting.battleSpeed));

        LogicDllInterface.SetPlayerManual(0, (!nSetting.autoBattle) ? 0 : 1);
        m_fBattleSpeed = m_fBattleSpeedArray[nSetting.battleSpeed];
    }

    /// <summary>
    /// Only sends the request. Local state changes when the server answers with
    /// SC_ACKBATTLE_SETTING, which the shared receiver stores before it calls OnSCBattleSetting.
    /// </summary>
    public void UpdateBattleSetting(bool bAuto, int lv)
    {
        CSReqBattleSetting nRequest = new CSReqBattleSetting();
        nRequest.autoBattle = bAuto;
        nRequest.battleSpeed = lv;
        Game.Instance().GetNetMsgSender().Send(nRequest, ProtocolType.CS_REQBATTLE_SETTING);
    }
}
