using UnityEngine;

/// <summary>
/// Shows one weapon: name, enhance level and skill lines (SetSkillDesc adds a line).
/// </summary>
public class UIWeaponSelectDetail : MonoBehaviour
{
    public UILabel m_kLabName;
    public UILabel m_kLabLevel;
    public UILabel m_kLabSkillDesc;

    private MagicWeapon m_kWeapon;

    /// <summary>bTip: shown as a tip over another screen rather than on the troop screen.</summary>
    public void SetData(MagicWeapon kWeapon, bool bTip)
    {
        m_kWeapon = kWeapon;
        m_kLabName.text = kWeapon.GetName();
        m_kLabLevel.text = "+" + kWeapon.GetEnhanceLev();
        m_kLabSkillDesc.text = string.Empty;
    }

    public void SetSkillDesc(string strDesc)
    {
        m_kLabSkillDesc.text += (m_kLabSkillDesc.text.Length > 0 ? "\n" : string.Empty) + strDesc;
    }
}
