/*
 * Tracks the player's position in the CSVStory table and decides when the story dialog opens. It
 * also reports finished story entries to the server. Init hooks the level-count event and the
 * story-changed message, and finds the highest story key. Each Update asks GetDialogShow whether
 * the current entry's trigger is met, then opens or closes UI_Dialog and broadcasts the camera
 * move. Entries marked "[[$]]" are finished at once. TaskFinished sends save-anchor entries to the
 * server with a six-second throttle and waits for OnTaskDataUpdate to set the next index; other
 * entries advance locally. UpdateCurrentTaskIndex then skips passed entries until it reaches a
 * save anchor.
 */
using UnityEngine;
using System;
using sanguoprotocol;

public class SYSTaskSystem : Singleton<SYSTaskSystem>
{
    /// <summary>
    /// Kept in a field so that Exit unregisters the same delegate instance that Init registered.
    /// </summary>
    MessageDispatcher.GameEventFunc	m_FuncLevelUpdate;
	public void Init()
	{
        m_FuncLevelUpdate = new MessageDispatcher.GameEventFunc(OnLevelDataUpdate);
        MessageDispatcher.Instance().RegeditEventFunc(GameEventType.COUNTLEVEL, m_FuncLevelUpdate);

        MessageHelper.AddListener<int>(MessageName.MN_StoryIDChanged, new MessageHandler<int>(OnMSGStoryIDChanged));

		// m_nTaskEnd starts at 0 and is not reset here, so it keeps the largest key seen. For
		// example, keys 0 to 5 give 5, and a table with only negative keys leaves it at 0.
		m_nCurrentTaskIndex = -1;
		
		foreach (var kv in CSVStory.Instance().m_kItems)
		{
			if(m_nTaskEnd < kv.Key)
				m_nTaskEnd = kv.Key;
		}
	}

	public void Exit()
	{
        //移除事件监听
        MessageHelper.RemoveListener<int>(MessageName.MN_StoryIDChanged, new MessageHandler<int>(OnMSGStoryIDChanged));

        MessageDispatcher.Instance().UnRegeditEventFunc(GameEventType.COUNTLEVEL, m_FuncLevelUpdate);
        m_FuncLevelUpdate = null;
	}

	/// <summary>
	/// When false, GetDialogShow always returns false, so Update closes any open dialog.
	/// </summary>
	bool m_bCheckDialog = true;
	public void SetCheckDialog(bool bCheck)
	{
		m_bCheckDialog = bCheck;
	}
	
