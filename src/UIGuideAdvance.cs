/*
 * Tutorial overlay for card advancement that walks through six step objects, with one shown at a
 * time. Update lazily finds the main, browse, operation and advance screens. The first time it
 * finds the main screen, it copies the main card button into step 0. Each click calls the matching
 * screen's GuideAdvance hook, hides that step and shows the next one. After the last step,
 * GuideFinish reports the guide type to the server, asks the guide to close and destroys this
 * overlay.
 */
using UnityEngine;

public class UIGuideAdvance : UIGuideBase
{
    public GameObject m_kBtnCardBrowse;
    public GameObject m_kBtn;

    private UIMain m_kUIMain;
    private UICardBrowse m_kUICardBrowse;
    private UICardOperation m_kUICradOperation;
    private UICardAdvance m_kUICardAdvance;

    public GameObject[] m_kGoList = new GameObject[6];

    private int m_nCurStep = 0;
    /// <summary>
    /// Counts background taps; more than twice the step count (13 taps with six steps) ends the
    /// guide.
    /// </summary>
    private int m_nTestStep = 0;

    void Awake()
    {
        for (int i = 0; i < m_kGoList.Length; i++)
        {
            UIEventListener.Get(m_kGoList[i]).onClick += OnBtnClick;
        }
    }

    public void Update()
    {
        if (m_kUIMain == null)
        {
            m_kUIMain = FindObjectOfType<UIMain>();
            // Needs a UIMain in the scene on the first Update. The copied button is placed at the
            // real button's position with z set to -1.
            Transform t = NGUITools.AddChild(m_kGoList[0], m_kUIMain.m_kBtnCard).transform;
            t.localPosition = new Vector3(m_kUIMain.m_kBtnCard.transform.localPosition.x, m_kUIMain.m_kBtnCard.transform.localPosition.y, -1);
            m_kGoList[0].SetActive(true);
            // The collider and browse button are moved to the copy's position so the tap lands
            // over the real button.
            m_kGoList[0].GetComponent<BoxCollider>().center = t.localPosition;
            m_kBtnCardBrowse.transform.localPosition = t.localPosition;
        }

        if (m_kUICardBrowse == null)
        {
            m_kUICardBrowse = FindObjectOfType<UICardBrowse>();
        }

        if (m_kUICradOperation == null)
        {
            m_kUICradOperation = FindObjectOfType<UICardOperation>();
        }

        if (m_kUICardAdvance == null)
        {
            m_kUICardAdvance = FindObjectOfType<UICardAdvance>();
        }
    }

    public override void Show(GameObject kParent)
    {
        m_kParent = kParent;
        // Each Show call adds the background handler again.
        UIEventListener.Get(m_kBtn).onClick += OnBtnBGClick;
        gameObject.SetActive(true);
    }

    void OnBtnBGClick(GameObject go)
    {
        m_nTestStep++;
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
        }

        switch (m_nCurStep)
        {
            case 0:
                // Only steps 0 to 2 forward to a screen hook; steps 3 to 5 just advance.
                m_kUIMain.GuideAdvance(m_nCurStep);
                break;

            case 1:
                m_kUICardBrowse.GuideAdvance(m_nCurStep);
                break;

            case 2:
                m_kUICradOperation.GuideAdvance(m_nCurStep);
                break;

            case 3:
                // 点击完卡牌
                break;

            case 4:
                break;

            case 5:
                break;
        }

        // Hides the current step, then increments the step index.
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

    private void GuideFinish()
    {
        sanguoprotocol.CSFinishGuide kSend = new sanguoprotocol.CSFinishGuide();
        kSend.prototype = 301;
        kSend.eGuideType = (byte)GuideType.GuideType_Advance;
        Game.Instance().GetNetMsgSender().Send(kSend, ProtocolType.CS_FINISH_GUIDE);

        Game.Instance().GetGuide().Close();
        GameObject.Destroy(gameObject);
    }
}
