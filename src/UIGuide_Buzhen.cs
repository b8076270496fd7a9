/*
 * Steps through hint objects behind a full-screen button. Show resets the index and reveals the
 * button and the first hint half a second later. Each click hides the current hint and shows the
 * next, and after the last hint the finish-guide message is sent with type 2 and the guide is
 * closed.
 */
using UnityEngine;
using sanguoprotocol;

public class UIGuide_Buzhen : UIGuideBase
{

    public GameObject[] m_kGoList = new GameObject[1];
    public GameObject m_kFullScreenBtn;
    int m_nCurIndex = 0;
	// Use this for initialization
	void Start () 
    {
        UIEventListener.Get(m_kFullScreenBtn).onClick += OnClick;
	}
	
    public override void Show(GameObject kParent)
    {
        m_nCurIndex = 0;
        m_kFullScreenBtn.SetActive(false);        
        gameObject.SetActive(true);
        // The button stays inactive during the delay, so no click can be handled before the first
        // hint appears.
        Invoke("ShowBtn",0.5f);
    }
    void ShowBtn()
    {
        m_kFullScreenBtn.SetActive(true);
        m_kGoList[m_nCurIndex].SetActive(true);
    }
    void OnClick(GameObject kGo)
    {
        // Once the index has passed 5, a click destroys this object instead of advancing. This
        // check does not depend on the list length.
        if(m_nCurIndex > 5)
        {
            Destroy(gameObject);
            return;
        }
        if(m_nCurIndex < m_kGoList.Length)
        {
            m_kGoList[m_nCurIndex].SetActive(false);
        }
        m_nCurIndex++;
        // With the default single entry, the first click already reaches this branch.
        if (m_nCurIndex >= m_kGoList.Length)
        {
            CSFinishGuide kMsg = new CSFinishGuide();
            kMsg.prototype = 301;
            kMsg.eGuideType = 2;
            Game.Instance().GetNetMsgSender().Send(kMsg, ProtocolType.CS_FINISH_GUIDE);
            Game.Instance().GetGuide().Close();    
        }
        else
        {
            m_kGoList[m_nCurIndex].SetActive(true);
        }
    }
}
