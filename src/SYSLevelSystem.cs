/*
 * Keeps the client's copy of a per-entry Tuitu reward status list and turns level and challenge
 * broadcasts into text. Init wires two game events and two broadcast parsers. A status-change
 * event writes the new value into PlayerData and raises its dirty counter. The next Update then
 * sees that counter differ from its cached copy and reloads the list that GetStatusByID reads. The
 * last changed id and status are held, with a boolean flag, until ResetDirtyFlag clears them.
 */
using ProtoBuf;
using sanguoprotocol;
using System;
using System.Collections.Generic;

public class SYSLevelSystem : Singleton<SYSLevelSystem>
{
    /// <summary>
    /// Set by OnStatusChange, read through GetDirtyFlag and cleared by ResetDirtyFlag. It is
    /// separate from the counter copy in m_nDirtyFlag.
    /// </summary>
    private bool m_bDirtyFlag;
    /// <summary>
    /// Copy of PlayerData's DTI_TuituReward dirty counter at the last successful reload. It starts
    /// at -1, so the first Update reloads unless that counter is also -1.
    /// </summary>
    private int m_nDirtyFlag = -1;
    private int m_nID = -1;
    private int m_nStatus = -1;

    private List<int> m_lnStatus = new List<int>();

    /// <summary>
    /// Event ids 10 and 12 match the eventtype checks in OnStatusChange and OnShopEvent. Broadcast
    /// ids 4001 and 3001 match the id checks in LevelParser and ChallengeParser.
    /// </summary>
    public void Init()
    {
        MessageDispatcher.Instance().RegeditEventFunc(10, new MessageDispatcher.GameEventFunc(this.OnStatusChange));
        MessageDispatcher.Instance().RegeditEventFunc(12, new MessageDispatcher.GameEventFunc(this.OnShopEvent));
        Singleton<SYSBroadcastSystem>.Instance().RegisterParseFunc(4001, new SYSBroadcastSystem.BroadcastParseFunc(this.LevelParser));
        Singleton<SYSBroadcastSystem>.Instance().RegisterParseFunc(3001, new SYSBroadcastSystem.BroadcastParseFunc(this.ChallengeParser));
    }

    /// <summary>
    /// Expects exactly one string and one int, the map id. The first CSVLevel row with that nMap
    /// supplies the chapter id, plus a normal or hero label from nTaskGroupID 0 or 1. Any other
    /// group id returns false. When no row matches, the method still returns true with strOutput
    /// left null.
    /// </summary>
    public bool LevelParser(int nBroadcastID, List<string> strParam, List<int> intParam, out string strOutput)
    {
        strOutput = null;
        if (nBroadcastID != 4001)
        {
            return false;
        }
        if (strParam.Count != 1)
        {
            return false;
        }
        if (intParam.Count != 1)
        {
            return false;
        }
        int key = intParam[0];
        string data = strParam[0];
        string src = UTF8String.BroadcastFormatter(EBroadcastType.EB_Level);
        CSVLevel.Item item = null;
        foreach (KeyValuePair<int, CSVLevel.Item> m in CSVLevel.Instance().m_kItems)
        {
            item = m.Value;
            if (item.nMap == key)
            {
                string levelType = null;
                if (item.nTaskGroupID == 0)
                {
                    levelType = ConstString.LevelNormal;
                }
                else
                {
                    if (item.nTaskGroupID != 1)
                    {
                        return false;
                    }
                    levelType = ConstString.LevelHero;
                }
                // The broadcast string fills {0}, the chapter id {1} and the level label {2} of
                // the format text.
                strOutput = string.Format(src, data, item.strChapterID, levelType);
                break;
            }
        }
        return true;
    }

    /// <summary>
    /// The int is a CSVLevelBossBattle id, and its nSubLevel5 names the CSVLevel row whose section
    /// name fills {1}. The string parameter fills {0}. If either lookup fails, the method returns
    /// false.
    /// </summary>
    public bool ChallengeParser(int nBroadcastID, List<string> strParam, List<int> intParam, out string strOutput)
    {
        strOutput = null;
        if (nBroadcastID != 3001)
        {
            return false;
        }
        if (strParam.Count != 1)
        {
            return false;
        }
        if (intParam.Count != 1)
        {
            return false;
        }
        int key = intParam[0];
        string data = strParam[0];
        string src = UTF8String.BroadcastFormatter(EBroadcastType.EB_Challenge);
        CSVLevelBossBattle.Item item = null;
        item = CSVLevelBossBattle.Instance().GetItem(key);
        if (item == null)
        {
            return false;
        }
        CSVLevel.Item item2 = null;
        item2 = CSVLevel.Instance().GetItem(item.nSubLevel5);
        if (item2 == null)
        {
            return false;
        }
        strOutput = string.Format(src, data, item2.strSectionName);
        return true;
    }

