using System.Collections.Generic;
using sanguoprotocol;

/// <summary>
/// Keeps the troop plans that the server sends back, by plan index, with a change counter.
/// </summary>
public class SYSBuduiSystem : Singleton<SYSBuduiSystem>
{
    public static int m_nQueryPlan;
    private Dictionary<int, SCDataTroops> m_kPlanTroops = new Dictionary<int, SCDataTroops>();
    private int m_nDirty;
    private int m_nUsingPlan;

    /// <summary>The reply to a plan change (OnReqChangePlan): the queried plan is now in use.</summary>
    public void OnSCPlanTroop()
    {
        m_kPlanTroops[m_nQueryPlan] = PlayerData.Instance().GetDataObject<SCDataTroops>(DataTypeIndex.DTI_PlanBudui);
        m_nUsingPlan = m_nQueryPlan;
        m_nDirty++;
    }

    /// <summary>The plan in use is the live troop data; another plan is as it was when last left, null if never used.</summary>
    public SCDataTroops GetTroopData(int nPlan)
    {
        if (nPlan == m_nUsingPlan)
        {
            return PlayerData.Instance().GetDataObject<SCDataTroops>(DataTypeIndex.DTI_Troops);
        }
        SCDataTroops kTroops;
        m_kPlanTroops.TryGetValue(nPlan, out kTroops);
        return kTroops;
    }

    public int GetUsingPlan()
    {
        return m_nUsingPlan;
    }

    /// <summary>Asks the server to put plan nPlan in use; the plan left keeps a copy of its troops here.</summary>
    public void OnReqChangePlan(int nPlan)
    {
        SCDataTroops kCur = PlayerData.Instance().GetDataObject<SCDataTroops>(DataTypeIndex.DTI_Troops);
        if (kCur != null)
        {
            m_kPlanTroops[m_nUsingPlan] = ProtoBuf.Serializer.DeepClone(kCur);
        }
        m_nQueryPlan = nPlan;
        SendEvent(ProtocolType.CS_PLAN_TROOPS, nPlan);
    }

    /// <summary>The zhanli level that opens plan nPlan: the first CSVZhanliLevel row whose troop limit exceeds it; 0 (no lock) if none.</summary>
    public int GetLimitZhanli(int nPlan)
    {
        foreach (CSVZhanliLevel.Item kItem in CSVZhanliLevel.Instance().m_kItems.Values)
        {
            if (kItem.nTroopLimit > nPlan)
            {
                return kItem.id;
            }
        }
        return 0;
    }

    private static void SendEvent(ProtocolType eType, params int[] kParams)
    {
        GameEvent kEvent = new GameEvent();
        kEvent.eventtype = (int)eType;
        kEvent.intparam.AddRange(kParams);
        Game.Instance().GetNetMsgSender().Send(kEvent, eType);
    }

    private static SCDataTroops Troops()
    {
        return PlayerData.Instance().GetDataObject<SCDataTroops>(DataTypeIndex.DTI_Troops);
    }

    public static int GetChiefGUID(int nTroopIndex)
    {
        SCDataTroops kTroops = Troops();
        return kTroops == null || nTroopIndex < 0 || nTroopIndex >= kTroops.troops.Count ? SYSCardSystem.INVALID_GUID : kTroops.troops[nTroopIndex].commandercardguid;
    }

    private static Card GetChiefCard(int nTroopIndex)
    {
        return Singleton<SYSCardSystem>.Instance().FindOneCard(GetChiefGUID(nTroopIndex));
    }

    public static bool HasValidWarriorInPosition(int nTroopIndex)
    {
        return GetChiefCard(nTroopIndex) != null;
    }

    public static int GetWarriorCountInTroop()
    {
        int n = 0;
        for (int i = 0; Troops() != null && i < Troops().troops.Count; i++)
        {
            n += HasValidWarriorInPosition(i) ? 1 : 0;
        }
        return n;
    }

    public static EMiliType GetTroopMilitype(int nTroopIndex)
    {
        Card kCard = GetChiefCard(nTroopIndex);
        return kCard == null ? EMiliType.MT_QiangBing : kCard.Militype();
    }

    public static string GetTroopName_UTF_8(int nTroopIndex)
    {
        Card kCard = GetChiefCard(nTroopIndex);
        return kCard == null ? string.Empty : kCard.Name();
    }

    public static int GetChiefCardQuality(int nTroopIndex)
    {
        Card kCard = GetChiefCard(nTroopIndex);
        return kCard == null ? 0 : kCard.Quality();
    }

    /// <summary>A card's ability with every bonus.</summary>
    public static int GetWarriorAbility(int nGuid, ECardAbility eAbility)
    {
        int n;
        Singleton<SYSCardSystem>.Instance().GetCardAbility(nGuid, null, eAbility, out n, null, 0);
        return n;
    }

    /// <summary>The guid of the troop chief with the most combat strength, -1 if no troop has one.</summary>
    public static int GetMaxZhanliGuiIDInTroops()
    {
        int nGuid = -1;
        int nMax = int.MinValue;
        for (int i = 0; Troops() != null && i < Troops().troops.Count; i++)
        {
            if (HasValidWarriorInPosition(i) && GetWarriorAbility(GetChiefGUID(i), ECardAbility.CA_Zhanli) > nMax)
            {
                nGuid = GetChiefGUID(i);
                nMax = GetWarriorAbility(nGuid, ECardAbility.CA_Zhanli);
            }
        }
        return nGuid;
    }

