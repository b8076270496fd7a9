/*
 * Shows the opening story hint over the main UI. Start lays out the text panels and loads the
 * portrait texture from m_kEldeliaIngerPath. Show positions the go button for the current aspect
 * ratio and puts the highlight on the main UI's story button. Clicking the go button forwards the
 * click to the main UI and reports the guide finished with type 0. It then closes the guide, turns
 * on path finding and broadcasts a goto message for the next task's NPC.
 */
using UnityEngine;
using sanguoprotocol;

public class UIGuide_Story : UIGuideBase
{
	
	
	public GameObject m_kGo1;
    public GameObject m_kGo2;
    public GameObject m_kFullScreenBtn;
    public GameObject m_kGoBtn; //按钮GO
    public Transform m_kHead;//第一个新手蒙版


	
	public GameObject m_kEldeliaGuideText;
    
	public GameObject m_kEldeliaTexJuqing; //剧情正文面板
    
    public UITexture m_kEldeliaGuideInger;
    
    public string m_kEldeliaIngerPath;

	// Use this for initialization
	void Start () 
    {
		
		m_kEldeliaGuideText.transform.localPosition = new Vector3(125,-140,-1);
		m_kEldeliaGuideText.transform.localScale = new Vector3(1024,40,1);
        RenderUtility.LoadUITexture(
            m_kEldeliaGuideInger,
            m_kEldeliaIngerPath,
            RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED,
            null); 
		
		
		m_kEldeliaTexJuqing.transform.localPosition = new Vector3(2.44f,4.89f,-1);
        m_kEldeliaTexJuqing.transform.localScale = new Vector3(110 ,145 , 1);
	}
	
    public override void Show(GameObject kParent)
    {
        // The x offset is zero at a 3:2 aspect, and wider screens push the button right by half of
        // the extra width. For 16:9: 1.778 / 1.5 ≈ 1.185, 960 × 1.185 − 960 ≈ 178, so x ≈ 395.65 +
        // 89 ≈ 484.5.
        float fWidthDim = Screen.width/(float)Screen.height;
        float fSceenWidth = 1.5f;
        float fValue = fWidthDim/fSceenWidth;
        float fXDim = (960*fValue) - 960;
        m_kGoBtn.transform.localPosition = new Vector3(395.6509f+fXDim/2, 233.8666f, -1);
        m_kParent = kParent;
        m_kGo1.SetActive(true);

        m_kGo2.SetActive(false);
        gameObject.SetActive(true);
        UIEventListener.Get(m_kGoBtn).onClick += OnClick;
        // Show expects the parent passed in to carry UIMain, whose story-button position places
        // the highlight.
        UIMain kUIMain = m_kParent.GetComponent<UIMain>();
        m_kHead.localPosition = kUIMain.GetGuideStoryBtnPos();
    }
    void Show2()
    {
        m_kGo2.SetActive(true);
    }
    void OnClick(GameObject kGo)
    {
        UIMain kUIMain = m_kParent.GetComponent<UIMain>();
        if(kUIMain != null)
        {
            // The main UI receives the go button as the sender, along with true.
            kUIMain.OnBtnGoClick(kGo,true);
        }
        CSFinishGuide kMsg = new CSFinishGuide();
        kMsg.prototype = 301;
        kMsg.eGuideType = 0;
        Game.Instance().GetNetMsgSender().Send(kMsg, ProtocolType.CS_FINISH_GUIDE);
        Game.Instance().GetGuide().Close();
        Singleton<GameGlobalData>.Instance().SetFindPathState(true);
        CSVNPC.Item kNpc;
        // The next task's NPC comes from the task system and is broadcast with MN_PlayerGoto after
        // path finding is switched on.
        Singleton<SYSTaskSystem>.Instance().GetNextNpcByTask(out kNpc);
        MessageHelper.Broadcast<CSVNPC.Item>(MessageName.MN_PlayerGoto, kNpc);
    }
}
