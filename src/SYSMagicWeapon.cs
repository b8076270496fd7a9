using System.Collections.Generic;
using System.IO;
using sanguoprotocol;
using UnityEngine;

/// <summary>
/// The player's magic weapons and weapon materials, the weapon rules read from the tables (enhance
/// bonus, ultra skill levels, smriti, fuse) and the weapon requests.
/// </summary>
public class SYSMagicWeapon : Singleton<SYSMagicWeapon>
{
    public const int INVALID_GUID = 0;
    // A smriti costs, per enhance level moved, this many smriti reels and diamonds.
    public const int SMRITI_REEL_PER_LEV = 1;
    public const int SMRITI_DIAMOND_PER_LEV = 10;
    public const int ULTRA_COUNT = 3;

    /// <summary>The attributes of the enhance table's three columns per weapon kind.</summary>
    public static class EnhanceAttr
    {
        public const int EHA_Wuli = 1;
        public const int EHA_Zhili = 2;
        public const int EHA_EnergyMax = 3;
    }

    private Dictionary<int, MagicWeapon> m_kWeapons = new Dictionary<int, MagicWeapon>();
    private Dictionary<int, int> m_kMaterials = new Dictionary<int, int>();

    /// <summary>Registers the weapon replies; once, before the log-in.</summary>
    public void Init()
    {
        foreach (ProtocolType e in new ProtocolType[] { ProtocolType.SC_MWEAPON_SYNC_WEAPON, ProtocolType.SC_MWEAPON_ADD,
            ProtocolType.SC_MWEAPON_ENHANCE, ProtocolType.SC_MWEAPON_SMRITI, ProtocolType.SC_MWEAPON_UPGRADE })
        {
            MessageDispatcher.Instance().RegeditMsgFunc((int)e, OnWeapons);
        }
        MessageDispatcher.Instance().RegeditMsgFunc((int)ProtocolType.SC_MWEAPON_SYNC_MATERIAL, OnMaterials);
    }

    private void OnWeapons(int iMsgType, MemoryStream kStream)
    {
        SCMagicWeapons kMsg = NetReciever.m_kSerializer.Deserialize(kStream, null, typeof(SCMagicWeapons)) as SCMagicWeapons;
        if (kMsg == null)
        {
            return;
        }
        if (iMsgType == (int)ProtocolType.SC_MWEAPON_SYNC_WEAPON)
        {
            m_kWeapons.Clear();
        }
        foreach (OneMagicWeapon kOne in kMsg.weapons)
        {
            m_kWeapons[kOne.guid] = new MagicWeapon(kOne);
        }
        foreach (int nGuid in kMsg.delguids)
        {
            m_kWeapons.Remove(nGuid);
        }
        PlayerData.Instance().IncreaseDirtyFlag(DataTypeIndex.DTI_MagicWeapon);
    }

    /// <summary>The materials held, as (material id, count) pairs.</summary>
    private void OnMaterials(int iMsgType, MemoryStream kStream)
    {
        GameEvent kMsg = NetReciever.m_kSerializer.Deserialize(kStream, null, typeof(GameEvent)) as GameEvent;
        for (int i = 0; kMsg != null && i + 1 < kMsg.intparam.Count; i += 2)
        {
            m_kMaterials[kMsg.intparam[i]] = kMsg.intparam[i + 1];
        }
        PlayerData.Instance().IncreaseDirtyFlag(DataTypeIndex.DTI_MagicWeaponMaterial);
    }

    public Dictionary<int, MagicWeapon> GetMagicWeaponList()
    {
        return m_kWeapons;
    }

    public MagicWeapon GetMagicWeapon(int nGuid)
    {
        MagicWeapon kWeapon;
        m_kWeapons.TryGetValue(nGuid, out kWeapon);
        return kWeapon;
    }

    public int GetMaterialValue(int nMaterialId)
    {
        int n;
        m_kMaterials.TryGetValue(nMaterialId, out n);
        return n;
    }

    /// <summary>A weapon from its message; null for none.</summary>
    public MagicWeapon ParseWeapon(OneMagicWeapon kOne)
    {
        return kOne == null ? null : new MagicWeapon(kOne);
    }

    /// <summary>The icon of a weapon type (1 to 5).</summary>
    public string GetTypeIcon(int nType)
    {
        return "Common/WeaponType/weapon_type_" + nType;
    }

    public static UIMagicWeapon GetUIWeaponIcon()
    {
        return ResourceMgr.SyncLoadResource("UI/UIWeaponIconPrefab").GetComponent<UIMagicWeapon>();
    }

    public static UIMagicWeapon GetUIWeapon()
    {
        return GetUIWeaponIcon();
    }

    static void Send(ProtocolType eType, params int[] kParams)
    {
        GameEvent kMsg = new GameEvent();
        kMsg.intparam.AddRange(kParams);
        Game.Instance().GetNetMsgSender().Send(kMsg, eType);
    }

