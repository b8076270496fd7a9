using System.Collections.Generic;
using sanguoprotocol;

/// <summary>
/// The soldier tech of the player (SCDataSoldiresTech) read against the tables: a CSVSoldier row per soldier type and
/// level (id (type + 1) * 100 + level), a CSVTechLevel row per soldier level, tech item and item level (id
/// (type + 1) * 1000 + soldier level * 100 + item * 10 + item level; Warrior.cs reads the type and soldier level back).
/// </summary>
public static class TechSystem
{
    /// <summary>The special attack type (nSpAtkType) of each soldier type.</summary>
    public static readonly int[] MiliSpAtkType = { 1, 2, 3 };

    private static readonly EZhanfa[] ms_kFirstZhanfa = { EZhanfa.ZF_Qiang_Min, EZhanfa.ZF_Gong_Min, EZhanfa.ZF_Qi_Min };

    private static SCDataSoldiresTech.Soldire Soldire(EMiliType eType)
    {
        SCDataSoldiresTech kTech = PlayerData.Instance().GetDataObject<SCDataSoldiresTech>(DataTypeIndex.DTI_Tech);
        return kTech == null || (int)eType >= kTech.soldires.Count ? null : kTech.soldires[(int)eType];
    }

    public static int GetSoldierLevel(EMiliType eType)
    {
        SCDataSoldiresTech.Soldire k = Soldire(eType);
        return k == null ? 0 : k.level;
    }

    public static int GetItemLevel(EMiliType eType, int nItem)
    {
        SCDataSoldiresTech.Soldire k = Soldire(eType);
        return k == null || nItem >= k.itemsLevel.Count ? 0 : k.itemsLevel[nItem];
    }

    public static int SoldierID(EMiliType eType, int nLevel)
    {
        return ((int)eType + 1) * 100 + nLevel;
    }

    public static int TechID(EMiliType eType, int nSoldierLevel, int nItem, int nLevel)
    {
        return ((int)eType + 1) * 1000 + nSoldierLevel * 100 + nItem * 10 + nLevel;
    }

    public static List<CSVSoldier.Item> GetPlayerSoldierUpgradePath(EMiliType eType)
    {
        return SoldierPath(eType, GetSoldierLevel(eType));
    }

    public static List<CSVSoldier.Item> GetFullSoldierUpgradePath(EMiliType eType)
    {
        return SoldierPath(eType, 99);
    }

    private static List<CSVSoldier.Item> SoldierPath(EMiliType eType, int nMaxLevel)
    {
        List<CSVSoldier.Item> kList = new List<CSVSoldier.Item>();
        foreach (CSVSoldier.Item k in CSVSoldier.Instance().m_kItems.Values)
        {
            if (k.id / 100 == (int)eType + 1 && k.id % 100 <= nMaxLevel)
            {
                kList.Add(k);
            }
        }
        return kList;
    }

    /// <summary>The next soldier level's row, null at the top.</summary>
    public static CSVSoldier.Item GetNextSoldierItem(EMiliType eType)
    {
        return CSVSoldier.Instance().GetItem(SoldierID(eType, GetSoldierLevel(eType) + 1));
    }

    /// <summary>Rows reached: those of lower soldier levels, and at the current one each item's rows up to its level.</summary>
    public static List<CSVTechLevel.Item> GetPlayerTechUpgradePath(EMiliType eType)
    {
        int nSoldier = GetSoldierLevel(eType);
        return GetFullTechUpgradePath(eType).FindAll(k => (k.id % 1000) / 100 < nSoldier
            || ((k.id % 1000) / 100 == nSoldier && k.id % 10 <= GetItemLevel(eType, (k.id % 100) / 10)));
    }

    public static List<CSVTechLevel.Item> GetFullTechUpgradePath(EMiliType eType)
    {
        List<CSVTechLevel.Item> kList = new List<CSVTechLevel.Item>();
        foreach (CSVTechLevel.Item k in CSVTechLevel.Instance().m_kItems.Values)
        {
            if (k.id / 1000 == (int)eType + 1)
            {
                kList.Add(k);
            }
        }
        return kList;
    }

    /// <summary>The row an upgrade of the item reaches, null at the top.</summary>
    public static CSVTechLevel.Item GetNextTechItem(EMiliType eType, int nItem)
    {
        return CSVTechLevel.Instance().GetItem(TechID(eType, GetSoldierLevel(eType), nItem, GetItemLevel(eType, nItem) + 1));
    }

    /// <summary>A tactic past its type's first opens with the soldier level: the second at level 2, the third at 3, ...</summary>
    public static bool IsOperationOpen(EMiliType eType, int nOperation)
    {
        return GetSoldierLevel(eType) >= nOperation - (int)ms_kFirstZhanfa[(int)eType] + 1;
    }

    /// <summary>Asks for a tech item upgrade (nItem &gt;= 0) or the soldier level upgrade (nItem -1); the tech changes with the reply.</summary>
    public static void ReqUpgrade(EMiliType eType, int nItem)
    {
        GameEvent kEvent = new GameEvent();
        kEvent.eventtype = (int)ProtocolType.CS_SOLDIRETECH_UPGRADE;
        kEvent.intparam.Add((int)eType);
        kEvent.intparam.Add(nItem);
        Game.Instance().GetNetMsgSender().Send(kEvent, ProtocolType.CS_SOLDIRETECH_UPGRADE);
    }
}
