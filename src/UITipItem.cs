/*
 * Shows one resource as an icon at a fixed position, a name and a description; a click here closes
 * the owning tip.
 */
using UnityEngine;

public class UITipItem : MonoBehaviour
{
    public UITip    m_kTip;
    private UIResIcon resIcon = null;
    public UILabel m_kName;
    public UILabel m_kDetail;

    public void SetItem(int iResClass, int iResType)
    {
        gameObject.SetActive(true);
        // The icon is fetched once and reparented on later calls rather than fetched again.
        if (null == resIcon)
        {
            resIcon = SYSInfoSystem.Instance().GetResIcon();
        }
        UIManager.AddChild(gameObject, resIcon.gameObject);
        resIcon.transform.localPosition = new Vector3(-100, 40, -1);
        resIcon.gameObject.SetActive(true);
        resIcon.SetRes(iResClass, iResType);
        m_kName.text = SYSInfoSystem.Instance().GetResourceName((ERewardType)iResClass, iResType);
        m_kDetail.text = SYSInfoSystem.Instance().GetRresourceDesc(iResClass);
    }

    void OnClick()
    {
        m_kTip.CloseTip(null);
    }
}
