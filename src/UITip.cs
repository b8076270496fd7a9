/*
 * Hosts one tip window with weapon, item, skill and text panels; each Set method forwards its data
 * to one panel, which then shows itself. Clicks on the close button, on this object, on the item
 * panel and on the skill panel's own close button all go to CloseTip, which destroys the whole
 * window.
 */
using UnityEngine;

public class UITip : MonoBehaviour
{
    public UITipWeapon  m_kPanelWeapon;
    public UITipItem    m_kPanleItem;
    public UITipSkill   m_kPanelSkill;
    public UITipText    m_kPanelText;
    public UITexture    m_kTexBg;
    public GameObject   m_kBtnClose;

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(m_kBtnClose).onClick += CloseTip;
    }

    public void SetWeapon(MagicWeapon kWeapon)
    {
        m_kPanelWeapon.SetTipWeapon(kWeapon);
    }

    public void SetSkill(Card kCard)
    {
        m_kPanelSkill.SetSkill(kCard);
    }

    public void SetPassiveSkill(int nSkillId)
    {
        m_kPanelSkill.SetPassiveSkill(nSkillId);
    }

    public void SetExclusive(CSVMagicWeaponFormula.Item kItem)
    {
        m_kPanelSkill.SetEvclusive(kItem);
    }

    public void SetItem(int nType, int nSubType = -1)
    {
        m_kPanleItem.SetItem(nType, nSubType);
    }

    public void SetText(string strTitle, string strContent)
    {
        m_kPanelText.SetItem(strTitle, strContent);
    }

    public void CloseTip()
    {
        CloseTip(null);
    }

    /// <summary>
    /// When the skill panel is active, Invoke with zero delay schedules the destruction instead of
    /// running it inside this call.
    /// </summary>
    public void CloseTip(GameObject kGo)
    {
        if (m_kPanelSkill.gameObject.activeSelf)
        {
            Invoke("CloseUI", 0f);
            return;
        }
        CloseUI();
    }

    void CloseUI()
    {
        GameObject.Destroy(gameObject);
    }

    void OnClick()
    {
        CloseTip(null);
    }
}
