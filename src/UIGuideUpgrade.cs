/*
 * Tutorial overlay for card upgrading that walks through five step objects, with one shown at a
 * time. Update lazily finds the main, troop, operation and upgrade screens. The first time it
 * finds the main screen, it copies the troop button into step 0. Each click calls that step's
 * GuideUpgrade hook, hides the step and shows the next. After the fifth step, GuideFinish sends
 * the upgrade guide type to the server, closes the guide and destroys this overlay.
 */
using UnityEngine;

public class UIGuideUpgrade : UIGuideBase
{
    public GameObject m_kBtnBudui;
    public GameObject m_kBtn;

    private UIMain m_kUIMain;
    private UIBudui m_kUIBudui;
    private UICardOperation m_kUICradOperation;
    private UICardUpgrade m_kUICardUpgrade;

    public GameObject[] m_kGoList = new GameObject[5];

    private int m_nCurStep = 0;
	/// <summary>
	/// Counts background taps; more than ten taps with five steps ends the guide early.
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
            // Needs a UIMain in the scene on the first Update. The troop button is copied into
            // step 0 at its own position with z set to -1.
            Transform t = NGUITools.AddChild(m_kGoList[0], m_kUIMain.m_kBtnTroop).transform;
            t.localPosition = new Vector3(m_kUIMain.m_kBtnTroop.transform.localPosition.x, m_kUIMain.m_kBtnTroop.transform.localPosition.y, -1);
            m_kGoList[0].SetActive(true);
            // The collider centre and the troop guide button are moved to the copy's position so
            // the tap covers the real button.
            m_kGoList[0].GetComponent<BoxCollider>().center = t.localPosition;
            m_kBtnBudui.transform.localPosition = t.localPosition;
        }

        if (m_kUIBudui == null)
        {
            m_kUIBudui = FindObjectOfType<UIBudui>();
        }

        if (m_kUICradOperation == null)
        {
            m_kUICradOperation = FindObjectOfType<UICardOperation>();
        }

        if (m_kUICardUpgrade == null)
        {
            m_kUICardUpgrade = FindObjectOfType<UICardUpgrade>();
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
		m_nTestStep ++;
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
            // Steps 0, 1, 2 and 4 call a screen's hook; step 3 only advances.
            case 0:
                m_kUIMain.GuideUpgrade(m_nCurStep);
                break;

            case 1:
                m_kUIBudui.GuideUpgrade(m_nCurStep);
                break;

            case 2:
                // 点击完卡牌
                m_kUICradOperation.GuideUpgrade(m_nCurStep);
                break;
            case 3:
                // 点击升级按钮
                break;

            case 4:
                // 到达升级界面
                m_kUICardUpgrade.GuideUpgrade(m_nCurStep);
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
        kSend.eGuideType = (byte)GuideType.GuideType_Upgrade;
        Game.Instance().GetNetMsgSender().Send(kSend, ProtocolType.CS_FINISH_GUIDE);

        Game.Instance().GetGuide().Close();
        GameObject.Destroy(gameObject);
    }
}
