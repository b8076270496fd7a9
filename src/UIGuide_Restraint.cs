/*
 * Reveals the hint objects one every half second after Show and stops the repeat once all are on.
 * A full-screen click at any time, even mid-reveal, finishes the guide with type 3.
 */
using UnityEngine;
using sanguoprotocol;

public class UIGuide_Restraint : UIGuideBase
{
    public GameObject[] m_kGoList = new GameObject[4];
    int m_nCurIndex = 0;
    public GameObject m_kFullScreenBtn;

    public override void Show(GameObject kParent)
    {
        gameObject.SetActive(true);
        InvokeRepeating("RepeatFunction", 0.5f, 0.5f);
        UIEventListener.Get(m_kFullScreenBtn).onClick += OnClick;
    }

    void RepeatFunction()
    {
        m_kGoList[m_nCurIndex].SetActive(true);
        m_nCurIndex++;
        // Cancelling at the end keeps the next tick from indexing past the list.
        if(m_nCurIndex >= m_kGoList.Length)
        {
            CancelInvoke("RepeatFunction");
        }
    }

    void OnClick(GameObject kGo)
    {
        CSFinishGuide kMsg = new CSFinishGuide();
        kMsg.prototype = 301;
        kMsg.eGuideType = 3;
        Game.Instance().GetNetMsgSender().Send(kMsg, ProtocolType.CS_FINISH_GUIDE);
        Game.Instance().GetGuide().Close();
    }
}
