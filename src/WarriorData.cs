/*
 * Holds one warrior's stats and its per-warrior damage and heal accumulators. The constructor
 * builds two DamageData entries for every ESkillUIEffectType value, one with bOnce true and one
 * with bOnce false, plus two CureData entries split the same way. As a result, GetDamageData and
 * GetCureData find a match for any effect type and either bOnce value unless the public
 * collections are changed afterwards.
 */
using System;
using System.Collections.Generic;

public class WarriorData
{
    public float m_fHPInit { get; set; }
    public float m_fHP { get; set; }
    public float m_fForce { get; set; }
    public float m_fIntel { get; set; }
    public float m_fSpeed { get; set; }
    public EMiliType m_eMiliType { get; set; }
    public EZhanfa m_eZhanfa { get; set; }
    public string m_strName { get; set; }
    public string m_strBigIcon { get; set; }
    public int m_nSkillId { get; set; }
    public int m_nAdvLevel { get; set; }
    public int m_nLevel { get; set; }
    public float m_fForceChange;
    public int m_nForceChangeDirtyFlag;
    public float m_fIntelligenceChange;
    public int m_nIntelligenceChangeDirtyFlag;
    /// <summary>
    /// Keyed by effect type. Each list holds one entry with bOnce true and one with bOnce false.
    /// </summary>
    public Dictionary<ESkillUIEffectType, List<DamageData>> m_DamageData = new Dictionary<ESkillUIEffectType, List<DamageData>>();
    public List<CureData> m_CureData = new List<CureData>();
    public bool m_bCritDamage;
    public bool m_bChidun;

    public WarriorData()
    {
        this.m_fHPInit = -1f;
        this.m_fHP = 5f;
        this.m_nAdvLevel = 0;
        this.m_nLevel = 0;
        // Iterates Enum.GetValues, so an effect type added to the enum gets its entries
        // automatically.
        foreach (ESkillUIEffectType type in Enum.GetValues(typeof(ESkillUIEffectType)))
        {
            List<DamageData> list = new List<DamageData>();
            list.Add(new DamageData(type, true));
            list.Add(new DamageData(type, false));
            this.m_DamageData.Add(type, list);
        }
        this.m_CureData.Add(new CureData(true));
        this.m_CureData.Add(new CureData(false));
    }

    /// <summary>
    /// Scans the type's list and returns the first entry whose bOnce matches. The dictionary
    /// indexer throws KeyNotFoundException if uiType has no entry.
    /// </summary>
    public DamageData GetDamageData(ESkillUIEffectType uiType, bool bOnce)
    {
        foreach (DamageData data in this.m_DamageData[uiType])
        {
            if (data.bOnce == bOnce)
            {
                return data;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first CureData whose bOnce matches, or null if none does.
    /// </summary>
    public CureData GetCureData(bool bOnce)
    {
        foreach (CureData data in this.m_CureData)
        {
            if (data.bOnce == bOnce)
            {
                return data;
            }
        }
        return null;
    }

    public class CureData
    {
        public bool bOnce;
        public float fCure;
        public int nDirty;
        public int nStartFrame;

        public CureData(bool once)
        {
            this.bOnce = once;
            this.fCure = 0f;
            this.nDirty = 0;
            this.nStartFrame = 0;
        }
    }

    public class DamageData
    {
        public bool bOnce;
        public float fDamage;
        public int nDirty;
        public int nStartFrame;
        public ESkillUIEffectType eType;

        public DamageData(ESkillUIEffectType type, bool once)
        {
            this.eType = type;
            this.bOnce = once;
            this.fDamage = 0f;
            this.nDirty = 0;
            // Damage entries start nStartFrame at -1, while CureData starts it at 0.
            this.nStartFrame = -1;
        }
    }
}
