using System.Collections.Generic;

/// <summary>
/// One magic weapon the player (or another player) holds: its guid, table id, formula, enhance level,
/// base attributes (force, intelligence, troops) and up to three ultra skills with their experience.
/// </summary>
public class MagicWeapon
{
    public int Guid;
    public int CsvID;
    public int FormulaID;
    private int m_nEnhanceLev;
    private List<int> m_kBaseAttr = new List<int>();
    private List<int> m_kUltraAttr = new List<int>();
    private List<int> m_kUltraExp = new List<int>();

    public MagicWeapon(int nGuid, int nCsvID, int nEnhanceLev)
    {
        Guid = nGuid;
        CsvID = nCsvID;
        m_nEnhanceLev = nEnhanceLev;
    }

    public MagicWeapon(sanguoprotocol.OneMagicWeapon kOne) : this(kOne.guid, kOne.csvid, kOne.enhanceLev)
    {
        FormulaID = kOne.formulaId;
        m_kBaseAttr.AddRange(kOne.baseAttr);
        m_kUltraAttr.AddRange(kOne.ultraAttr);
        m_kUltraExp.AddRange(kOne.ultraExp);
    }

    public int GetEnhanceLev()
    {
        return m_nEnhanceLev;
    }

    public void SetEnhanceLev(int nLev)
    {
        m_nEnhanceLev = nLev;
    }

    static int At(List<int> kList, int i)
    {
        return i >= 0 && i < kList.Count ? kList[i] : 0;
    }

    /// <summary>0 force, 1 intelligence, 2 troops.</summary>
    public int GetBaseAttr(int i)
    {
        return At(m_kBaseAttr, i);
    }

    /// <summary>The passive skill (level 1 id) of ultra slot i; 0 for none.</summary>
    public int GetUltraAttr(int i)
    {
        return At(m_kUltraAttr, i);
    }

    public int GetUltraExp(int i)
    {
        return At(m_kUltraExp, i);
    }

    public void SetUltraExp(int i, int nExp)
    {
        if (i >= 0 && i < m_kUltraExp.Count)
        {
            m_kUltraExp[i] = nExp;
        }
    }

    public int GetPassiveSkillCount()
    {
        return m_kUltraAttr.FindAll(n => n != 0).Count;
    }

    /// <summary>The first ultra skill's name; empty for none.</summary>
    public string GetPassiveSkillName()
    {
        CSVPassiveSkill.Item kSkill = CSVPassiveSkill.Instance().GetItem(GetUltraAttr(0));
        return kSkill != null ? kSkill.strName : string.Empty;
    }

    public string GetName()
    {
        CSVMagicWeapon.Item kItem = CSVMagicWeapon.Instance().GetItem(CsvID);
        return kItem != null ? kItem.strName : string.Empty;
    }

    public int GetQuality()
    {
        CSVMagicWeapon.Item kItem = CSVMagicWeapon.Instance().GetItem(CsvID);
        return kItem != null ? kItem.nQuality : 0;
    }

    /// <summary>The weapon kind (CSVMagicWeapon nType): 1 knife, 2 sword, 3 spear, 4 bow, 5 fan.</summary>
    public int GetWeaponType()
    {
        CSVMagicWeapon.Item kItem = CSVMagicWeapon.Instance().GetItem(CsvID);
        return kItem != null ? kItem.nType : 0;
    }

    public MagicWeapon Clone()
    {
        MagicWeapon k = (MagicWeapon)MemberwiseClone();
        k.m_kBaseAttr = new List<int>(m_kBaseAttr);
        k.m_kUltraAttr = new List<int>(m_kUltraAttr);
        k.m_kUltraExp = new List<int>(m_kUltraExp);
        return k;
    }
}
