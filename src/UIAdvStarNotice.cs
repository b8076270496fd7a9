/*
 * Shows a notice panel with one action button, whose click handler depends on which SetNotic
 * overload was called last. The card-ID overload builds the text from the card's name. It shows a
 * challenge button only when the card is not owned but is among the advance materials. The string
 * overload shows the given text, plus a dispatch button when that feature is open.
 */
using UnityEngine;

public class UIAdvStarNotice : MonoBehaviour {

    public UILabel m_kLabNotic;
    public GameObject m_kBtn;
    public GameObject m_kClose;
	// Use this for initialization
	void Start () {
        UIEventListener.Get(m_kClose).onClick += OnClose;
	}

    void OnGoChallenge(GameObject kGo)
    {
        // Closes both advance-star views before showing the boss challenge UI.
        UIManager.Instance().CloseAdvStarUI();
        UIManager.Instance().CloseFiveStarViewUI();
        Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_BOSS_CHALLENGE);

    }

    public void SetNotic(int nId )
    {
        // Any click handler set by an earlier call is removed first, so a single click runs only
        // this handler once.
        UIEventListener.Get(m_kBtn).onClick -= OnGoChallenge;
        UIEventListener.Get(m_kBtn).onClick -= OnGoDispatch;
        UIEventListener.Get(m_kBtn).onClick += OnGoChallenge;


        // An unknown card ID returns after the challenge handler is set but before the text or
        // button change.
        CSVCard.Item item = CSVCard.Instance().GetItem( nId );
        if (item == null)
            return;

        string szCardName = item.strName;
        // Owning the card hides the button and shows the material text.
        if (Singleton<SYSCardSystem>.Instance().GetCardByCSVID(nId) != SYSCardSystem.INVALID_GUID)
        {
            m_kBtn.SetActive(false);
            m_kLabNotic.text = string.Format( ConstString.UI_Card_GetMaterial , szCardName);
        }
        else if(Singleton<SYSCardSystem>.Instance().GetAllMeterialCardList().Contains(nId))
        {
            //判断进阶原料是否有此卡牌，有就显示打副本
            m_kBtn.SetActive(true);
            m_kLabNotic.text = string.Format(ConstString.UI_Card_NoMaterial, szCardName) + ConstString.UI_AdvStar_HasChallenge;
        }
        else
        {
            //如果卡池没有，进阶原料没有：Notice：【卡牌名】需要凑齐5套方可进行进阶。

            m_kBtn.SetActive(false);
            m_kLabNotic.text = string.Format(ConstString.UI_Card_NoMaterial, szCardName);
        }
    }


    public void SetNotic(string strcontent)
    {
        // Earlier handlers are removed here as well on every call.
        UIEventListener.Get(m_kBtn).onClick -= OnGoChallenge;
        UIEventListener.Get(m_kBtn).onClick -= OnGoDispatch;
        UIEventListener.Get(m_kBtn).onClick += OnGoDispatch;


        m_kLabNotic.text = strcontent;

        m_kBtn.SetActive(SYSInfoSystem.Instance().IsOpened( BK_TYPE.BK_Dispatch));
    }

    void OnGoDispatch(GameObject kGo)
    {
        // The dispatch feature is checked again at click time; when it is closed, a notice is
        // posted and the panel closes.
        if (SYSInfoSystem.Instance().IsOpened(BK_TYPE.BK_Dispatch))
        {
            UIManager.Instance().CloseUI(FULLSCREENUI.UI_Weapon_Operation);
            Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_Dispatch);
        }
        else
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_Weapon_DispatchNotOpen);
            OnClose(null);
        }

    }

    void OnClose(GameObject kGo)
    {
        this.gameObject.SetActive(false);
    }

}
