using UnityEngine;

/// <summary>
/// A magic weapon's view (icon): its picture, name, enhance level and a selected mark.
/// </summary>
public class UIMagicWeapon : MonoBehaviour
{
    public UISprite m_kSprIcon;
    public UILabel m_kLabName;
    public UILabel m_kLabLevel;
    public GameObject m_kSelected;

    public void SetWeapon(MagicWeapon kWeapon, bool bShowLevel = true)
    {
        if (kWeapon == null)
        {
            return;
        }
        SetWeaponCsvID(kWeapon.CsvID);
        m_kLabLevel.text = bShowLevel && kWeapon.GetEnhanceLev() > 0 ? "+" + kWeapon.GetEnhanceLev() : string.Empty;
    }

    /// <summary>The player's weapon of this guid.</summary>
    public void SetWeapon(int nGuid)
    {
        SetWeapon(Singleton<SYSMagicWeapon>.Instance().GetMagicWeapon(nGuid));
    }

    /// <summary>A weapon of the table only (a drop that may come), without level.</summary>
    public void SetWeaponCsvID(int nCsvID)
    {
        CSVMagicWeapon.Item kItem = CSVMagicWeapon.Instance().GetItem(nCsvID);
        m_kLabName.text = kItem != null ? kItem.strName : string.Empty;
        m_kSprIcon.spriteName = kItem != null ? kItem.strSprite : string.Empty;
        m_kLabLevel.text = string.Empty;
    }

    public void SetSelected(bool bSelected)
    {
        m_kSelected.SetActive(bSelected);
    }
}
