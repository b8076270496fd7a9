/*
 * Reveals the hint objects one every 0.7 seconds after Show and cancels the repeat once all are
 * on. The first click on the full-screen button swaps the first text for the second. A click while
 * the first text is hidden sends the finish-guide message with type 1 and closes the guide.
 */
using UnityEngine;
using sanguoprotocol;

public class UIGuide_Tech : UIGuideBase
{
    public GameObject[] m_kGoList = new GameObject[7];
    /// <summary>
    /// Both the first delay and the repeat interval of the reveal. With seven entries the last one
    /// appears about 4.9 s after Show.
    /// </summary>
    private static float fFrequency = 0.7f;
    public GameObject m_kGo1;
    public GameObject m_kFullScreenBtn;
    public GameObject m_kGuideTxt1;
    public GameObject m_kGuideTxt2;

    int m_nCurIndex = 0;
	// Use this for initialization
	void Start () 
    {
        UIEventListener.Get(m_kFullScreenBtn).onClick += OnClick;
	}
	
	public override void Show(GameObject kParent)
	{
		
        gameObject.SetActive(true);
        InvokeRepeating("ShowGoList", fFrequency, fFrequency);
    }    
    private void ShowGoList()
    {
        m_kGoList[m_nCurIndex].SetActive(true);
        m_nCurIndex++;
        // Cancelling once the index reaches the list length keeps the next tick from indexing past
        // the end.
        if (m_nCurIndex >= m_kGoList.Length)
		{
            CancelInvoke("ShowGoList");
        }
    }
    void OnClick(GameObject kGo)
    {
        if (m_kGuideTxt1.activeSelf)
        {
            m_kGuideTxt1.SetActive(false);
            m_kGuideTxt2.SetActive(true);
        }  
        else
        {
            CSFinishGuide kMsg = new CSFinishGuide();
            kMsg.prototype = 301;
            kMsg.eGuideType = 1;
            Game.Instance().GetNetMsgSender().Send(kMsg, ProtocolType.CS_FINISH_GUIDE);
            Game.Instance().GetGuide().Close();
        }
    }
}