    public void Enhance(int nGuid)
    {
        Send(ProtocolType.CS_MWEAPON_ENHANCE, nGuid);
    }

    /// <summary>Feeds the material weapon to the weapon (CS_MWEAPON_UPGRADE).</summary>
    public void Fuse(int nGuid, int nMaterialGuid)
    {
        Send(ProtocolType.CS_MWEAPON_UPGRADE, nGuid, nMaterialGuid);
    }

    /// <summary>Moves the enhance levels between the two weapons (MagicWeaponSmriti).</summary>
    public void OnReqSmritiWeapon(int nGuidL, int nGuidR)
    {
        Send(ProtocolType.CS_MWEAPON_SMRITI, nGuidL, nGuidR);
    }

    /// <summary>nIndex is the troop slot (0 to 4).</summary>
    public void EquipWeapon(int nIndex, int nGuid)
    {
        Send(ProtocolType.CS_TROOPS_MWEAPON_EUIP, nIndex, nGuid);
    }

    public void DequipWeapon(int nIndex)
    {
        Send(ProtocolType.CS_TROOPS_MWEAPON_EUIP, nIndex, INVALID_GUID);
    }

    /// <summary>The weapon of the troop that the card leads; INVALID_GUID for none.</summary>
    public int GetCardEquipedWeapon(int nCardGuid)
    {
        SCDataTroops.OneTroop kTroop = SYSBuduiSystem.GetOneTroop(nCardGuid);
        return kTroop != null ? kTroop.magicweaponguid : INVALID_GUID;
    }

    /// <summary>The troop slot that has the weapon; -1 for none.</summary>
    public int GetMagicWeaponPosition(int nGuid)
    {
        SCDataTroops kTroops = PlayerData.Instance().GetDataObject<SCDataTroops>(DataTypeIndex.DTI_Troops);
        return kTroops == null || nGuid == INVALID_GUID ? -1 : kTroops.troops.FindIndex(t => t.magicweaponguid == nGuid);
    }

    /// <summary>What an enhance level adds to an attribute (EnhanceAttr) of a weapon kind; 0 at level 0.</summary>
    public int GetEnhanceSingleAttr(int nType, int nAttr, int nLev)
    {
        CSVMagicWeaponEnhance.Item kItem = CSVMagicWeaponEnhance.Instance().GetItem(nLev);
        if (kItem == null || nAttr < 1 || nAttr > 3)
        {
            return 0;
        }
        int[] kArr = nType == 1 ? kItem.arrKnife : nType == 2 ? kItem.arrSword : nType == 3 ? kItem.arrSpear
            : nType == 4 ? kItem.arrBow : nType == 5 ? kItem.arrFdFan : kItem.arrCommon;
        return kArr[nAttr - 1];
    }

    /// <summary>The highest base attributes of a CSVMagicWeaponAttr row ("force|intelligence|troops").</summary>
    public void GetBaseAttrMax(int nAttrLootID, out int nWuli, out int nZhili, out int nBingli)
    {
        CSVMagicWeaponAttr.Item kItem = CSVMagicWeaponAttr.Instance().GetItem(nAttrLootID);
        string[] kArr = kItem != null ? kItem.strBaseAttr.Split('|') : new string[0];
        int.TryParse(kArr.Length > 0 ? kArr[0] : "", out nWuli);
        int.TryParse(kArr.Length > 1 ? kArr[1] : "", out nZhili);
        int.TryParse(kArr.Length > 2 ? kArr[2] : "", out nBingli);
    }

    /// <summary>The formula's bonus for a card it names (each attribute + fAddAttr); 0 for another card.</summary>
    public void GetAddAttrsWithOutEnhance(int nCardCsvId, int nFormulaID, out float fAddAttr, out int nExclusiveWuli, out int nExclusiveZhili)
    {
        CSVMagicWeaponFormula.Item kItem = CSVMagicWeaponFormula.Instance().GetItem(nFormulaID);
        int i = kItem == null || nCardCsvId == 0 ? -1 : System.Array.IndexOf(kItem.arrTargets, nCardCsvId);
        fAddAttr = i >= 0 ? kItem.arrBaseEnhance[i] : 0f;
        nExclusiveWuli = (int)fAddAttr;
        nExclusiveZhili = (int)fAddAttr;
    }

    /// <summary>The passive skill of the same kind as nId at level nLev; null for none.</summary>
    public CSVPassiveSkill.Item GetSkill(int nId, int nLev)
    {
        CSVPassiveSkill.Item kBase = CSVPassiveSkill.Instance().GetItem(nId);
        if (kBase == null)
        {
            return null;
        }
        foreach (CSVPassiveSkill.Item k in CSVPassiveSkill.Instance().m_kItems.Values)
        {
            if (k.nType == kBase.nType && k.nLevel == nLev)
            {
                return k;
            }
        }
        return null;
    }

