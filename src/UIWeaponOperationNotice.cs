using UnityEngine;

/// <summary>
/// The result of a weapon operation: success (0, green) or failure (1, red) with the enhance level
/// before and after; closes on its button.
/// </summary>
public class UIWeaponOperationNotice : MonoBehaviour
{
    public UILabel m_kLabResult;
    public GameObject m_kBtnNoticeClose;

    void Start()
    {
        UIEventListener.Get(m_kBtnNoticeClose).onClick += OnClose;
    }

    public void SetData(MagicWeapon kWeapon, int nResult, int nPreLevel, int nLevel)
    {
        m_kLabResult.text = UT_UIHelper.AddColor(kWeapon.GetName() + " +" + nPreLevel + " -> +" + nLevel, nResult == 0 ? "[00ff00]" : "[ff0000]");
        gameObject.SetActive(true);
    }

    void OnClose(GameObject kGo)
    {
        gameObject.SetActive(false);
    }
}