	/// <summary>
	/// Called every frame; with no story row for the current index, any open dialog is closed and
	/// the camera is released.
	/// </summary>
	public void Update()
	{
		int taskIndex = Singleton<SYSTaskSystem>.Instance().GetCurrentTaskIndex();
		CSVStory.Item taskItem = CSVStory.Instance().GetItem(taskIndex);

		if (taskItem == null)
		{
			if (Singleton<UIManager>.Instance().IsUIOpen(FULLSCREENUI.UI_Dialog))
			{
				Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_Dialog, m_bShowFrontUI);
				MessageHelper.Broadcast(MessageName.MN_CameraMove, false);
			}
			
			return;
		}
		
		
		if (GetDialogShow())
		{
			//auto play conversation
			if (taskItem.strConversation.Contains("[[$]]"))
			{
				TaskFinished(Singleton<SYSTaskSystem>.Instance().GetCurrentTaskIndex());
				return;
			}
			
			if (Singleton<UIManager>.Instance().IsUIOpen(FULLSCREENUI.UI_Dialog) == false)
			{
                if (taskItem.strConversation.Contains("[[$]]"))
                {
                    Singleton<DebugOutput>.Instance().Log(" --------- error ---------");
                    Singleton<DebugOutput>.Instance().Log("cur taskId = " + m_nCurrentTaskIndex);
                    Singleton<DebugOutput>.Instance().Log("convsersation = " + taskItem.strConversation);
                    Singleton<DebugOutput>.Instance().Log(" --------- error end---------");
                }
				// Opens the dialog only when it is closed, so the camera broadcast fires once per
				// opening.
				Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_Dialog, m_bShowFrontUI);				
				MessageHelper.Broadcast(MessageName.MN_CameraMove, true);
        	}
		}
		else
		{
			if (Singleton<UIManager>.Instance().IsUIOpen(FULLSCREENUI.UI_Dialog))
			{
				Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_Dialog, m_bShowFrontUI);				
				MessageHelper.Broadcast(MessageName.MN_CameraMove, false);
			}
		}		
	}

    /// <summary>
    /// Uses the server's finished ID plus one, unless the local index is already ahead. For
    /// example, finished 10 with local 8 gives 11, while local 12 keeps 12. The waiting flag is
    /// cleared either way.
    /// </summary>
    public void OnTaskDataUpdate()
    {       
        SCDataMyTasks myTaskData = PlayerData.Instance().GetDataObject<SCDataMyTasks>(DataTypeIndex.DTI_Task);
        m_bWaitingServer = false;

        if (this.m_nCurrentTaskIndex > myTaskData.finishedtaskid)
            return;

        m_nCurrentTaskIndex = myTaskData.finishedtaskid + 1;

        UnityEngine.Debug.Log("recieve current task id = "+ m_nCurrentTaskIndex);

        Singleton<DebugOutput>.Instance().Log("recieve current task id frome server (m_nCurrentTaskIndex + 1) = " + m_nCurrentTaskIndex);
        UpdateCurrentTaskIndex();

        int taskIndex = Singleton<SYSTaskSystem>.Instance().GetCurrentTaskIndex();
        CSVStory.Item taskItem = CSVStory.Instance().GetItem(taskIndex);

        if (taskItem == null)
            return;

        // If the entry reached here is auto-play, it is finished at once rather than waiting for
        // Update.
        if (taskItem.strConversation.Contains("[[$]]"))
        {
            TaskFinished(Singleton<SYSTaskSystem>.Instance().GetCurrentTaskIndex());
            return;
        }
    }

    /// <summary>
    /// Applies one level's data from a COUNTLEVEL event. The level ID must lie in [0,
    /// normalopen.Count). The block is then stored back and flagged dirty.
    /// </summary>
    public void OnLevelDataUpdate()
    {
        SCDataLevels allLevelInfo = PlayerData.Instance().GetDataObject<SCDataLevels>(DataTypeIndex.DTI_Level);

        if (null == allLevelInfo)
            return;

        GameEvent kEvent = PlayerData.Instance().GetGameEvent();
        if (kEvent.eventtype != GameEventType.COUNTLEVEL)
            return;

        if (kEvent.intparam[0] >= allLevelInfo.normalopen.Count || kEvent.intparam[0] < 0)
        {
            UnityEngine.Debug.LogError("Out of boundary.");
            return;
        }

        //关卡ID、是否开启、关卡星级(普通)、关卡星级(困难)
        int currentLevelId = kEvent.intparam[0];
        allLevelInfo.normalopen[currentLevelId] = kEvent.intparam[1];
        allLevelInfo.normalstars[currentLevelId] = kEvent.intparam[2];
        allLevelInfo.hellstars[currentLevelId] = kEvent.intparam[3];

        PlayerData.Instance().SetDataObject(DataTypeIndex.DTI_Level, allLevelInfo);
        PlayerData.Instance().IncreaseDirtyFlag(DataTypeIndex.DTI_Level);
    }

    public void Clear()
    {
        m_nCurrentTaskIndex = -1;       
    }

    public int GetCurrentTaskIndex()
    {
        return m_nCurrentTaskIndex;
    }

    public bool isFirstCheck = true;

    /// <summary>
    /// Only moves the index forward by one, with no server report and no skipping of passed
    /// entries, unlike TaskFinished(int).
    /// </summary>
    public void TaskFinished()
    {
        m_nCurrentTaskIndex++;
        UnityEngine.Debug.Log(" + current task id = " + m_nCurrentTaskIndex);
    }

    /// <summary>
    /// Returns 0 when the current index has no story row.
    /// </summary>
    public int GetNextNPCID()
    {
        CSVStory.Item taskItem = CSVStory.Instance().GetItem(m_nCurrentTaskIndex);

        if (taskItem == null)
            return 0;

        return taskItem.nNextNPCID;
    }

    /// <summary>
    /// Listens for MN_StoryIDChanged; for STH_SHOWSYSTEM entries, nRewardValue is cast to the
    /// full-screen UI to open.
    /// </summary>
    void OnMSGStoryIDChanged(int nCurID)
    {
        CSVStory.Item taskItem = CSVStory.Instance().GetItem(nCurID);

        if (taskItem == null)
            return;

        //完成当前剧情，触发UI面板
        if (taskItem.nRewardType == STORYREWARDTYPE.STH_SHOWSYSTEM)
        {
            Singleton<UIManager>.Instance().ShowUI((FULLSCREENUI)taskItem.nRewardValue);
        }
     }

    //判断是否在剧情目标点
    bool isCloseToDestPos(CSVStory.Item kItem)
    {
        // Only the city scene counts. An entry with no next NPC counts as arrived. Otherwise the
        // NPCs must be initialized, the NPC's position found, and the horizontal distance below
        // m_fValidNpcInteractDistance.
        if (Singleton<GameGlobalData>.Instance().GetPlayerLocation().m_eType != ELocationType.LT_CityScene)
        {
            return false;
        }
        if (kItem == null || kItem.nNextNPCID == 0)
        {
            return true;
        }
        CSVNPC.Item kNpcItem = CSVNPC.Instance().GetItem(kItem.nNextNPCID);
        Vector3 vNpcPos = Vector3.zero;
        if (CityHelper.HasInitializedNpc() && CityHelper.GetNpcPosition(kNpcItem.id, ref vNpcPos))
        {
            float fDistance = CityHelper.GetHorizontalDistance(Singleton<GameGlobalData>.Instance().GetPlayerPos(), vNpcPos);
            if (fDistance < CityHelper.m_fValidNpcInteractDistance)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Needs an in-game scene, a story row and m_bCheckDialog set, then checks the trigger type;
    /// trigger types not listed below return false.
    /// </summary>
    public bool GetDialogShow()
    {

        int nowScene = (int)Game.Instance().GetCurScene();

        if (Singleton<SYSSceneHelp>.Instance().IsInGameScene(nowScene) == false)
            return false;
        

        int taskIndex = Singleton<SYSTaskSystem>.Instance().GetCurrentTaskIndex();
        CSVStory.Item taskItem = CSVStory.Instance().GetItem(taskIndex);

        if (taskItem == null)
            return false;

        bool bShouldShow = false;

        if (!m_bCheckDialog)
        {
            return bShouldShow;
        }

		// City trigger: the formation UI is open and the selected level equals nLocation.
		if(taskItem.nTrigerType == CityStoryTRIGERTYPE.CST_JIANGCHENG)
		{
            if (Singleton<UIManager>.Instance().IsUIOpen(FULLSCREENUI.UI_BUZHEN)
                && taskItem.nLocation == Singleton<GameGlobalData>.Instance().GetSelectedLevel())
            {
                bShouldShow = true;
            }
        }
        else if (taskItem.nTrigerType == CityStoryTRIGERTYPE.CST_ZERO)
        {
            if (isCloseToDestPos(taskItem) 
                && Singleton<UIManager>.Instance().IsUIOpen(FULLSCREENUI.UI_MAIN) 
                && !Singleton<UIManager>.Instance().IsUIOpen(FULLSCREENUI.UI_CONVERSATION))
            {
                bShouldShow = true;
            }
        }
        else if (taskItem.nTrigerType == CityStoryTRIGERTYPE.CST_BATTLE_BEAIVOR)
        {
            if (Singleton<SYSBattleSystem>.Instance().GetCurBattleDialogState() == SYSBattleSystem.BATTLE_CONVERSATION.BC_BATTLE_BEHAVOR_CONVERSATION
                && Singleton<GameGlobalData>.Instance().GetPlayerLocation().m_eType == ELocationType.LT_BattleScene
                && Singleton<SYSBattleSystem>.Instance().GetCurLevelID() == taskItem.nLocation)
            {
                bShouldShow = true;
            }
        }
        else if (taskItem.nTrigerType == CityStoryTRIGERTYPE.CST_BATTLE_RESULT_WIN || taskItem.nTrigerType == CityStoryTRIGERTYPE.CST_BATTLE_RESULT_WIN2)
        {
            if (Singleton<SYSBattleSystem>.Instance().GetCurBattleDialogState() == SYSBattleSystem.BATTLE_CONVERSATION.BC_BATTLE_END_CONVERSATION
                && Game.Instance().GetBattlefield().GetBattleResult() == EBattleResult.BR_RedSideWin
                && Singleton<GameGlobalData>.Instance().GetPlayerLocation().m_eType == ELocationType.LT_BattleScene
                && Singleton<SYSBattleSystem>.Instance().GetCurLevelID() == taskItem.nLocation)
            {
                bShouldShow = true;
            }
        }
        else if (taskItem.nTrigerType == CityStoryTRIGERTYPE.CST_BATTLE_RESULT_LOSE)
        {
            if (Singleton<SYSBattleSystem>.Instance().GetCurBattleDialogState() == SYSBattleSystem.BATTLE_CONVERSATION.BC_BATTLE_END_CONVERSATION
                && Game.Instance().GetBattlefield().GetBattleResult() != EBattleResult.BR_RedSideWin
                && Singleton<GameGlobalData>.Instance().GetPlayerLocation().m_eType == ELocationType.LT_BattleScene
                && Singleton<SYSBattleSystem>.Instance().GetCurLevelID() == taskItem.nLocation)
            {
                bShouldShow = true;
            }
        }

        return bShouldShow;
    }

	/// <summary>
	/// Sets kNPC to null when the current index has no story row.
	/// </summary>
	public void GetNextNpcByTask(out CSVNPC.Item kNPC)
	{
		int taskIndex = Singleton<SYSTaskSystem>.Instance().GetCurrentTaskIndex();
		CSVStory.Item taskItem = CSVStory.Instance().GetItem(taskIndex);
		if (taskItem == null)
		{
			kNPC = null;
			return;
		}

		kNPC = CSVNPC.Instance().GetItem(taskItem.nNextNPCID);
	}
	
	public void TaskFinished(int nFinished)
	{
        // These fixed story IDs fire SDK custom events one to five, whatever the save-anchor
        // setting.
        if (nFinished == 3)
        {
            Singleton<SdkInterface>.Instance().CallSdkMethod(SdkExtensionMethod.SdkCustomEvent1);
        }
        else if (nFinished == 19)
        {
            Singleton<SdkInterface>.Instance().CallSdkMethod(SdkExtensionMethod.SdkCustomEvent2);
        }
        else if (nFinished == 71)
        {
            Singleton<SdkInterface>.Instance().CallSdkMethod(SdkExtensionMethod.SdkCustomEvent3);
        }
        else if (nFinished == 108)
        {
            Singleton<SdkInterface>.Instance().CallSdkMethod(SdkExtensionMethod.SdkCustomEvent4);
        }
        else if (nFinished == 124)
        {
            Singleton<SdkInterface>.Instance().CallSdkMethod(SdkExtensionMethod.SdkCustomEvent5);
        }

		CSVStory.Item taskItem = CSVStory.Instance().GetItem(nFinished);
        // Broadcast before the index changes, so listeners get the index as it was when this was
        // called.
        MessageHelper.Broadcast<int>(MessageName.MN_StoryIDChanged, Singleton<SYSTaskSystem>.Instance().GetCurrentTaskIndex());

		// A save-anchor entry does not advance the index here; it moves when server data reaches
		// OnTaskDataUpdate, and m_bWaitingServer stays true until then.
		if(null != taskItem && taskItem.nSaveAnchor == 1)
		{
			// 暂停发包 等6秒内的任务
			if (m_nLastSendTask >= nFinished && Mathf.Abs(m_fLastSendTime - Time.time) < m_fSendInterval)
			{
				return;
			}

            CSTaskFinished op = new CSTaskFinished();
			op.prototype = 19;
			op.storyid = nFinished;
            Game.Instance().GetNetMsgSender().Send(op,ProtocolType.CS_TASK_FINISHED);
			m_bWaitingServer = true;
            MessageHelper.Broadcast<int>(MessageName.MN_StoryFinishMsgSend, nFinished);

            UnityEngine.Debug.Log(" -> save task id = " + nFinished);
            Singleton<DebugOutput>.Instance().Log(" -> save task id = " + nFinished);

			m_fLastSendTime = Time.time;
			m_nLastSendTask = nFinished;
        }
        else
        {
            // A non-anchor entry advances locally, then passed entries are skipped.
            m_nCurrentTaskIndex++;
            UpdateCurrentTaskIndex();
            Singleton<DebugOutput>.Instance().Log(" -> m_nCurrentTaskIndex++ = " + m_nCurrentTaskIndex);
        }     
	}
   
    /// <summary>
    /// Skips entries with nonzero nPass but stops on a save anchor even if it has passed. For
    /// example, 5 (passed, no anchor) then 6 (passed, anchor) stops at 6. It also stops when no row
    /// exists.
    /// </summary>
    void UpdateCurrentTaskIndex()
    {
        while (CSVStory.Instance().GetItem(Singleton<SYSTaskSystem>.Instance().GetCurrentTaskIndex()) != null
            && CSVStory.Instance().GetItem(Singleton<SYSTaskSystem>.Instance().GetCurrentTaskIndex()).nPass != 0)
        {
            if (CSVStory.Instance().GetItem(Singleton<SYSTaskSystem>.Instance().GetCurrentTaskIndex()).nSaveAnchor == 1)
            {
                UnityEngine.Debug.Log("receive current task id =" + m_nCurrentTaskIndex);
                return;
            }

            m_nCurrentTaskIndex++;
            UnityEngine.Debug.Log("receive current task id =" + m_nCurrentTaskIndex);
        }	

		// Runs only on the first call: a player without a valid avatar is sent to the
		// character-creation scene.
		if (isFirstCheck)
		{
			if(PlayerData.Instance().GetCharAvatarID() == SanguoDef.INVALID_CHARID)
			{
	            Game.Instance().LoadScene(ELevel.LVL_CharCreate, true, true);
			}
			isFirstCheck=false;
		}
		

    }

    /// <summary>
    /// Moves forward past entries that are not save anchors, unless the entry is an unpassed
    /// CST_ZERO one. It stops at the first save anchor, the first unpassed CST_ZERO entry, or the
    /// end of the table.
    /// </summary>
    public void CheckTaskIndexIsRight()
    {
        while (CSVStory.Instance().GetItem(Singleton<SYSTaskSystem>.Instance().GetCurrentTaskIndex()) != null)
        {
            CSVStory.Item item = CSVStory.Instance().GetItem(Singleton<SYSTaskSystem>.Instance().GetCurrentTaskIndex());
            if ((item.nTrigerType != CityStoryTRIGERTYPE.CST_ZERO || item.nPass != 0) && item.nSaveAnchor != 1)
            {
                m_nCurrentTaskIndex++;
                UnityEngine.Debug.Log("CheckTaskIndexIsRight receive current task id =" + m_nCurrentTaskIndex);
                continue;
            }
            else
            {
                UnityEngine.Debug.Log("CheckTaskIndexIsRight !!!!!!!!!!!!!!!!!!!!!!!!" + m_nCurrentTaskIndex);
                break;
            }
        }
   
    }

    public int GetTaskEnd()
    {
        return m_nTaskEnd;
    }

    public bool GetWaitingState()
    {
        return m_bWaitingServer;
    }

    /// <summary>
    /// -1 until server or local progress sets it; Clear restores -1.
    /// </summary>
    int m_nCurrentTaskIndex = -1;

    int m_nTaskEnd;

    bool m_bWaitingServer = false;
    /// <summary>
    /// m_fLastSendTime, m_nLastSendTask and m_fSendInterval hold the throttle state that
    /// TaskFinished checks before resending.
    /// </summary>
    float m_fLastSendTime = 0.0f;
    int m_nLastSendTask = -1;
    float m_fSendInterval = 6.0f;

    /// <summary>
    /// Passed to ShowUI and CloseUI for the dialog, and never changed in this class.
    /// </summary>
    bool m_bShowFrontUI = true;
}
