/*
 * Shows a single-screen hint; a click on the full-screen button sends the finish-guide message
 * with type 7 and closes the guide.
 */
using UnityEngine;
using sanguoprotocol;

public class UIGuide_Plunder : UIGuideBase
{
    public GameObject m_kFullScreenBtn;
	
    public override void Show(GameObject kParent)
    {
        UIEventListener.Get(m_kFullScreenBtn).onClick += OnClick;
        gameObject.SetActive(true);
    }
    void OnClick(GameObject kGo)
    {
        CSFinishGuide kMsg = new CSFinishGuide();
        kMsg.prototype = 301;
        kMsg.eGuideType = 7;
        Game.Instance().GetNetMsgSender().Send(kMsg, 301);
        Game.Instance().GetGuide().Close();
    }
}
