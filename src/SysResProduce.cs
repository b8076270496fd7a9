using System.Collections.Generic;
using sanguoprotocol;

/// <summary>
/// The manor's production: rates by plot level and guard cards, upgrade prices, what is ready to harvest, and the
/// manor messages (harvests, plunders) shown on its screen.
/// </summary>
public class SysResProduce : Singleton<SysResProduce>
{
    /// <summary>Hours of production a plot stores before it stops.</summary>
    public const int ms_nStoreHours = 8;
    /// <summary>Ability points of a guard card per percent of extra production.</summary>
    const int ms_nAbilityPerPercent = 10;

    public List<string> m_ResMsgList = new List<string>();
    public int m_nResMsgDirtyflag;

    public SysResProduce()
    {
        MessageDispatcher.Instance().RegeditEventFunc((int)ProtocolType.CS_RES_PRODUCE_GET_RES, OnHarvest);
    }

    /// <summary>The harvest answer (unit index, resource got, unexpected part, event flag): logged and shown on the manor screen.</summary>
    void OnHarvest()
    {
        GameEvent kEvent = PlayerData.Instance().GetGameEvent();
        if (kEvent.intparam.Count < 4)
        {
            return;
        }
        AddResMsg(ConstString.ResourceProduce + " +" + kEvent.intparam[1]);
        MessageHelper.Broadcast<int, int, int, int>(MessageName.MN_HandlerEventHarvestRes, kEvent.intparam[0], kEvent.intparam[1], kEvent.intparam[2], kEvent.intparam[3]);
    }

    public void AddResMsg(string strMsg)
    {
        m_ResMsgList.Add(strMsg);
        ++m_nResMsgDirtyflag;
    }

    /// <summary>Production per minute of one plot at a level.</summary>
    public int GetLevelResProduceRate(int nLevel)
    {
        CSVResProductConfig.Item kConfig = CSVResProductConfig.Instance().GetItem(0);
        return kConfig == null ? 0 : kConfig.nLevelRate * nLevel;
    }

    /// <summary>
    /// Production per minute of one plot (or of all open plots for a negative index), raised by the guard cards'
    /// intelligence and force when bWithWarrior.
    /// </summary>
    public int GetResProduceRate(int nUnitIndex, bool bWithWarrior)
    {
        SCResourceProduceAsset kData = PlayerData.Instance().GetDataObject<SCResourceProduceAsset>(DataTypeIndex.DTI_Res);
        if (kData == null)
        {
            return 0;
        }
        int nRate = 0;
        for (int i = 0; i < kData.arrUnit.Count; ++i)
        {
            if ((nUnitIndex < 0 || nUnitIndex == i) && kData.arrUnit[i].bValid != 0)
            {
                nRate += GetLevelResProduceRate(kData.arrUnit[i].iLevel);
            }
        }
        if (bWithWarrior)
        {
            int nZhili = 0, nWuli = 0;
            Dictionary<ECardBonusType, int> kBonus = null;
            Singleton<SYSCardSystem>.Instance().GetCardAbility(kData.giud2, null, ECardAbility.CA_Zhili, out nZhili, SYSCardSystem.ExceptTroopAbilityBonusType, ref kBonus);
            Singleton<SYSCardSystem>.Instance().GetCardAbility(kData.giud3, null, ECardAbility.CA_Wuli, out nWuli, SYSCardSystem.ExceptTroopAbilityBonusType, ref kBonus);
            nRate += nRate * (GetWarriorPercent(nZhili) + GetWarriorPercent(nWuli)) / 100;
        }
        return nRate;
    }

    public int GetWarriorPercent(int nAbility)
    {
        return nAbility / ms_nAbilityPerPercent;
    }

    public string GetWarriorNumText(int nAbility)
    {
        return nAbility.ToString();
    }

    public string GetWarriorLevelText(int nAbility)
    {
        return "(+" + GetWarriorPercent(nAbility) + "%)";
    }

    /// <summary>The price of raising a plot from a level: the plot's opening price times the next level.</summary>
    public void GetUnitUpgradePayInfo(int nUnitID, int nLevel, out int nPayMode, out int nMoney, out int nCardSoul)
    {
        CSVResProductUnit.Item kItem = CSVResProductUnit.Instance().GetItem(nUnitID);
        nPayMode = kItem == null ? 0 : kItem.nPayMode;
        nMoney = kItem == null ? 0 : kItem.nMoney * (nLevel + 1);
        nCardSoul = kItem == null ? 0 : kItem.nCardSoul * (nLevel + 1);
    }

    /// <summary>What an open plot holds now: its rate times the minutes since its last harvest, up to ms_nStoreHours of it.</summary>
    public int GetUnitRes(int nUnitIndex)
    {
        SCResourceProduceAsset kData = PlayerData.Instance().GetDataObject<SCResourceProduceAsset>(DataTypeIndex.DTI_Res);
        if (kData == null || nUnitIndex < 0 || nUnitIndex >= kData.arrUnit.Count || kData.arrUnit[nUnitIndex].bValid == 0)
        {
            return 0;
        }
        int nRate = GetResProduceRate(nUnitIndex, false);
        int nMinutes = Singleton<UT_TimeSystem>.Instance().GetServerTimeSpan((ulong)kData.arrUnit[nUnitIndex].lastgettime) / 60;
        return System.Math.Max(0, System.Math.Min(nRate * nMinutes, nRate * 60 * ms_nStoreHours));
    }

    public bool IsHaveCanHarvestRes()
    {
        SCResourceProduceAsset kData = PlayerData.Instance().GetDataObject<SCResourceProduceAsset>(DataTypeIndex.DTI_Res);
        for (int i = 0; kData != null && i < kData.arrUnit.Count; ++i)
        {
            if (GetUnitRes(i) > 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>The manor wants the player: something is ready to harvest.</summary>
    public bool IsEventHandler()
    {
        return IsHaveCanHarvestRes();
    }

    public void ReqHarvest(int nUnitIndex)
    {
        GameEvent kEvent = new GameEvent();
        kEvent.eventtype = (int)ProtocolType.CS_RES_PRODUCE_GET_RES;
        kEvent.intparam.Add(nUnitIndex);
        Game.Instance().GetNetMsgSender().Send(kEvent, ProtocolType.CS_RES_PRODUCE_GET_RES);
    }
}