    /// <summary>
    /// Polls PlayerData's dirty counter rather than reacting to events. The list is nulled before
    /// reloading so that, when the data object is missing, GetStatusByID answers -1. In that case
    /// the cached counter is not updated, so the next Update tries again.
    /// </summary>
    public void Update()
    {
        if (m_nDirtyFlag != PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_TuituReward))
        {
            m_lnStatus = null;
            SCTuituRewardAsset dataObject = PlayerData.Instance().GetDataObject<SCTuituRewardAsset>(DataTypeIndex.DTI_TuituReward);
            if (dataObject == null)
            {
                return;
            }
            m_lnStatus = dataObject.status;
            m_nDirtyFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_TuituReward);
        }
    }

    public void Exit()
    {
        MessageDispatcher.Instance().UnRegeditEventFunc(10, new MessageDispatcher.GameEventFunc(this.OnStatusChange));
        MessageDispatcher.Instance().UnRegeditEventFunc(12, new MessageDispatcher.GameEventFunc(this.OnShopEvent));
    }

    public bool GetDirtyFlag()
    {
        return m_bDirtyFlag;
    }

    /// <summary>
    /// Besides clearing the flag, this resets the last changed id and status to -1.
    /// GetLatestChangedID and GetLatestChangedStatus then report -1 until the next status event.
    /// </summary>
    public void ResetDirtyFlag()
    {
        if (m_bDirtyFlag)
        {
            m_bDirtyFlag = false;
        }
        m_nID = -1;
        m_nStatus = -1;
    }

    public int GetLatestChangedID()
    {
        return m_nID;
    }

    public int GetLatestChangedStatus()
    {
        return m_nStatus;
    }

    /// <summary>
    /// Out-of-range IDs return -1. The list can be null after Update, in which case -1 is also
    /// returned.
    /// </summary>
    public int GetStatusByID(int id)
    {
        if (m_lnStatus != null && id >= 0 && id < m_lnStatus.Count)
        {
            return m_lnStatus[id];
        }
        return -1;
    }

    /// <summary>
    /// Event 10 carries two ints, an index into the status list and its new value; for example, [3,
    /// 2] sets status[3] to 2. Events with another parameter count, or an index not below the list
    /// size, are ignored.
    /// </summary>
    private void OnStatusChange()
    {
        SCTuituRewardAsset dataObject = PlayerData.Instance().GetDataObject<SCTuituRewardAsset>(DataTypeIndex.DTI_TuituReward);
        if (dataObject == null)
        {
            return;
        }
        GameEvent gameEvent = PlayerData.Instance().GetGameEvent();
        if (gameEvent.eventtype != 10)
        {
            return;
        }

        if (gameEvent.intparam.Count != 2 || gameEvent.intparam[0] >= dataObject.status.Count)
        {
            return;
        }
        int num = gameEvent.intparam[0];
        int num2 = gameEvent.intparam[1];
        dataObject.status[num] = num2;
        // Writing the object back and raising the counter makes the next Update reload m_lnStatus
        // from it.
        PlayerData.Instance().SetDataObject(DataTypeIndex.DTI_TuituReward, dataObject);
        PlayerData.Instance().IncreaseDirtyFlag(DataTypeIndex.DTI_TuituReward);
        // Records the change for code that polls GetDirtyFlag and then reads the latest id and
        // status.
        m_nID = num;
        m_nStatus = num2;
        m_bDirtyFlag = true;
    }

    /// <summary>
    /// The first int of event 12 is passed on as the MN_ClearMoneyState message argument.
    /// </summary>
    private void OnShopEvent()
    {
        GameEvent gameEvent = PlayerData.Instance().GetGameEvent();
        if (gameEvent.eventtype != 12)
        {
            return;
        }
        int arg = gameEvent.intparam[0];
        MessageHelper.Broadcast<int>(MessageName.MN_ClearMoneyState, arg);
    }

    /// <summary>
    /// Each of the five warrior slots adds twice the sum of force, intelligence and troops, with
    /// the cast to int applied before doubling. For example, 10.6 + 20.2 + 30.5 = 61.3 becomes 61
    /// and adds 122. Slots with no CSVLevelWarriors row add nothing, and an unknown level gives 0.
    /// </summary>
    public int GetLevelNPCZhanli(int iLevel)
    {
        CSVLevel.Item item = CSVLevel.Instance().GetItem(iLevel);
        if (item == null)
        {
            return 0;
        }

        int res = 0;
        CSVLevelWarriors.Item warrior;

        // 0
        warrior = CSVLevelWarriors.Instance().GetItem(item.nWarrior0);
        if (warrior != null)
        {
            res += (int)(warrior.fForce + warrior.fIntelligence + warrior.fTroops) * 2;
        }

        // 1
        warrior = CSVLevelWarriors.Instance().GetItem(item.nWarrior1);
        if (warrior != null)
        {
            res += (int)(warrior.fForce + warrior.fIntelligence + warrior.fTroops) * 2;
        }

        // 2
        warrior = CSVLevelWarriors.Instance().GetItem(item.nWarrior2);
        if (warrior != null)
        {
            res += (int)(warrior.fForce + warrior.fIntelligence + warrior.fTroops) * 2;
        }

        // 3
        warrior = CSVLevelWarriors.Instance().GetItem(item.nWarrior3);
        if (warrior != null)
        {
            res += (int)(warrior.fForce + warrior.fIntelligence + warrior.fTroops) * 2;
        }

        // 4
        warrior = CSVLevelWarriors.Instance().GetItem(item.nWarrior4);
        if (warrior != null)
        {
            res += (int)(warrior.fForce + warrior.fIntelligence + warrior.fTroops) * 2;
        }

        return res;
    }
}
