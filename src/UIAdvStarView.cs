/*
 * Builds the advance-star carousel by cloning one item template per card and giving each clone its
 * card ID. Gold-quality cards go to the left of centre and diamond-quality cards to the right. A
 * spring panel then shifts the grid so the first diamond card sits at x 0, or the first gold card
 * when there are no diamonds. The help and close buttons open the help view or close this one.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAdvStarView : MonoBehaviour {
    public GameObject m_kAnchor;
    public GameObject m_kGrid;
    public UIAdvSelectItem m_kItem;
    public GameObject m_kHelpBtn;
    public GameObject m_kBtnClose;
    public GameObject m_kDraggablePanel;
    public SpringPanel m_kSpring;

    private List<int> kGoldList = new List<int>();
    private List<int> kDiamondList = new List<int>();
    private List<UIAdvSelectItem> kSelectItemList = new List<UIAdvSelectItem>();
    private int nMinItemNum;

    private int nMinType = -1;
    private int m_nType;
    
	// Use this for initialization
	void Start () {
        InitUI();
        UIEventListener.Get(m_kHelpBtn).onClick += OnHelp;
        UIEventListener.Get(m_kBtnClose).onClick += OnClose;
	}

    void InitUI()
    {
        kDiamondList = Singleton<SYSCardSystem>.Instance().GetAdvStarCardListByQuality(ECardQuality.CQ_Diamond);
        kGoldList = Singleton<SYSCardSystem>.Instance().GetAdvStarCardListByQuality(ECardQuality.CQ_Gold);

        float fLeftX = -135;
        float fRightX = 135;
        float fSizeOffset = 175;
        List<GameObject> kLeftCardList = new List<GameObject>();
        List<GameObject> kRightCardList = new List<GameObject>();
        for(int i = 0; i < kGoldList.Count ; ++i)
        {
            GameObject temp = NGUITools.AddChild(m_kGrid.gameObject, m_kItem.gameObject);
            
            // Gold cards step leftward 175 apart from -135, so index 2 lands at -485.
            temp.transform.localPosition = new Vector3(fLeftX - i * fSizeOffset, 0, 0);
            temp.transform.localScale = new Vector3(1, 1, 1);
            kLeftCardList.Add(temp);
        }
        for (int i = 0; i < kDiamondList.Count; ++i)
        {
            GameObject temp = NGUITools.AddChild(m_kGrid.gameObject, m_kItem.gameObject);

            // Diamond cards step rightward from 135, so index 1 sits at 310.
            temp.transform.localPosition = new Vector3(fRightX + i * fSizeOffset, 0, 0);
            temp.transform.localScale = new Vector3(1, 1, 1);
            kRightCardList.Add(temp);
        }

        for (int i = 0; i < kLeftCardList.Count;++i)
        {
            kLeftCardList[i].GetComponent<UIAdvSelectItem>().SetData(kGoldList[i]);
        }
        for (int i = 0; i < kRightCardList.Count; ++i)
        {
            kRightCardList[i].GetComponent<UIAdvSelectItem>().SetData(kDiamondList[i]);
        }

        float fOffset = 0;
        if (kDiamondList.Count > 0)
        {
            fOffset = -fRightX;
        }
        else
        {
            fOffset = -fLeftX;
        }
        // The template is hidden only after cloning, so the clones stay active.
        m_kItem.gameObject.SetActive(false);
        // Moving by -135 brings the first diamond card at 135 to 0. With no diamonds, +135 centres
        // the first gold card, which sits at -135.
        m_kSpring.target.x = fOffset;
        m_kSpring.enabled = true;

    }
	

    void OnClose(GameObject kGo)
    {
        UIManager.Instance().CloseFiveStarViewUI();
    }

    void OnTitleReturn()
    {
        UIManager.Instance().CloseFiveStarViewUI();
    }

    void OnHelp(GameObject kGO)
    {
        GameObject pkGo = UIManager.Instance().ShowHelpUI(UIHelp.HelpItem.HI_AdvanceStarView);

        // Pushes the help view one unit along negative z from where ShowHelpUI placed it.
        pkGo.transform.localPosition += new Vector3(0, 0, -1);
    }

    
}
