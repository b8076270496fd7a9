using UnityEngine;

/// <summary>
/// The gift packages (UI_NormalGiftPackage): a row (cloned from m_kItem into m_kGrid) per package kept for
/// this platform, except those whose unmet condition hides them.
/// </summary>
public class UINormalGiftPackage : MonoBehaviour
{
    public UIGrid m_kGrid;
    public UIGiftPackageItem m_kItem;

    void Start()
    {
        Singleton<UIManager>.Instance().AddTitleToPanel(gameObject, ETitleButtonType.TBT_RETURN, true);
        m_kItem.gameObject.SetActive(false);
        foreach (CSVGiftPackage.Item kItem in Singleton<SYSGiftPackageSystem>.Instance().GetItems_CSVGiftPackage())
        {
            if (Singleton<SYSGiftPackageSystem>.Instance().GetGiftPackage(kItem.id).ShouldHide())
            {
                continue;
            }
            GameObject go = NGUITools.AddChild(m_kGrid.gameObject, m_kItem.gameObject);
            go.name = "Package" + kItem.id;
            go.SetActive(true);
            go.GetComponent<UIGiftPackageItem>().SetPackage(kItem.id);
        }
        m_kGrid.repositionNow = true;
        Singleton<SYSGiftPackageSystem>.Instance().RefreshAllGiftState();
    }

    void OnTitleReturn()
    {
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_NormalGiftPackage);
    }
}
