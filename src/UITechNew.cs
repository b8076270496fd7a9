/*
 * The screen starts on the overview with the detail hidden, and OnEnterDetail switches to one
 * soldier type. Each frame, while the detail is visible, Update compares the tech and base-asset
 * dirty flags with the last seen values, and any change redraws the detail. Upgrade buttons map to
 * tech items by their index in m_kBtnUpgrade. A click is checked against the next level's cost
 * before the request goes out.
 */
using UnityEngine;
using sanguoprotocol;

/// <summary>
/// The troop tech screen (FULLSCREENUI.UI_TECH): the overview of the soldier types, and the detail of one type whose
/// tech items (m_kItemLabels, m_kBtnUpgrade, one per item) show level and next cost and upgrade on a click.
/// An upgrade the tech power cannot pay is refused here; the levels change with the server's reply.
/// </summary>
public class UITechNew : MonoBehaviour
{
    public GameObject m_kOverview;
    public GameObject m_kDetail;
    public UILabel m_kLabDetailName;
    public UILabel m_kLabTechPower;
    public UILabel[] m_kItemLabels = new UILabel[SoldierTechDef.TECH_COUNT];
    public GameObject[] m_kBtnUpgrade = new GameObject[SoldierTechDef.TECH_COUNT];

    private EMiliType m_eType;
    /// <summary>
    /// -1 stands for a value never seen, so the first compare after entering the detail always
    /// differs.
    /// </summary>
    private int m_nTechFlag = -1;
    private int m_nAssetFlag = -1;

    void Awake()
    {
        // The overview's item template is hidden.
        UITechOverviewPanel kPanel = m_kOverview.GetComponent<UITechOverviewPanel>();
        if (kPanel != null)
        {
            kPanel.m_kItem.SetActive(false);
        }
        m_kDetail.SetActive(false);
        foreach (GameObject go in m_kBtnUpgrade)
        {
            UIEventListener.Get(go).onClick += OnUpgradeClick;
        }
        // The shared title bar is attached under this screen.
        UIManager.AddChild(gameObject, UIManager.GetTitleUI());
    }

    void Update()
    {
        int nTech = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Tech);
        int nAsset = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Base_Assets);
        if (m_kDetail.activeSelf && (nTech != m_nTechFlag || nAsset != m_nAssetFlag))
        {
            m_nTechFlag = nTech;
            m_nAssetFlag = nAsset;
            RefreshDetail();
        }
    }

    public void OnEnterDetail(EMiliType eType)
    {
        m_eType = eType;
        m_kOverview.SetActive(false);
        m_kDetail.SetActive(true);
        // Resetting only the tech flag is enough to force a redraw of the newly chosen type on the
        // next Update.
        m_nTechFlag = -1;
    }

    public void OnEnterSoldierUpgrade(EMiliType eType)
    {
        // Passes -1 rather than an item index.
        TechSystem.ReqUpgrade(eType, -1);
    }

    private void RefreshDetail()
    {
        m_kLabDetailName.text = UTF8String.ms_StrMiliName[(int)m_eType] + " Lv." + TechSystem.GetSoldierLevel(m_eType);
        m_kLabTechPower.text = TechPower().ToString();
        for (int i = 0; i < SoldierTechDef.TECH_COUNT; i++)
        {
            CSVTechLevel.Item kNext = TechSystem.GetNextTechItem(m_eType, i);
            // An item with no next level shows " Max" and loses its button; otherwise the text is
            // the level and the next cost, e.g. level 3 costing 50 gives "Lv.3 50".
            m_kItemLabels[i].text = "Lv." + TechSystem.GetItemLevel(m_eType, i) + (kNext == null ? " Max" : " " + kNext.nCost);
            m_kBtnUpgrade[i].SetActive(kNext != null);
        }
    }

    private static int TechPower()
    {
        SCDataMyAssets kAssets = PlayerData.Instance().GetDataObject<SCDataMyAssets>(DataTypeIndex.DTI_Base_Assets);
        // Missing asset data counts as zero power, so every upgrade is then refused.
        return kAssets == null ? 0 : kAssets.nTechPower;
    }

    void OnUpgradeClick(GameObject go)
    {
        // The clicked button's position in m_kBtnUpgrade is the tech item index.
        int nItem = System.Array.IndexOf(m_kBtnUpgrade, go);
        CSVTechLevel.Item kNext = TechSystem.GetNextTechItem(m_eType, nItem);
        if (kNext == null)
        {
            return;
        }
        if (TechPower() < kNext.nCost)
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.TechPowerNotEnough);
            return;
        }
        TechSystem.ReqUpgrade(m_eType, nItem);
    }

    void OnTitleReturn()
    {
        // Return first steps back from the detail to the overview, and only from the overview
        // closes the screen.
        if (m_kDetail.activeSelf)
        {
            m_kDetail.SetActive(false);
            m_kOverview.SetActive(true);
            return;
        }
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_TECH);
    }
}
