/*
 * Runs a resource guide driven by two full-screen buttons. Start sets the positions and scales of
 * the four text root/text pairs. Show schedules the first pointer 0.8 seconds later and hooks both
 * buttons to a single handler. The first button swaps its text pages, then switches the step
 * panels and schedules the second pointer. The second button also swaps its text, then sends the
 * finish-guide message with type 6 and closes the guide.
 */
using UnityEngine;
using sanguoprotocol;

public class UIGuide_Res_Prod : UIGuideBase
{
    /// <summary>
    /// Entries 1 and 3 are turned on by the delayed ShowFirstFinger and ShowSecondFinger. The first
    /// button's second stage hides 0 and 1 and shows 2.
    /// </summary>
    public GameObject[] m_kGoList = new GameObject[4];
    public GameObject m_kGo2_1;
    public GameObject m_kGo2_2;
    public GameObject m_kGo4_1;
    public GameObject m_kGo4_2;
    public GameObject m_kFullScreenBtn1;
    public GameObject m_kFullScreenBtn2;

    public GameObject m_kEldeliaGuideIncreaseTextRoot;
    public GameObject m_kEldeliaGuideIncreaseText;

    public GameObject m_kEldeliaGuideOutputTextRoot;
    public GameObject m_kEldeliaGuideOutputText;

    public GameObject m_kEldeliaAdminTextRoot;
    public GameObject m_kEldeliaAdminText;

    public GameObject m_kEldeliaGuideFiefTextroot;
    public GameObject m_kEldeliaGuideFiefText;

    public override void Show(GameObject kParent)
    {
        Invoke("ShowFirstFinger",0.8f);
        UIEventListener.Get(m_kFullScreenBtn1).onClick += OnClick;
        UIEventListener.Get(m_kFullScreenBtn2).onClick += OnClick;
        gameObject.SetActive(true);
    }

	void Start()
	{
				m_kEldeliaGuideIncreaseTextRoot.transform.localPosition = Vector3.zero;
				// Each root gets a wide, flat scale (1024×40, or 412×40 for the last pair). Each
				// text gets unit scale and z = -1, shifted 5 units down and slightly along x.
				m_kEldeliaGuideIncreaseTextRoot.transform.localScale = new Vector3(1024,40,1);
                m_kEldeliaGuideIncreaseText.transform.localPosition = new Vector3(0.19f,-5.0f,-1);
                m_kEldeliaGuideIncreaseText.transform.localScale = Vector3.one;
				
				m_kEldeliaGuideOutputTextRoot.transform.localPosition = Vector3.zero;
				m_kEldeliaGuideOutputTextRoot.transform.localScale = new Vector3(1024,40,1);
                m_kEldeliaGuideOutputText.transform.localPosition = new Vector3(0.19f,-5.0f,-1);
                m_kEldeliaGuideOutputText.transform.localScale = Vector3.one;
				
				m_kEldeliaAdminTextRoot.transform.localPosition = Vector3.zero;
				m_kEldeliaAdminTextRoot.transform.localScale = new Vector3(1024,40,1);
                m_kEldeliaAdminText.transform.localPosition = new Vector3(0.19f,-5.0f,-1);
                m_kEldeliaAdminText.transform.localScale = Vector3.one;
                
                m_kEldeliaGuideFiefTextroot.transform.localPosition = Vector3.zero;
				m_kEldeliaGuideFiefTextroot.transform.localScale = new Vector3(412,40,1);
                m_kEldeliaGuideFiefText.transform.localPosition = new Vector3(-0.26f,-5.0f,-1);
                m_kEldeliaGuideFiefText.transform.localScale = Vector3.one;
				
	}
    void ShowFirstFinger()
    {
        m_kGoList[1].SetActive(true);
    }
    void ShowSecondFinger()
    {
        m_kGoList[3].SetActive(true);
    }
    void OnClick(GameObject kGo)
    {
        // Both buttons share this handler, so the sender decides which half of the guide advances.
        if(kGo == m_kFullScreenBtn1)
        {
            // The first press only flips the m_kGo2 text pair. Once m_kGo2_1 is inactive, the next
            // press moves on to the step panels.
            if (m_kGo2_1.activeSelf)
            {
                m_kGo2_1.SetActive(false);
                m_kGo2_2.SetActive(true);
            }
            else
            {
                m_kGoList[0].SetActive(false);
                m_kGoList[1].SetActive(false);
                m_kGoList[2].SetActive(true);
                // The next pointer appears after the same 0.8 s delay Show uses for the first one.
                Invoke("ShowSecondFinger", 0.8f);
            }
        }
        else
        {
			
            // Button 2 follows the same two-stage pattern, and its second stage ends the guide.
            if (m_kGo4_1.activeSelf)
            {
                m_kGo4_1.SetActive(false);
                m_kGo4_2.SetActive(true);
            }
            else
            {
                CSFinishGuide kMsg = new CSFinishGuide();
                kMsg.prototype = 301;
                kMsg.eGuideType = 6;
                Game.Instance().GetNetMsgSender().Send(kMsg, ProtocolType.CS_FINISH_GUIDE);
                Game.Instance().GetGuide().Close();
            }
        }
        
    }
}
