/*
 * Weapon tutorial built from four panels, with one visible at a time. Each guide button first
 * performs the real action: opening the troop screen, the weapon tab, the weapon change, or
 * choosing the first weapon in the list. It then calls DoNext, which hides every panel and shows
 * the next one. The order is main, icon, set, then select. The click after select sends the finish
 * message and closes the guide.
 */
using UnityEngine;

public class UIGuideWeapon : MonoBehaviour
{
    public GameObject m_kPanelMain;
    public GameObject m_kPanelIcon;
    public GameObject m_kPanelSelect;
    public GameObject m_kPanelSet;
    public GameObject m_kBtnMain;
    public GameObject m_kBtnIcon;
    public GameObject m_kBtnSelect;
    public GameObject m_kBtnSet;

    UIMain m_kUIMain;
    UIBudui m_kUIBudui;

    /// <summary>
    /// 0 is the main panel; it becomes 1, 2 and 3 for icon, set and select, and 4 finishes.
    /// </summary>
    int m_nCurStep = 0;

    // Use this for initialization
    void Awake()
    {
        m_kPanelMain.SetActive(true);
        m_kPanelSet.SetActive(false);
        m_kPanelIcon.SetActive(false);
        m_kPanelSelect.SetActive(false);
        // UIMain is found only once here, and Update uses it each frame while the main panel is
        // active.
        m_kUIMain = FindObjectOfType<UIMain>();
    }

    void Start()
    {
        UIEventListener.Get(m_kBtnMain).onClick += OnClickMain;
        UIEventListener.Get(m_kBtnIcon).onClick += OnClickIcon;
        UIEventListener.Get(m_kBtnSelect).onClick += OnClickSelect;
        UIEventListener.Get(m_kBtnSet).onClick += OnClickSet;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_kUIBudui == null)
        {
            // Looked up every frame until it exists, because the troop screen appears only after
            // the first step.
            m_kUIBudui = FindObjectOfType<UIBudui>();
        }

        if (m_kPanelMain.activeSelf)
        {
            // Keeps the guide button on top of the troop button while the main panel is showing.
            m_kBtnMain.transform.localPosition = m_kUIMain.m_kBtnTroop.transform.localPosition;
        }
    }

    void DoNext()
    {
        m_nCurStep++;
        CloseAll();
        switch (m_nCurStep)
        {
            case 1:
                m_kPanelIcon.SetActive(true);
                break;
            case 2:
                m_kPanelSet.SetActive(true);
                break;
            case 3:
                m_kPanelSelect.SetActive(true);
                break;
            // Reached when the step becomes 4, after the select click.
            default:
                {
                    sanguoprotocol.CSFinishGuide kSend = new sanguoprotocol.CSFinishGuide();
                    kSend.prototype = 301;
                    kSend.eGuideType = (byte)GuideType.GuideType_Weapon;
                    Game.Instance().GetNetMsgSender().Send(kSend, ProtocolType.CS_FINISH_GUIDE);
                    Game.Instance().GetGuide().Close();
                }
                break;

        }
    }

    void CloseAll()
    {
        m_kPanelMain.SetActive(false);
        m_kPanelSelect.SetActive(false);
        m_kPanelSet.SetActive(false);
        m_kPanelIcon.SetActive(false);
    }

    void OnClickMain(GameObject go)
    {
        m_kUIMain.OnBtnTroopClick(null, false);
        DoNext();
    }

    void OnClickIcon(GameObject go)
    {
        m_kUIBudui.OnButtonClick(m_kUIBudui.m_kBtnWeapon);
        DoNext();
    }

    void OnClickSet(GameObject go)
    {
        m_kUIBudui.OnChangeWeapon(null);
        UIWeaponList list = FindObjectOfType<UIWeaponList>();
        // The weapon list may not be open yet, so its guide call is skipped when it is not found.
        if (null != list)
        {
            list.GuideSelect();
        }
        DoNext();
    }

    void OnClickSelect(GameObject go)
    {
        UIWeaponList list = FindObjectOfType<UIWeaponList>();
        if (null != list)
        {
            list.ClickGuideFirstWeapon();
        }
        DoNext();
    }
}
