/*
 * Displays one entry of the defeat guide and routes its two buttons to the screens that help with
 * that entry's guide type. SetGuideType stores the type, turns on the matching icon and refills
 * the description and button labels. A click is mapped back to button index 0 or 1 and passed,
 * with the stored type, to OnBtnClickByType. The strategy type swaps the main panel for the
 * strategy sub-panel in place. Return buttons bring the main panel back, and close buttons ask
 * UIManager to close the defeat UI.
 */
using UnityEngine;

public class UIDefeatGuideItem : MonoBehaviour
{
    public UILabel m_kDesc;
    public UILabel[] m_kBtnLbl = new UILabel[2];
    public GameObject[] m_kBtn = new GameObject[2];
    public GameObject m_kSpriteCardSoul;
    public GameObject m_kSpriteTechPower;

    public GameObject m_kMainPanel;
    public GameObject m_kResPanel;
    public GameObject m_kResPanelReturn;
    public GameObject m_kResPanelClose;
    public GameObject m_kStrategyPanel;
    public GameObject m_kStrategyPanelReturn;
    public GameObject m_kStrategyPanelClose;

    /// <summary>
    /// Holds BGT_Count until SetGuideType runs, and BGT_Count matches no branch in
    /// OnBtnClickByType, so clicks before then do nothing.
    /// </summary>
    EBattleGuideType m_eGuideType = EBattleGuideType.BGT_Count;

    static string[] GetBtnLblDesc(EBattleGuideType eGuideType)
    {
        return UTF8String.GetBtnLblDesc(eGuideType);
    }

    /// <summary>
    /// nIndex only matters for BGT_Strategy, where 0 opens the strategy sub-panel and 1 opens store
    /// 3; every other type opens the same screen whichever button was pressed.
    /// </summary>
    void OnBtnClickByType(EBattleGuideType eGuideType, int nIndex)
    {
        if (eGuideType == EBattleGuideType.BGT_CardSoul)
        {
            var kGo = Singleton<UIManager>.Instance().ShowBuduiUI();
            var kUI = kGo.GetComponent<UIBudui>();
            kUI.Init(0);
        }
        else if (eGuideType == EBattleGuideType.BGT_TechPower)
        {
            Singleton<UIManager>.Instance().ShowSoldierTechUI();
        }
        else if (eGuideType == EBattleGuideType.BGT_FreeCard)
        {
            var kGo = Singleton<UIManager>.Instance().ShowBuduiUI();
            var kUI = kGo.GetComponent<UIBudui>();
            kUI.Init(0);
        }
		else if (eGuideType == EBattleGuideType.BGT_Retinue)
        {
            var kGo = Singleton<UIManager>.Instance().ShowBuduiUI();
            var kUI = kGo.GetComponent<UIBudui>();
            kUI.Init(0);
        }
        else if (eGuideType == EBattleGuideType.BGT_Warrior)
        {
            Singleton<UIManager>.Instance().ShowCardShopUI();
        }
        else if (eGuideType == EBattleGuideType.BGT_Strategy)
        {
            if (nIndex == 0)
            {
                m_kResPanel.SetActive(false);
                m_kStrategyPanel.SetActive(true);
                m_kMainPanel.SetActive(false);
            }
            else if (nIndex == 1)
            {
                Singleton<SYSShopSystem>.Instance().ShowStoreUI(3, false);
            }
        }
    }

	void Start () 
    {
        // Assumes both slots of m_kBtn are assigned in the Inspector, since the loop bound is
        // fixed at 2.
        for (int i = 0; i < 2; i++)
        {
            UIEventListener.Get(m_kBtn[i]).onClick += OnBtnClick;
        }
        UIEventListener.Get(m_kResPanelClose).onClick += onClose;
        UIEventListener.Get(m_kStrategyPanelClose).onClick += onClose;
        UIEventListener.Get(m_kResPanelReturn).onClick += onReturn;
        UIEventListener.Get(m_kStrategyPanelReturn).onClick += onReturn;
	}

    void onClose(GameObject kGo)
    {
        Singleton<UIManager>.Instance().CloseDefeatUI();
    }
    void onReturn(GameObject kGo)
    {
        m_kResPanel.SetActive(false);
        m_kStrategyPanel.SetActive(false);
        m_kMainPanel.SetActive(true);
    }
	
    public void SetGuideType(EBattleGuideType eGuideType)
    {
        m_eGuideType = eGuideType;

        // Both icons are hidden first, so only the icon for the new type remains; types other than
        // CardSoul and TechPower show neither.
        clearSprite();
        if (eGuideType == EBattleGuideType.BGT_CardSoul)
        {
            m_kSpriteCardSoul.SetActive(true);
        }
        else if (eGuideType == EBattleGuideType.BGT_TechPower)
        {
            m_kSpriteTechPower.SetActive(true);
        }

        refreshUI();
    }
    void clearSprite()
    {
        m_kSpriteCardSoul.SetActive(false);
        m_kSpriteTechPower.SetActive(false);
    }

    public EBattleGuideType GetGuideType()
    {
        return m_eGuideType;
    }

    void OnBtnClick(GameObject kGo)
    {
        // Stays -1 when the sender is neither button, and the click is then ignored.
        int nIndex = -1;
        for (int i = 0; i < 2; ++i)
        {
            if (m_kBtn[i] == kGo)
            {
                nIndex = i;
                break;
            }
        }
        if (nIndex != -1)
            OnBtnClickByType(m_eGuideType, nIndex);
    }

    void refreshUI()
    {
        m_kDesc.text = Singleton<SYSDefeatGuideSystem>.Instance().GetDesc(m_eGuideType);
        string[] arrBtnDesc = GetBtnLblDesc(m_eGuideType);

        // Only the first two labels are used. Button 0 is always shown, while button 1 appears
        // only when GetMaxOpenedIndex(0) is at least 22; at 21 it stays as it was. Buttons are
        // never hidden here, so a shorter label array leaves a button in its earlier state.
        for (int i = 0; i < arrBtnDesc.Length; i++)
        {
            if (i == 0)
            {
                m_kBtn[i].SetActive(true);
                m_kBtnLbl[i].text = arrBtnDesc[i];
            }
            else if (i == 1)
            {
                int nMaxLevelIndex = PlayerData.Instance().GetMaxOpenedIndex(0);
                if (nMaxLevelIndex >= 22)
                {
                    m_kBtn[i].SetActive(true);
                    m_kBtnLbl[i].text = arrBtnDesc[i];
                }
            }
        }
    }
}
