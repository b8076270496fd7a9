/*
 * Shows one manor plot and routes its clicks: a plot holding resources is harvested, any other
 * click broadcasts MN_ShowOpenUnitUI with the plot's index and unit ID. Init sets the fixed name
 * and handlers once; SetData redraws the lock, level and amount from a server unit.
 */
using sanguoprotocol;
using UnityEngine;

/// <summary>
/// One manor plot: its name, level and stored resource. A click harvests what it holds, else opens the open or upgrade panel.
/// </summary>
public class UIResProduceUnitItem : MonoBehaviour
{
    public UILabel m_kLabName;
    public UILabel m_kLabLevel;
    public UILabel m_kLabRes;
    public GameObject m_kLock;
    public GameObject m_kBtnUpgrade;

    private int m_nIndex;
    private int m_nUnitID;

    public void Init(int nIndex, int nUnitID)
    {
        m_nIndex = nIndex;
        m_nUnitID = nUnitID;
        CSVResProductUnit.Item kItem = CSVResProductUnit.Instance().GetItem(nUnitID);
        // A unit ID missing from the table leaves the name blank.
        m_kLabName.text = kItem == null ? string.Empty : kItem.strName;
        UIEventListener.Get(gameObject).onClick += OnClickUnit;
        UIEventListener.Get(m_kBtnUpgrade).onClick += OnClickUpgrade;
    }

    public void SetData(SCResourceProduceAsset.Unit kUnit, int nIndex)
    {
        m_nIndex = nIndex;
        // A plot counts as open only if its unit exists and bValid is nonzero; otherwise the lock
        // shows and level and amount are blank.
        bool bOpen = kUnit != null && kUnit.bValid != 0;
        m_kLock.SetActive(!bOpen);
        m_kLabLevel.text = bOpen ? "Lv." + kUnit.iLevel : string.Empty;
        m_kLabRes.text = bOpen ? Singleton<SysResProduce>.Instance().GetUnitRes(nIndex).ToString() : string.Empty;
    }

    void OnClickUnit(GameObject go)
    {
        // The amount comes from SysResProduce by plot index, so a plot holding 5 harvests, and one
        // holding 0 falls through to the open or upgrade panel.
        if (Singleton<SysResProduce>.Instance().GetUnitRes(m_nIndex) > 0)
        {
            Singleton<SysResProduce>.Instance().ReqHarvest(m_nIndex);
            return;
        }
        OnClickUpgrade(go);
    }

    void OnClickUpgrade(GameObject go)
    {
        // The index and unit ID go out as a broadcast, so any listener for MN_ShowOpenUnitUI
        // decides which panel opens.
        MessageHelper.Broadcast<int, int>(MessageName.MN_ShowOpenUnitUI, m_nIndex, m_nUnitID);
    }
}