    /// <summary>The skill slot bitmasks of the open troops (bit j: the troop's chief casts in slot j).</summary>
    public static List<int> GetTroopPriority()
    {
        List<int> kList = new List<int>();
        int nLimit = PlayerData.Instance().GetIndexLimitValue((int)TROOP_DATA_INDEX.TDI_MAX_NUM_TROOP);
        for (int i = 0; Troops() != null && i < nLimit && i < Troops().troops.Count; i++)
        {
            kList.Add(Troops().troops[i].SkillPriority);
        }
        return kList;
    }

    /// <summary>Asks to put card nGuid (0: none) in role eRole of troop nTroopIndex; the troops change with the reply.</summary>
    public static void SaveAndSend_TroopsRoleChanged(int nTroopIndex, ETroopRoles eRole, int nGuid)
    {
        if (nTroopIndex < 0)
        {
            return;
        }
        SendEvent(ProtocolType.CS_TROOPS_ROLE_CHANGED, nTroopIndex, (int)eRole, nGuid);
    }

    /// <summary>Keeps the troops' grid positions (fractions of the grid) and sends them with the tactics.</summary>
    public static void SaveAndSend_TroopsBuzhenInfo(UnityEngine.Vector2[] kPos)
    {
        SCDataTroops kTroops = Troops();
        if (kTroops == null)
        {
            return;
        }
        for (int i = 0; i < kPos.Length && i < kTroops.troops.Count; i++)
        {
            if (HasValidWarriorInPosition(i))
            {
                kTroops.troops[i].fx = kPos[i].x;
                kTroops.troops[i].fy = kPos[i].y;
            }
        }
        Game.Instance().GetNetMsgSender().Send(kTroops, ProtocolType.CS_TROOPS_BUZHEN_INFO);
    }

    /// <summary>Keeps one skill slot bitmask per troop and sends them for the battle type.</summary>
    public static void SaveAndSendSkillConfig(EBattleType eType, List<int> kFlags)
    {
        SCDataTroops kTroops = Troops();
        for (int i = 0; kTroops != null && i < kFlags.Count && i < kTroops.troops.Count; i++)
        {
            kTroops.troops[i].SkillPriority = kFlags[i];
        }
        List<int> kParams = new List<int> { (int)eType };
        kParams.AddRange(kFlags);
        SendEvent(ProtocolType.CS_SKILL_CONFIG, kParams.ToArray());
    }

    /// <summary>The move path of a tactic (CSVZhanfa.nPath), 0 when the tactic is unknown.</summary>
    public static int GetPathID(int nMiliType, int nZhanfa)
    {
        CSVZhanfa.Item kItem = CSVZhanfa.Instance().GetItem(nZhanfa);
        return kItem == null ? 0 : kItem.nPath;
    }

    public int GetDirty()
    {
        return m_nDirty;
    }

    /// <summary>The troop a card leads, else null.</summary>
    public static SCDataTroops.OneTroop GetOneTroop(int nCommanderGuid)
    {
        SCDataTroops kTroops = PlayerData.Instance().GetDataObject<SCDataTroops>(DataTypeIndex.DTI_Troops);
        if (kTroops == null || kTroops.troops == null || nCommanderGuid == SYSCardSystem.INVALID_GUID)
        {
            return null;
        }
        return kTroops.troops.Find(t => t.commandercardguid == nCommanderGuid);
    }

    /// <summary>What the retinue card in the role for an ability (forward: force, counsellor: intelligence,
    /// assistant: troops) adds to its commander: its own stat times its quality's CSVCommanderSuicongBonus.</summary>
    public static float RetinueBonus(int nCommanderGuid, ECardAbility eAbility)
    {
        SCDataTroops.OneTroop t = GetOneTroop(nCommanderGuid);
        if (t == null)
        {
            return 0f;
        }
        int nGuid = eAbility == ECardAbility.CA_Wuli ? t.xianfengcardguid : eAbility == ECardAbility.CA_Zhili ? t.junshicardguid : eAbility == ECardAbility.CA_Bingli ? t.fujiangcardguid : SYSCardSystem.INVALID_GUID;
        Card kCard = Singleton<SYSCardSystem>.Instance().FindOneCard(nGuid);
        CSVCommanderSuicongBonus.Item kItem = kCard == null ? null : CSVCommanderSuicongBonus.Instance().GetItem(kCard.Quality());
        return kItem == null ? 0f : Singleton<SYSCardSystem>.Instance().SelfStat(kCard, eAbility) * kItem.fBonus;
    }

    /// <summary>The passive skills a card has.</summary>
    public static void GetCardAttrs(int nGuid, List<int> kPassives)
    {
        Card kCard = Singleton<SYSCardSystem>.Instance().FindOneCard(nGuid);
        if (kCard != null)
        {
            Singleton<SYSCardSystem>.Instance().GetCardAttrs(kCard.GetCsvId(), kPassives);
        }
    }

    /// <summary>Combat strength of all troop commanders, with every bonus.</summary>
    public static int GetTotalBattleWarriorZhanli()
    {
        SCDataTroops kTroops = PlayerData.Instance().GetDataObject<SCDataTroops>(DataTypeIndex.DTI_Troops);
        int nTotal = 0;
        for (int i = 0; kTroops != null && kTroops.troops != null && i < kTroops.troops.Count; i++)
        {
            int n;
            Singleton<SYSCardSystem>.Instance().GetCardAbility(kTroops.troops[i].commandercardguid, null, ECardAbility.CA_Zhanli, out n, null, 0);
            nTotal += n;
        }
        return nTotal;
    }
}
