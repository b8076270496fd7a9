/*
 * Keeps the client-side state for dispatching warrior cards to up to four maps. Init registers the
 * network and game-event handlers, then loads dialog lines, map fighting-power thresholds, reward
 * counts and event icon positions from CSV tables. Requests go out through the net message sender.
 * Card and event-record replies are deserialized into kAccCardInfo and kEventList and flagged
 * dirty in PlayerData, while action point and renown arrive as game events. Map choice compares a
 * card's fighting power with kMapCondition, so Init must run before any map or auto-dispatch
 * query; the other helpers supply UI data such as limits, dialog lists and randomized icon
 * positions on a 9-by-4 grid.
 */
using UnityEngine;
using sanguoprotocol;
using System.IO;
using System;
using System.Collections.Generic;
using ProtoBuf;

public class SysDispatch : Singleton<SysDispatch>
{
    //常量
    const int Max_Map_Count                 = 4;      //派遣的最大地图数量
    const int Max_Card_Count                = 20;     //派遣卡的最大数量
    const int Max_Event_Count               = 20;     //派遣事件的最大数量
    const int Max_Event_Record_Count        = 40;     //派遣事件的最大记录数量
    /// <summary>
    /// Fills the random index pool before drawing; it lies outside the 0 to 34 draw range, so it
    /// never matches a real index.
    /// </summary>
    const int InvalidIndex                  = -1;     //无效查找表ID

    /// <summary>
    /// Dialog lines grouped by the nType column of the dialog table, types 0 to 5 in this order;
    /// GetDialog hands out these lists themselves, not copies.
    /// </summary>
    List<string> kDialogStart = new List<string>();
    List<string> kDialogMJ = new List<string>();
    List<string> kDialogJJ = new List<string>();
    List<string> kDialogZJ = new List<string>();
    List<string> kDialogCS = new List<string>();
    List<string> kDialogNJ = new List<string>();

    //地图激活条件（战力限制）
    List<int> kMapCondition = new List<int>();
    //事件奖励标准
    List<int> kEventReward = new List<int>();


    /// <summary>
    /// Last card dispatch reply from the server; it is null until the first SC_ACCREDIT_CARDS_INFO
    /// arrives, and the card filters treat null as no card dispatched.
    /// </summary>
    private SCAccreditCardInfo kAccCardInfo;
    /// <summary>
    /// Last event record reply; it stays null until OnReqDispatchEventRecord has been answered.
    /// </summary>
    private SCAccreditEventList kEventList;

    /// <summary>
    /// Set only from the GameEvent_ActionPoint and GameEvent_Renown handlers; both read 0 until
    /// their first event.
    /// </summary>
    private int m_nActionPoint;
    private int m_nRenownNum;

    /// <summary>
    /// Icon positions per map ID 1 to 4, filled once by InitEventPos and returned by
    /// GetEventPosList.
    /// </summary>
    private List<Vector3> kEventPos_Map01 = new List<Vector3>();
    private List<Vector3> kEventPos_Map02 = new List<Vector3>();
    private List<Vector3> kEventPos_Map03 = new List<Vector3>();
    private List<Vector3> kEventPos_Map04 = new List<Vector3>();

    /// <summary>
    /// Filled in table order, so index i describes map i+1; kMapZhanliLimitList and kMapCondition
    /// receive the same threshold values.
    /// </summary>
    List<string> kMapNameList = new List<string>();
    List<int> kMapZhanliLimitList = new List<int>();


    public SysDispatch()
    {

    }


    void Update()
    {
        ShowStartDialog();
    }

