using UnityEngine;

/// <summary>
/// The weapon management screen (FULLSCREENUI.UI_Weapon_Operation) for an equipped weapon: its upgrade panel.
/// </summary>
public class UIWeaponOperation : MonoBehaviour
{
    public UIWeaponUpgrade m_kPanelUpgrade;

    public void SetWeapon(MagicWeapon kWeapon)
    {
        m_kPanelUpgrade.SetWeapon(kWeapon);
    }

    void OnTitleReturn()
    {
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_Weapon_Operation);
    }
}
