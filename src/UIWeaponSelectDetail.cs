using UnityEngine;

/// <summary>
/// Shows one weapon: name, enhance level and skill lines, which its skill rows add (SetSkillDesc).
/// </summary>
public class UIWeaponSelectDetail : MonoBehaviour
{
    public UILabel m_kLabName;
    public UILabel m_kLabLevel;
    public UILabel m_kLabSkillDesc;
    /// <summary>A row per skill slot (SYSMagicWeapon.ULTRA_COUNT), each adding its skill's current and next description here.</summary>
    public UIWeaponUltarArrItem[] m_kSkillRows;

    private MagicWeapon m_kWeapon;

    /// <summary>bTip: shown as a tip over another screen rather than on the troop screen.</summary>
    public void SetData(MagicWeapon kWeapon, bool bTip)
    {
        m_kWeapon = kWeapon;
        m_kLabName.text = kWeapon.GetName();
        m_kLabLevel.text = "+" + kWeapon.GetEnhanceLev();
        m_kLabSkillDesc.text = string.Empty;
        for (int i = 0; i < m_kSkillRows.Length; ++i)
        {
            m_kSkillRows[i].SetData(i < kWeapon.GetPassiveSkillCount() ? kWeapon : null, i);
        }
    }

    public void SetSkillDesc(string strDesc)
    {
        m_kLabSkillDesc.text += (m_kLabSkillDesc.text.Length > 0 ? "\n" : string.Empty) + strDesc;
    }
}