	/// <summary>
	/// Meant to run once, since each call appends every table row again to the dialog, map, reward
	/// and position lists.
	/// </summary>
	public void Init()
	{
        //网络消息
        MessageDispatcher.Instance().RegeditMsgFunc((int)ProtocolType.SC_ACCREDIT_CARDS_INFO, OnRecAccreditCard);
        MessageDispatcher.Instance().RegeditMsgFunc((int)ProtocolType.SC_ACCREDIT_EVENT_LIST, OnRecDispatchEventRecord);

        //消息处理器
        MessageDispatcher.Instance().RegeditEventFunc((int)GameEventType.GameEvent_AccrediteEvent, OnRecDispatchResult);
        MessageDispatcher.Instance().RegeditEventFunc((int)GameEventType.GameEvent_ActionPoint, OnRecDispatchActionPoint);
        MessageDispatcher.Instance().RegeditEventFunc((int)GameEventType.GameEvent_Renown, OnRecRenown);


        // Rows whose nType is outside 0 to 5 match no case and are dropped.
        foreach (KeyValuePair<int, CSVDispatchDialog.Item> kVD in CSVDispatchDialog.Instance().m_kItems)
        {
            CSVDispatchDialog.Item pkItem = kVD.Value;
            switch (pkItem.nType)
            {
                case 0:
                    kDialogStart.Add(pkItem.strContent);
                    break;
                case 1:
                    kDialogMJ.Add(pkItem.strContent);
                    break;
                case 2:
                    kDialogJJ.Add(pkItem.strContent);
                    break;
                case 3:
                    kDialogZJ.Add(pkItem.strContent);
                    break;
                case 4:
                    kDialogCS.Add(pkItem.strContent);
                    break;
                case 5:
                    kDialogNJ.Add(pkItem.strContent);
                    break;
            }
        }

        // The enumeration order of m_kItems defines map IDs, so the first row becomes map 1. The
        // lookups take the last row whose threshold is met, which is the highest reachable map
        // only when thresholds ascend.
        foreach (KeyValuePair<int, CSVAccreditMap.Item> kVM in CSVAccreditMap.Instance().m_kItems)
        {
            CSVAccreditMap.Item pkItem = kVM.Value;
            kMapNameList.Add(pkItem.strName);
            kMapZhanliLimitList.Add(pkItem.nFightingMin);
            kMapCondition.Add(pkItem.nFightingMin);
        }

        foreach (KeyValuePair<int, CSVAccreditEventCountReward.Item> kVE in CSVAccreditEventCountReward.Instance().m_kItems)
        {
            CSVAccreditEventCountReward.Item pkItem = kVE.Value;
            kEventReward.Add(pkItem.nCount);
        }

        InitEventPos();
	}


    #region 提供UI参数

    public List<string> GetMapNameList()
    {
        return kMapNameList;
    }

    public List<int> GetZhanliLimitList()
    {
        return kMapZhanliLimitList;
    }

    public List<int> GetEventRewardCount()
    {
        return kEventReward;
    }

    /// <summary>
    /// 获得派遣卡的最大数量
    /// </summary>
    /// <returns></returns>
    public int GetMaxCardCount()
    {
        return Max_Card_Count;
    }

    /// <summary>
    /// 获得派遣事件的最大数量
    /// </summary>
    /// <returns></returns>
    public int GetMaxEventCount()
    {
        return Max_Event_Count;
    }

    /// <summary>
    /// 获得派遣事件记录的最大数量
    /// </summary>
    /// <returns></returns>
    public int GetMaxEventRecordCount()
    {
        return Max_Event_Record_Count;
    }

    /// <summary>
    /// 获得一条派遣对话
    /// </summary>
    /// <returns></returns>
    public List<string> GetDialog(int nType)
    {
        // Any type outside 0 to 5 falls back to the start dialogs; the new list created here is
        // always replaced before returning.
        List<string> kList = new List<string>();
        switch (nType)
        {
            case 0:
                kList = kDialogStart;
                break;
            case 1:
                kList = kDialogMJ;
                break;
            case 2:
                kList = kDialogJJ;
                break;
            case 3:
                kList = kDialogZJ;
                break;
            case 4:
                kList = kDialogCS;
                break;
            case 5:
                kList = kDialogNJ;
                break;
            default:
                kList = kDialogStart;
                break;
        }
        return kList;
    }

    #endregion
    #region 网络消息