    /// <summary>
    /// The level of each ultra slot: the highest CSVMagicWeaponLevel row whose threshold (attribute or
    /// passive column) the slot's experience reaches, capped by the weapon's; false without the weapon's row.
    /// </summary>
    public bool CalcWeaponAttrLev(MagicWeapon kWeapon, out int[] arrLevels)
    {
        arrLevels = new int[ULTRA_COUNT];
        CSVMagicWeapon.Item kItem = kWeapon == null ? null : CSVMagicWeapon.Instance().GetItem(kWeapon.CsvID);
        if (kItem == null)
        {
            return false;
        }
        for (int i = 0; i < ULTRA_COUNT; ++i)
        {
            CSVPassiveSkill.Item kSkill = CSVPassiveSkill.Instance().GetItem(kWeapon.GetUltraAttr(i));
            if (kSkill == null)
            {
                continue;
            }
            bool bPassive = kSkill.nPassive != 0;
            int nMax = bPassive ? kItem.nPassiveMaxLev : kItem.nAttrMaxLev;
            foreach (CSVMagicWeaponLevel.Item k in CSVMagicWeaponLevel.Instance().m_kItems.Values)
            {
                if (k.id <= nMax && k.id > arrLevels[i] && (bPassive ? k.nPassiveSkillExp : k.nAttrExp) <= kWeapon.GetUltraExp(i))
                {
                    arrLevels[i] = k.id;
                }
            }
        }
        return true;
    }

    /// <summary>The weapon after the material is fed to it: each ultra slot gains the material quality's experience.</summary>
    public MagicWeapon GetFuseResult(MagicWeapon kWeapon, MagicWeapon kMaterial)
    {
        MagicWeapon kNext = kWeapon.Clone();
        CSVMagicWeaponConf.Item kConf = CSVMagicWeaponConf.Instance().GetItem(1);
        int nQuality = kMaterial.GetQuality();
        int nExp = kConf != null && nQuality >= 0 && nQuality < kConf.nQualityExp.Length ? kConf.nQualityExp[nQuality] : 0;
        for (int i = 0; i < ULTRA_COUNT; ++i)
        {
            if (kNext.GetUltraAttr(i) != 0)
            {
                kNext.SetUltraExp(i, kNext.GetUltraExp(i) + nExp);
            }
        }
        return kNext;
    }

    /// <summary>The card soul that feeding a material of this quality costs.</summary>
    public int GetFuseCost(MagicWeapon kMaterial)
    {
        CSVMagicWeaponConf.Item kConf = CSVMagicWeaponConf.Instance().GetItem(1);
        int nQuality = kMaterial.GetQuality();
        return kConf != null && nQuality >= 0 && nQuality < kConf.nQualityCostSoul.Length ? kConf.nQualityCostSoul[nQuality] : 0;
    }

    /// <summary>A smriti swaps the two weapons' enhance levels: the used (left) one gets the right one's.</summary>
    public void MagicWeaponSmriti(MagicWeapon kWeaponR, MagicWeapon kWeaponL, out int nNextLevL, out int nNextLevR)
    {
        nNextLevL = kWeaponR.GetEnhanceLev();
        nNextLevR = kWeaponL.GetEnhanceLev();
    }

    /// <summary>The cost of moving nLevel enhance levels.</summary>
    public void GetWeaponSmritiCost(int nLevel, out int nSmritiReel, out int nDiamond)
    {
        nSmritiReel = nLevel * SMRITI_REEL_PER_LEV;
        nDiamond = nLevel * SMRITI_DIAMOND_PER_LEV;
    }

    /// <summary>The tip lines: name, the three attributes with their enhance bonus, the ultra skills.</summary>
    public List<string> GetWeaponTipDesc(MagicWeapon kWeapon)
    {
        List<string> kList = new List<string>();
        if (kWeapon == null)
        {
            return kList;
        }
        int nLev = kWeapon.GetEnhanceLev();
        kList.Add(kWeapon.GetName() + (nLev > 0 ? " +" + nLev : string.Empty));
        string[] kNames = { ConstString.ForceWithColon, ConstString.IntelligenceWithColon, ConstString.StrengthWithColon };
        for (int i = 0; i < 3; ++i)
        {
            kList.Add(kNames[i] + (kWeapon.GetBaseAttr(i) + GetEnhanceSingleAttr(kWeapon.GetWeaponType(), i + 1, nLev)));
        }
        int[] arrLevels;
        CalcWeaponAttrLev(kWeapon, out arrLevels);
        for (int i = 0; i < ULTRA_COUNT; ++i)
        {
            CSVPassiveSkill.Item kSkill = GetSkill(kWeapon.GetUltraAttr(i), arrLevels[i]);
            if (kSkill != null)
            {
                kList.Add(kSkill.strName + " Lv " + arrLevels[i]);
            }
        }
        return kList;
    }
}
