/*
 * Runs the in-battle skill tutorial in two rounds, chosen by the battle system's shared
 * m_iCurSkillGuideStep counter. Show advances that counter each time it runs a round. Round 0 uses
 * the first two guide panels and the warrior with global ID 0; round 1 uses the last two panels
 * and ID 1. The odd buttons pick a card button on the battlefield. The even buttons press the
 * skill button if a card was picked, then close the guide. Destroying this object broadcasts
 * MN_GuideSkillFinish.
 */
using UnityEngine;
using sanguoprotocol;

public class UIGuide_Skill : UIGuideBase
{
    public GameObject m_kFirstBtn;
    public GameObject m_kSecondBtn;
	public GameObject m_kThirdBtn;
	public GameObject m_kForthBtn;
    public GameObject m_kGuideOne;
    public GameObject m_kGuideTwo;
	public GameObject m_kGuideThree;
	public GameObject m_kGuideFour;
    
    public Transform m_kHead1;
    public Transform m_kButton1;
	
	public Transform m_kHead2;
    public Transform m_kButton2;
    
    /// <summary>
    /// Written by the card-pick buttons and read by the skill buttons; it records whether the last
    /// GetGuideCardBtn call clicked a card.
    /// </summary>
    bool m_bCardSelected = false;
    /// <summary>
    /// Per-button click counters; from the second click on, each button responds differently (see
    /// OnClick).
    /// </summary>
    int m_nClickBtnOneCount = 0;
    int m_nClickBtnTwoCount = 0;
	
	int m_nClickBtnThreeCount = 0;
    int m_nClickBtnFourCount = 0;
	
	
	// Use this for initialization
	void Start () 
    {
        UIEventListener.Get(m_kFirstBtn).onClick += OnClick;
        UIEventListener.Get(m_kSecondBtn).onClick += OnClick;
		
		UIEventListener.Get(m_kThirdBtn).onClick += OnClick;
        UIEventListener.Get(m_kForthBtn).onClick += OnClick;
	}

    public override void Show(GameObject kParent)
    {
        gameObject.SetActive(true);
        // Counter values other than 0 and 1 only show the object, leaving the panels and the
        // counter unchanged.
        switch(Singleton<SYSBattleSystem>.Instance().m_iCurSkillGuideStep)
        {
            case 0:
                m_kGuideOne.SetActive(true);
                m_kGuideTwo.SetActive(false);
				m_kGuideThree.SetActive(false);
                m_kGuideFour.SetActive(false);
                ShowGuideCard();
                Singleton<SYSBattleSystem>.Instance().m_iCurSkillGuideStep += 1;
                break;
            case 1:
                m_kGuideOne.SetActive(false);
                m_kGuideTwo.SetActive(false);
				m_kGuideThree.SetActive(true);
                m_kGuideFour.SetActive(false);
                ShowSecondGuideCard();
                Singleton<SYSBattleSystem>.Instance().m_iCurSkillGuideStep += 1;
                break;
        }
    }
    
    void ShowGuideCard()
    {
        // The portrait is attached to m_kHead1 before the warrior lookup. If no warrior with
        // global ID 0 exists, the portrait stays attached with no ID set and the head is not
        // moved.
        UIPortraitById kPortraitById = UICardFactory.GetUIPortraitById();
        UIManager.AddChild(m_kHead1.gameObject,kPortraitById.gameObject);
        kPortraitById.transform.parent = m_kHead1;
        Warrior kWarrior = Game.Instance().GetBattlefield().GetWarriors().GetWarriorByGlobalID(0);
        if (kWarrior == null)
        {
            return;
        }
        kPortraitById.SetId(kWarrior.m_nCsvID);
        kPortraitById.gameObject.SetActive(true);
        // The portrait goes to the battlefield's first skill-guide position and the pointer to its
        // second.
        m_kHead1.localPosition = Game.Instance().GetBattlefield().m_kUIBattlefield.GetSkillGuideButton1();
        m_kButton1.localPosition = Game.Instance().GetBattlefield().m_kUIBattlefield.GetSkillGuideButton2();
    }
    