    /// <summary>
    /// 派遣卡结果
    /// </summary>
    public void OnReqAccreditCard()
    {
        // The request carries an empty GameEvent as its body; the reply is handled by
        // OnRecAccreditCard.
        GameEvent kEvent = new GameEvent();
        Game.Instance().GetNetMsgSender().Send(kEvent, (int)ProtocolType.CS_REQ_ACCREDIT_CARDS_INFO);
        Singleton<SYSMsgWaitSystem>.Instance().DisableScreenWaitForMsg(941, 0.1f, 5.0f);
    }
    public void OnRecAccreditCard(int iMsgType, MemoryStream kStream)
    {
        // Each reply replaces the whole cached card info, then the dirty flag for DTI_AccreditCard
        // is raised so dependents can refresh.
        kAccCardInfo = NetReciever.m_kSerializer.Deserialize(kStream, null, typeof(SCAccreditCardInfo)) as SCAccreditCardInfo;
        PlayerData.Instance().IncreaseDirtyFlag(DataTypeIndex.DTI_AccreditCard);
    }
    public SCAccreditCardInfo GetAccreditCardInfo()
    {
        return kAccCardInfo;
    }

    public int GetAccreditCardNum()
    {
        if (kAccCardInfo != null && kAccCardInfo.AccreditCards != null)
            return kAccCardInfo.AccreditCards.Count;
        return 0;
    }

