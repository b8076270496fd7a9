/*
 * Guides the player through a card-stone upgrade. Each click on the highlighted step object first
 * drives the matching real screen, then hides that step and shows the next. Update looks up the
 * main, troop, card-operation and card-stone screens by type until it finds each one. On the first
 * pass it places a copy of the main UI's troop button under step 0. Finishing, either after the
 * last step or after enough background clicks, sends the finish-guide message with type 11, closes
 * the guide and destroys this object.
 */
using UnityEngine;
using sanguoprotocol;

public class UIGuide_SiShengShi : UIGuideBase
{
    public GameObject[] m_kGoList = new GameObject[4];
    public GameObject m_kBtnSiShengShi;
    public GameObject m_kBtn;
    UIMain m_kUIMain;
    UIBudui m_kUIBudui;
    UICardOperation m_kUICardOperation;
    UICardStone m_kUICardStone;
    int m_nCurStep = 0;
    int m_nTestStep = 0;//临时代码控制
    // Use this for initialization
    void Awake()
    {
        for (int i = 0; i < m_kGoList.Length; i++)
        {
            UIEventListener.Get(m_kGoList[i]).onClick += OnBtnClick;
        }
    }

    // Update is called once per frame
    public void Update()
    {
        // Only m_kUIMain is tested here, so this setup runs in the first Update and needs a UIMain
        // already in the scene.
        if (m_kUIMain == null)
        {
            m_kUIMain = FindObjectOfType<UIMain>();
            Transform kTrans = NGUITools.AddChild(m_kGoList[0], m_kUIMain.m_kBtnTroop).transform;
            kTrans.localPosition = new Vector3(m_kUIMain.m_kBtnTroop.transform.localPosition.x, m_kUIMain.m_kBtnTroop.transform.localPosition.y, -1);
            m_kGoList[0].SetActive(true);
            m_kGoList[0].GetComponent<BoxCollider>().center = kTrans.localPosition;
            m_kBtnSiShengShi.transform.localPosition = kTrans.localPosition;
        }
        if (m_kUIBudui == null)
        {
            m_kUIBudui = FindObjectOfType<UIBudui>();
        }
        if (m_kUICardOperation == null)
        {
            m_kUICardOperation = FindObjectOfType<UICardOperation>();
        }
        if (m_kUICardStone == null)
        {
            m_kUICardStone = FindObjectOfType<UICardStone>();
        }
    }

    public override void Show(GameObject kParent)
    {
        m_kParent = kParent;
        UIEventListener.Get(m_kBtn).onClick += OnBtnBGClick; //临时代码控制
        gameObject.SetActive(true);
    }

    void OnBtnBGClick(GameObject go) //临时代码控制 
    {
        m_nTestStep++;
        // With four entries the ninth background click finishes the guide, because 9 > 8.
        if (m_nTestStep > m_kGoList.Length * 2)
        {
            GuideFinish();
        }
    }    
    void OnBtnClick(GameObject go)
    {
        if (m_nCurStep >= m_kGoList.Length)
        {
            GuideFinish();
            return;
        }
        switch (m_nCurStep)
        {
            case 0:
                m_kUIMain.GuideSiShengShi(0);
                break;
            case 1:
                OnClickBuDui();
                break;
            case 2:
                OnClickCardOperation();
                break;
            case 3:
                OnClickCardStone();
                break;
        }
        // The step advances even when its action returned early for lack of a first card, so the
        // highlight moves on regardless.
        m_kGoList[m_nCurStep++].SetActive(false);
        if (m_nCurStep < m_kGoList.Length)
        {
            m_kGoList[m_nCurStep].SetActive(true);
        }
        else
        {
            GuideFinish();
        }
    }    
    //布队选到第一张卡牌
    void OnClickBuDui()
    {
        // Every step action checks IsFirstCardExist on the troop screen, so m_kUIBudui must
        // already have been found by Update.
        if(!m_kUIBudui.IsFirstCardExist())
        {
            return;
        }
        m_kUIBudui.OnButtonClick(m_kUIBudui.m_kBtnOperation);
    }
    void OnClickCardOperation()
    {
        if (!m_kUIBudui.IsFirstCardExist())
        {
            return;
        }
        // The value passed is 2, because m_nCurStep is incremented only after the switch.
        m_kUICardOperation.GuideSiShengShi(m_nCurStep);
    }
    void OnClickCardStone()
    {
        if(!m_kUIBudui.IsFirstCardExist())
        {
            return;
        }
        // Uses stone button index 3, so m_kStoneBtn needs at least four entries. The button
        // receives its own upgrade button as the sender.
        m_kUICardStone.m_kStoneBtn[3].OnUpgradeStone(m_kUICardStone.m_kStoneBtn[3].m_kUpgradeBtn);
    }
    void GuideFinish()
    {
        CSFinishGuide kMsg = new CSFinishGuide();
        kMsg.prototype = 301;
        kMsg.eGuideType = 11;
        Game.Instance().GetNetMsgSender().Send(kMsg, ProtocolType.CS_FINISH_GUIDE);
        Game.Instance().GetGuide().Close();
        Destroy(gameObject);
    }
}