	void ShowSecondGuideCard()
    {
        UIPortraitById kPortraitById = UICardFactory.GetUIPortraitById();
        UIManager.AddChild(m_kHead2.gameObject,kPortraitById.gameObject);
        kPortraitById.transform.parent = m_kHead2;
        Warrior kWarrior = Game.Instance().GetBattlefield().GetWarriors().GetWarriorByGlobalID(1);
        if (kWarrior == null)
        {
            return;
        }
        kPortraitById.SetId(kWarrior.m_nCsvID);
        kPortraitById.gameObject.SetActive(true);
        // Same placement as the first round, but 110 units lower.
        m_kHead2.localPosition = Game.Instance().GetBattlefield().m_kUIBattlefield.GetSkillGuideButton1() + new Vector3(0, -110, 0);
        m_kButton2.localPosition = Game.Instance().GetBattlefield().m_kUIBattlefield.GetSkillGuideButton2();
    }
	
	
    /// <summary>
    /// Walks the array from the end, counts active card buttons and clicks the index-th one
    /// (1-based). For example, index 2 with [A active, B inactive, C active] counts C as 1 and
    /// picks A. It returns false if there are fewer active buttons than index.
    /// </summary>
    bool GetGuideCardBtn(int index)
    {
        int nIndex = 0;
        UIBattlefieldBtnItem[] btnList = FindObjectsOfType<UIBattlefieldBtnItem>();
        if (btnList == null)
        {
            return false;
        }

        for (int i = (btnList.Length - 1); i >= 0; i--)
        {
            if (btnList[i].gameObject.activeSelf == true)
            {
                nIndex++;
                if (index == nIndex)
                {
                    // This guide's own object is passed as the sender.
                    btnList[i].OnWarriorBtnClick(gameObject);
                    return true;
                }
            }
        }
        return false;
    }
	
    void GetSkillBtn()
    {
        UIBattlefield kBattlefield = FindObjectOfType<UIBattlefield>();
        if (kBattlefield == null)
        {
            return;
        }

        kBattlefield.OnSkillBtnClick(gameObject);
    }
    
    void OnDestroy()
    {
        MessageHelper.Broadcast(MessageName.MN_GuideSkillFinish);
    }
    
    void OnClick(GameObject kGo)
    {
        if (kGo == m_kFirstBtn)
        {
            m_nClickBtnOneCount++;
            // From the second click on, the panel switch happens even if no card button could be
            // clicked.
            if (m_nClickBtnOneCount > 1)
            {
                m_kGuideOne.SetActive(false);
                m_kGuideTwo.SetActive(true);
            }

            // A successful pick also switches the panel and allows the skill press.
            if (GetGuideCardBtn(1))
            {
                m_kGuideOne.SetActive(false);
                m_kGuideTwo.SetActive(true);
                m_bCardSelected = true;
            }
            else
            {
                m_bCardSelected = false;
            }
        }
        else if (kGo == m_kSecondBtn)
        {
            m_nClickBtnTwoCount++;
            if (m_nClickBtnTwoCount > 1)
            {
                // Later clicks only close the guide. The first click presses the skill button if a
                // card was picked, then closes either way.
                Game.Instance().GetGuide().Close();
            }
            else
            {
                if (m_bCardSelected)
                {
                    GetSkillBtn();
                }

                Game.Instance().GetGuide().Close();
            }
        }
		else if (kGo == m_kThirdBtn)
        {
            m_nClickBtnThreeCount++;
            if (m_nClickBtnThreeCount > 1)
            {
                m_kGuideThree.SetActive(false);
                m_kGuideFour.SetActive(true);
            }

            // Same flow as the first button, but it picks the second active card button counted
            // from the end.
            if (GetGuideCardBtn(2))
            {
                m_kGuideThree.SetActive(false);
                m_kGuideFour.SetActive(true);
                m_bCardSelected = true;
            }
            else
            {
                m_bCardSelected = false;
            }
        }
        else if (kGo == m_kForthBtn)
        {
            m_nClickBtnFourCount++;
            if (m_nClickBtnFourCount > 1)
            {
                Game.Instance().GetGuide().Close();
            }
            else
            {
                if (m_bCardSelected)
                {
                    GetSkillBtn();
                }

                Game.Instance().GetGuide().Close();
            }
        }
    }
}