    public int GetFinishEventNum()
    {
        // event_count is the server's unsigned counter, cast to int; before any reply the count is
        // 0.
        if (kAccCardInfo == null)
            return 0;
        return (int)kAccCardInfo.event_count;
    }
    /// <summary>
    /// 一键派出
    /// </summary>
    public void OnReqAutoDispatch()
    {
        // Builds the undispatched warriors in descending fighting-power order, then requests each
        // one onto the highest map it qualifies for.
        List<int> NewWarriorList = new List<int>();

        #region 排序器
        CardSorter Sorter = new CardSorter();
        CardAbilityComparer AbilityComparer = new CardAbilityComparer(ECardAbility.CA_Zhanli, CardAbilityComparer.ABILITY_SORT_TYPE.ZST_BIG_IN_FRONT) ;
        Sorter.AddComparer(AbilityComparer);
        #endregion

        //获取武将列表
        CardListGenerator CardsGenerator = new CardListGenerator();
        CardsGenerator.SetSorter(Sorter);

        List<int> kSortOutPutCourtList = new List<int>();
        // Gen fills the list with card guids in the order set by the sorter, strongest first.
        CardsGenerator.Gen(ref kSortOutPutCourtList);

        //获取已派遣的卡牌列表
        List<int> kHasAssignedCardList = new List<int>();
        if (kAccCardInfo != null && kAccCardInfo.AccreditCards != null)
        {
            for (int i = 0; i < kAccCardInfo.AccreditCards.Count; ++i)
            {
                kHasAssignedCardList.Add((int)kAccCardInfo.AccreditCards[i].card_guid);
            }
        }

        //取差集
        foreach (int guid in kSortOutPutCourtList)
        {
            if (!kHasAssignedCardList.Contains(guid))
            {
                NewWarriorList.Add(guid);
            }
        }

        // With no free warrior, a notice is shown and no request is sent.
        if (NewWarriorList.Count < 1)
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_DispatchNoWarriors);
            return;
        }

        CSReqAccreditCard kEvent = new CSReqAccreditCard();
        kEvent.AccreditRequests = new List<AccreditCardRequestNode>();

        // Free slots equal Max_Card_Count minus the cards already out; for example, 20 with 17
        // dispatched allows at most 3 nodes, or fewer if NewWarriorList is shorter.
        for (int i = 0; i < Max_Card_Count - kHasAssignedCardList.Count; ++i)
        {
            if (i >= Max_Card_Count || i >= NewWarriorList.Count) 
                break;
            AccreditCardRequestNode kNode = new AccreditCardRequestNode();
            kNode.card_guid = (uint)NewWarriorList[i];
            // GetMaxMapIdByGuid gives -1 for zero fighting power and 0 below map 1's threshold.
            // Either case ends the loop, so cards after the first unqualified one are not
            // requested even with slots left.
            if (GetMaxMapIdByGuid(NewWarriorList[i]) >= 1 && GetMaxMapIdByGuid(NewWarriorList[i]) <= Max_Map_Count)
            {
                kNode.map_id = (uint)GetMaxMapIdByGuid(NewWarriorList[i]);
                kEvent.AccreditRequests.Add(kNode);
            }
            else
            {
                break;
            }
        }

        Game.Instance().GetNetMsgSender().Send(kEvent, (int)ProtocolType.CS_REQ_ACCREDIT_CARD);
        Debug.LogWarning("kEvent.AccreditRequests.Count = " + kEvent.AccreditRequests.Count);
        Singleton<SYSMsgWaitSystem>.Instance().DisableScreenWaitForMsg(941, 0.1f, 3.0f);

    }

    /// <summary>
    /// 指定派遣
    /// </summary>
    public void OnReqSelectDispatch(List<int> kList,int nMapId)
    {
        // Unlike auto-dispatch, nothing here checks free slots, map thresholds or cards already
        // out; every guid in kList goes to the one map nMapId.
        CSReqAccreditCard kEvent = new CSReqAccreditCard();
        kEvent.AccreditRequests = new List<AccreditCardRequestNode>();

        for (int i = 0; i < kList.Count; ++i)
        {
            AccreditCardRequestNode kNode = new AccreditCardRequestNode();
            kNode.card_guid = (uint)kList[i]; ;
            kNode.map_id = (uint)nMapId;
            kEvent.AccreditRequests.Add(kNode);
        }
        
        Game.Instance().GetNetMsgSender().Send(kEvent, (int)ProtocolType.CS_REQ_ACCREDIT_CARD);
        Singleton<SYSMsgWaitSystem>.Instance().DisableScreenWaitForMsg(941, 0.1f, 3.0f);
    }
   
    /// <summary>
    /// Returns the 1-based highest map whose threshold the card's power reaches, 0 if none, and -1
    /// when the power is 0. Example thresholds 1000, 5000, 20000, 50000 with power 6000: indexes 0
    /// and 1 pass, so iLastIdx is 1 and the result is 2.
    /// </summary>
    public int GetMaxMapIdByGuid(int nGuid)
    {
        int nZhanli = 0;
        Dictionary<ECardBonusType, int> kBonus = new Dictionary<ECardBonusType, int>();
        if (nGuid != SYSCardSystem.INVALID_GUID)
        {
            Singleton<SYSCardSystem>.Instance().GetCardAbility(nGuid, null, ECardAbility.CA_Zhanli, out nZhanli, SYSCardSystem.ExceptTroopAbilityBonusType, ref kBonus);
        }

        if (nZhanli == 0)
        {
            return -1;
        }

		int iLastIdx = -1;
        // Reads kMapCondition[0] to [3], so Init must have loaded at least four map rows.
        for (int i = 0; i < Max_Map_Count; ++i) 
        {
            if (nZhanli >= kMapCondition[i])
                iLastIdx = i;
        }
        return iLastIdx+1;
    }

	/// <summary>
	/// Highest fighting power seen across GetMaxMapId calls; it only rises, so a weaker roster
	/// later does not lower it.
	/// </summary>
	public int m_nMaxWariiorZhanli  = 0; //武将阵里玩家拥有最大的战力值
	/// <summary>
	/// Last result of GetMaxMapId; it keeps its previous value when no threshold is met.
	/// </summary>
	public int m_nMaxMapId          = 0; //可激活的最大地图Id
    /// <summary>
    /// Takes the first card of the sorted roster as the strongest and maps the stored maximum power
    /// the same way GetMaxMapIdByGuid does. Index 0 is read, so the generated list must hold at
    /// least one card.
    /// </summary>
    public int GetMaxMapId()
    {
        List<int> kList = new List<int>();

        #region 排序器
        CardSorter Sorter = new CardSorter();
        CardAbilityComparer AbilityComparer = new CardAbilityComparer(ECardAbility.CA_Zhanli, CardAbilityComparer.ABILITY_SORT_TYPE.ZST_BIG_IN_FRONT);
        Sorter.AddComparer(AbilityComparer);
        #endregion

        //获取武将列表
        CardListGenerator CardsGenerator = new CardListGenerator();
        CardsGenerator.SetSorter(Sorter);

        List<int> kSortOutPutCourtList = new List<int>();
        CardsGenerator.Gen(ref kSortOutPutCourtList);

        int nZhanli = 0; 
        Dictionary<ECardBonusType, int> kBonus = new Dictionary<ECardBonusType, int>();
        if (kSortOutPutCourtList[0] != SYSCardSystem.INVALID_GUID)
        {
            Singleton<SYSCardSystem>.Instance().GetCardAbility(kSortOutPutCourtList[0], null, ECardAbility.CA_Zhanli, out nZhanli, SYSCardSystem.ExceptTroopAbilityBonusType, ref kBonus);
        }

        if (m_nMaxWariiorZhanli < nZhanli)
        {
            m_nMaxWariiorZhanli = nZhanli;
        }

        // Returns -1 as long as no power above 0 has ever been seen.
        if (m_nMaxWariiorZhanli <= 0)
        {
            return -1;
        }

        for (int i = 0; i < Max_Map_Count; ++i)
        {
            if (m_nMaxWariiorZhanli >= kMapCondition[i])
            {
                m_nMaxMapId = i + 1;
            }
        }

        return m_nMaxMapId;
    }

    /// <summary>
    /// Handles GameEvent_AccrediteEvent by reading the current event from PlayerData and checking
    /// its type again. Result code 0 shows a random start dialog and 11 the not-time notice; other
    /// codes are ignored.
    /// </summary>
    public void OnRecDispatchResult()
    {
        GameEvent kRecEvent = PlayerData.Instance().GetGameEvent();
        if (kRecEvent.eventtype != (int)GameEventType.GameEvent_AccrediteEvent)
            return;

        if (kRecEvent.intparam == null)
            return;

        //提示
        switch (kRecEvent.intparam[0])
        {
            case 0:
                ShowStartDialog();
                break;
            case 11:
                SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_Dispatch_NotTime);
                break;
        }
        
    }

    /// <summary>
    /// Picks a random line from the type 0 dialogs; Random.Range with int arguments excludes the
    /// upper bound, so nRand stays inside the list.
    /// </summary>
    private void ShowStartDialog()
    {
        List<string> kString = Singleton<SysDispatch>.Instance().GetDialog(0);
        int nRand = UnityEngine.Random.Range(0, kString.Count);
        string strString = kString[nRand];
        SYSInfoSystem.Instance().AddUIMessageNotice(strString);
    }

    /// <summary>
    /// 根据地图ID，求出它的战力下限（表格读取）
    /// </summary>
    /// <param name="nMapId"></param>
    /// <returns></returns>
    public int GetMapZhanLiLimit(int nMapId)
    {
        // Map IDs are 1-based: ID 1 reads kMapCondition[0], and IDs outside 1 to Count return -1.
        if (nMapId<1 || nMapId > kMapCondition.Count)
        {
            return -1;
        }

        return kMapCondition[nMapId - 1];
    }
    
    /// <summary>
    /// 根据战斗力，求出武将列表
    /// </summary>
    /// <param name="nZhanli"></param>
    /// <returns></returns>
    public List<int> OnGetCardGuidListByZhanli(int nZhanli)
    {
        // Returns undispatched cards whose fighting power is at least nZhanli, in descending power
        // order. A negative input gives an empty list, and 0 admits every undispatched card.
        List<int> kList = new List<int>();

        if (nZhanli < 0)
        {
            return kList;
        }

        #region 排序器
        CardSorter Sorter = new CardSorter();
        CardAbilityComparer AbilityComparer = new CardAbilityComparer(ECardAbility.CA_Zhanli, CardAbilityComparer.ABILITY_SORT_TYPE.ZST_BIG_IN_FRONT);
        Sorter.AddComparer(AbilityComparer);
        #endregion

        //获取武将列表
        CardListGenerator CardsGenerator = new CardListGenerator();
        CardsGenerator.SetSorter(Sorter);

        List<int> kSortOutPutCourtList = new List<int>();
        CardsGenerator.Gen(ref kSortOutPutCourtList);

        //获取已派遣的卡牌列表
        List<int> kHasAssignedCardList = new List<int>();
        if (kAccCardInfo != null && kAccCardInfo.AccreditCards != null)
        {
            for (int i = 0; i < kAccCardInfo.AccreditCards.Count; ++i)
            {
                kHasAssignedCardList.Add((int)kAccCardInfo.AccreditCards[i].card_guid);
            }
        }

        // Power is computed for each card here, with the same bonus exclusion as
        // GetMaxMapIdByGuid.
        for (int i = 0; i < kSortOutPutCourtList.Count; ++i)
        {
            int zhanli = 0;
            Dictionary<ECardBonusType, int> kBonus = new Dictionary<ECardBonusType, int>();
            if (kSortOutPutCourtList[i] != SYSCardSystem.INVALID_GUID)
            {
                Singleton<SYSCardSystem>.Instance().GetCardAbility(kSortOutPutCourtList[i], null, ECardAbility.CA_Zhanli, out zhanli, SYSCardSystem.ExceptTroopAbilityBonusType, ref kBonus);
            }

            if (zhanli >= nZhanli && !kHasAssignedCardList.Contains(kSortOutPutCourtList[i])) 
            {
                kList.Add(kSortOutPutCourtList[i]);
            }
        }

        return kList;
    }

    /// <summary>
    /// 领取阶段性奖励
    /// </summary>
    /// <param name="nEventCount"></param>
    public void OnReqDispatchReward(int nEventCount)
    {
        // nEventCount is sent as the completed-event count of the staged reward to claim.
        CSReqGetCompleteEventRewards kEvent = new CSReqGetCompleteEventRewards();
        kEvent.event_count = (uint)nEventCount;
        Game.Instance().GetNetMsgSender().Send(kEvent, (int)ProtocolType.CS_REQ_COMPLETE_EVENT_REWARD);
        Singleton<SYSMsgWaitSystem>.Instance().DisableScreenWaitForMsg(941, 0.1f, 5.0f);
    }

    /// <summary>
    /// 派遣事件记录
    /// </summary>
    public void OnReqDispatchEventRecord()
    {
        // The reply arrives as SC_ACCREDIT_EVENT_LIST and is stored by OnRecDispatchEventRecord.
        GameEvent kEvent = new GameEvent();   
        Game.Instance().GetNetMsgSender().Send(kEvent, (int)ProtocolType.CS_REQ_ACCREDIT_EVENT_LIST);
        Singleton<SYSMsgWaitSystem>.Instance().DisableScreenWaitForMsg(948, 0.1f, 5.0f);
    }
    public void OnRecDispatchEventRecord(int iMsgType, MemoryStream kStream)
    {
        kEventList = NetReciever.m_kSerializer.Deserialize(kStream, null, typeof(SCAccreditEventList)) as SCAccreditEventList;
        PlayerData.Instance().IncreaseDirtyFlag(DataTypeIndex.DTI_DispatchEventRecord);
    }
    public SCAccreditEventList GetDispatchEventRecord()
    {
        return kEventList;
    }

    /// <summary>
    /// 请求行动力
    /// </summary>
    public void OnReqDispatchActionPoint()
    {
        // No wait screen is shown here; the value comes back as a GameEvent_ActionPoint event.
        GameEvent kEvent = new GameEvent();
        Game.Instance().GetNetMsgSender().Send(kEvent, (int)ProtocolType.CS_REQ_ACTION_POINT);
    }
    /// <summary>
    /// 收到行动力
    /// </summary>
    public void OnRecDispatchActionPoint()
    {
        GameEvent kEvent = PlayerData.Instance().GetGameEvent();
        if (kEvent.eventtype != (int)GameEventType.GameEvent_ActionPoint)
            return;

        // An event with an empty parameter list leaves the previous value in place.
        if (kEvent.intparam.Count < 1)
            return;

        m_nActionPoint = kEvent.intparam[0];
    }

    /// <summary>
    /// 获取行动力
    /// </summary>
    public int OnGetActionPoint()
    {
        return m_nActionPoint;
    }

    /// <summary>
    /// 获取声望数量
    /// </summary>
    public int GetRenown()
    {
        return m_nRenownNum;
    }

    /// <summary>
    /// 收到声望Num
    /// </summary>
    public void OnRecRenown()
    {
        GameEvent kEvent = PlayerData.Instance().GetGameEvent();
        if (kEvent.eventtype != (int)GameEventType.GameEvent_Renown)
            return;

        if (kEvent.intparam.Count < 1)
            return;

        m_nRenownNum = kEvent.intparam[0];
    }

    #endregion

    #region 获取图标坐标

    /// <summary>
    /// Rows whose map ID is outside 1 to 4 match no case and are dropped.
    /// </summary>
    private void InitEventPos()
    {
        foreach (KeyValuePair<int, CSVAccreditEventPos.Item> kEvent in CSVAccreditEventPos.Instance().m_kItems)
        {
            CSVAccreditEventPos.Item pkItem = kEvent.Value;
            Vector3 kPos = new Vector3(pkItem.fPosX, pkItem.fPosY, pkItem.fPosZ);
            switch (pkItem.nMapID)
            {
                case 1:
                    kEventPos_Map01.Add(kPos);
                    break;
                case 2:
                    kEventPos_Map02.Add(kPos);
                    break;
                case 3:
                    kEventPos_Map03.Add(kPos);
                    break;
                case 4:
                    kEventPos_Map04.Add(kPos);
                    break;
            }
        }
    }

    /// <summary>
    /// Returns the stored list itself, or null for a map ID outside 1 to 4.
    /// </summary>
    public List<Vector3> GetEventPosList(int nMapId)
    {
        switch (nMapId)
        {
            case 1:
                return kEventPos_Map01;
            case 2:
                return kEventPos_Map02;
            case 3:
                return kEventPos_Map03;
            case 4:
                return kEventPos_Map04;
        }

        return null;
    }

    /// <summary>
    /// 用随机数生成器产生20个池子
    /// </summary>
    /// <returns></returns>
    public int[] CreateRandomPosIndex()
    {
        // Draws Max_Event_Count (20) distinct indexes from 0 to 34 by rejection. Range(0, 35)
        // excludes 35, repeats are redrawn, and since 35 values exceed 20 slots the loop always
        // ends.
        int[] RandomPosPool = new int[Max_Event_Count];

        //初始化池子，全填充无效值（-1）
        int Index_I;
        for (Index_I = 0; Index_I < RandomPosPool.Length; Index_I++)
        {
            RandomPosPool[Index_I] = InvalidIndex;
        }

        //往池子生成20个 0 ~ 34 之间的随机数,不能重复
        int RandomInt;
        int Index_J = 0;
        while (Index_J < RandomPosPool.Length)
        {
            RandomInt = UnityEngine.Random.Range(0, 35);

            if (!IsPosUsed(RandomInt, RandomPosPool))
            {
                RandomPosPool[Index_J] = RandomInt;
                Index_J++;
            }
        }

        return RandomPosPool;
    }

    /// <summary>
    /// 判断当前随机数是否已经在池子中存在
    /// </summary>
    /// <param name="Current_Index"></param>
    /// <param name="UsedIndexPool"></param>
    /// <returns></returns>
    public bool IsPosUsed(int Current_Index, int[] UsedIndexPool)
    {
        // Scans every slot, including unfilled ones; a null pool counts as nothing used.
        if (UsedIndexPool != null)
        {
            for (int Index = 0; Index < UsedIndexPool.Length; Index++)
            {
                if (Current_Index == UsedIndexPool[Index])
                {
                    return true;
                }
            }
        }

        return false;
    } 

    /// <summary>
    /// 得到36个坐标表
    /// </summary>
    /// <returns></returns>
    public Vector3[] CreatePos()
    {
        //X方向间隔
        int Offset_X = 100;
        //X方向起始坐标
        int Init_X = -400;
        //Y方向间隔
        int Offset_Y = -110;
        //Y方向起始坐标
        int Init_Y = 180;
        //Z方向坐标
        int Pos_Z = -10;

        //得到36个坐标
        Vector3[] EventPos = new Vector3[36];
        // Builds a 9-column by 4-row grid: X starts at -400 in steps of 100, Y starts at 180 in
        // steps of -110, and Z stays at -10, stored row by row.
        Vector3 ChangeX = new Vector3(Offset_X, 0, 0);
        Vector3 ChangeY = new Vector3(0, Offset_Y, 0);
        Vector3 StartPos = new Vector3(Init_X, Init_Y, Pos_Z);
        for (int Y = 0; Y <= 3; Y++)
        {
            for (int X = 0; X <= 8; X++)
            {
                // Index Y*9+X: for example, index 10 is Y=1, X=1, giving (-300, 70, -10). The
                // indexes 0 to 34 from CreateRandomPosIndex all fall inside the 36 entries.
                EventPos[Y * 9 + X] = StartPos + X * ChangeX + Y * ChangeY;
            }
        }

        return EventPos;
    }


    #endregion
}
