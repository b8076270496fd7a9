/*
 * Steps through the hint list behind a full-screen button. The first hint shows half a second
 * after Show, and each click swaps to the next hint. After the last one the finish-guide message
 * is sent with type 8 and the guide is closed.
 */
using UnityEngine;
using sanguoprotocol;

public class UIGuide_Buzhen2 : UIGuideBase
{
    public GameObject[] m_kGoList = new GameObject[3];
    public GameObject m_kFullScreenBtn;
    int m_nCurIndex = 0;
    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(m_kFullScreenBtn).onClick += OnClick;
    }

    public override void Show(GameObject kParent)
    {
        // The index is reset here because the delayed ShowBtn reads it.
        m_nCurIndex = 0;
        m_kFullScreenBtn.SetActive(false);
        gameObject.SetActive(true);
        Invoke("ShowBtn", 0.5f);
    }
    void ShowBtn()
    {
        m_kFullScreenBtn.SetActive(true);
        m_kGoList[m_nCurIndex].SetActive(true);
    }
    void OnClick(GameObject kGo)
    {
        // Ignores clicks once every hint has been passed, so the finish message goes out only once
        // per Show. With three hints the index stops at 3.
        if(m_nCurIndex > m_kGoList.Length - 1)
        {
            return;
        }
        m_kGoList[m_nCurIndex].SetActive(false);
        m_nCurIndex++;
        if (m_nCurIndex >= m_kGoList.Length)
        {
            CSFinishGuide kMsg = new CSFinishGuide();
            kMsg.prototype = 301;
            kMsg.eGuideType = 8;
            Game.Instance().GetNetMsgSender().Send(kMsg, ProtocolType.CS_FINISH_GUIDE);
            Game.Instance().GetGuide().Close();
        }
        else
        {
            m_kGoList[m_nCurIndex].SetActive(true);
        }
    }
}
