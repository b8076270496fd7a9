/*
 * Shows a screen with two tabs, one for cards and one for weapons. Start attaches the shared title
 * bar and wires both tab buttons to one handler, which shows the chosen panel and swaps the button
 * backgrounds.
 */
using UnityEngine;

public class UISmriti : MonoBehaviour
{
    private GameObject m_kTitle = null;
    public GameObject m_kAnchor = null;
    public GameObject m_kBtnSmritiCard = null;
    public GameObject m_kPanelSmritiCard = null;
    public UISprite m_kSprSmritiCardBg = null;
    public GameObject m_kBtnSmritiWeapon = null;
    public GameObject m_kPanelSmritiWeapon = null;
    public UISprite m_kSprSmritiWeaponBg = null;

    private void Start()
    {
        m_kTitle = UIManager.GetTitleUI();
        UIManager.AddChild(m_kAnchor, m_kTitle);
        m_kTitle.transform.localPosition = new Vector3(0, 285.2761f, -11.0f);
        UITitle title = m_kTitle.GetComponent<UITitle>();
        // Without a UITitle component, the tab buttons are never wired.
        if (title == null)
        {
            return;
        }
        title.SetTitleType((int)TitleType.SmritiCard);

        UIEventListener.Get(m_kBtnSmritiCard).onClick += OnChangePanel;
        UIEventListener.Get(m_kBtnSmritiWeapon).onClick += OnChangePanel;
    }

    private void OnTitleReturn()
    {
        Singleton<UIManager>.Instance().CloseSmritiUI();
    }

    private void OnChangePanel(GameObject kGo)
    {
        // Only the card button selects the card tab; any other sender shows the weapon tab.
        // "ButtonBgG3" goes to the button of the tab being shown.
        if (kGo == m_kBtnSmritiCard)
        {
            m_kPanelSmritiCard.SetActive(true);
            m_kPanelSmritiWeapon.SetActive(false);
            m_kSprSmritiCardBg.spriteName = "ButtonBgG3";
            m_kSprSmritiWeaponBg.spriteName = "ButtonBgG";
        }
        else
        {
            m_kPanelSmritiCard.SetActive(false);
            m_kPanelSmritiWeapon.SetActive(true);
            m_kSprSmritiCardBg.spriteName = "ButtonBgG";
            m_kSprSmritiWeaponBg.spriteName = "ButtonBgG3";
        }
    }
}
