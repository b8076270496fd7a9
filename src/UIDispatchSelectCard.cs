/*
 * Lets the player pick idle cards to send to the current dispatch map, ten per page. SetData loads
 * the guids of cards that meet the map's power limit and draws the first page. Selection is kept
 * in UIDispatchSelectItemCard's static list. Confirming asks the player again, then sends the
 * selection with the map id and closes. Closing or disabling clears the selection and goes back to
 * page 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIDispatchSelectCard : MonoBehaviour
{
    private const int Default_Count_EverPage = 10;

    public GameObject m_kGrid;
    
    public GameObject m_kClose;

    public GameObject m_kConfirm;

    public GameObject m_kLeft;
    
    public GameObject m_kRight;

    private int m_nPageNum;

    private int m_nMaxPageNum;

    public UIDispatch m_kDispatch;

    public UILabel m_kLabPageNum;

    public UILabel m_kLabCardNum;

    public UILabel m_kDispatchTarget;

    private UIPlayerCard m_kUIPlayerCard;

    /// <summary>
    /// Every pooled card gets its own UIDispatchSelectItemCard, but this keeps only the last one.
    /// That works because the selection list it reads is static and shared.
    /// </summary>
    private UIDispatchSelectItemCard kDisItem;

    private List<int> kList = new List<int>();

    private List<int> kSelectList = new List<int>();

    private List<UIPlayerCard> kCardItemList = new List<UIPlayerCard>();

    // Use this for initialization
    void Awake()
    {
        InitUI();
    }

    void Start()
    {
        UIEventListener.Get(m_kClose).onClick += OnClose;

        UIEventListener.Get(m_kLeft).onClick += OnChangePage;

        UIEventListener.Get(m_kRight).onClick += OnChangePage;

        UIEventListener.Get(m_kConfirm).onClick += OnConfirm;
    }

    /// <summary>
    /// Disabling resets the state for the next opening: the selection is cleared and page 1 is
    /// redrawn.
    /// </summary>
    void OnDisable()
    {
        kDisItem.ClearSelected();
        
        m_nPageNum = 1;
        
        RefreshUI();
    }

    void Update()
    {
        // The labels are rebuilt every frame; the free slots are the maximum card count minus the
        // cards already dispatched.
        m_kLabPageNum.text = m_nPageNum.ToString() + "/" + m_nMaxPageNum.ToString();
        int nIdleCardNum = SysDispatch.Instance().GetMaxCardCount() - SysDispatch.Instance().GetAccreditCardNum();
        if (kDisItem == null)
        {
            m_kLabCardNum.text = string.Format(ConstString.UI_Dispatch_Selected, 0, nIdleCardNum);
        }
        else
        {
            m_kLabCardNum.text = string.Format(ConstString.UI_Dispatch_Selected, kDisItem.GetSelectedCount(), nIdleCardNum);
        }
	}

    /// <summary>
    /// Ten small card views are cloned from one factory card. If a clone lacks UIPlayerCard, the
    /// loop stops and the pool stays shorter.
    /// </summary>
    void InitUI()
    {
        m_nPageNum = 1;

        m_kUIPlayerCard = UICardFactory.GetUIPlayerCard();

        for (int i = 0; i < Default_Count_EverPage; ++i)
        {
            GameObject item = NGUITools.AddChild(m_kGrid, m_kUIPlayerCard.gameObject);

            UIPlayerCard kUIPlayerCardLocal = item.GetComponent<UIPlayerCard>();

            if (kUIPlayerCardLocal == null)
            {
                return;
            }

            kUIPlayerCardLocal.gameObject.transform.localPosition += new Vector3(0, 0, -1);

            kUIPlayerCardLocal.gameObject.transform.localScale = new Vector3(0.45f, 0.45f, 1.0f);

            kUIPlayerCardLocal.SetDisplayType( EBigCardDisplayType.DT_Small);

            kCardItemList.Add(kUIPlayerCardLocal);

            //处理点击事件
            kDisItem = kUIPlayerCardLocal.gameObject.AddComponent<UIDispatchSelectItemCard>();
        }
    }

    /// <summary>
    /// The page count is the card count divided by 10, rounded up, and is never below 1. For
    /// example, 23 cards give 3 pages, 20 give 2 and 0 give 1.
    /// </summary>
    void RefreshUI()
    {
        m_nMaxPageNum = 0;
        if (kList.Count % Default_Count_EverPage == 0)
        {
            m_nMaxPageNum = kList.Count / Default_Count_EverPage;

            if (m_nMaxPageNum == 0)
            {
                m_nMaxPageNum = 1;
            }
        }
        else
        {
            m_nMaxPageNum = kList.Count / Default_Count_EverPage + 1;
        }
        
		for ( int i = 0 ; i < kCardItemList.Count ; ++ i )
		{
			kCardItemList[i].gameObject.SetActive(false);
			
            // Slot i shows card i + (page − 1) × 10. On page 3 of 23 cards, slots 0–2 show cards
            // 20–22 and the rest stay hidden.
            if(i + (m_nPageNum - 1) * Default_Count_EverPage < kList.Count)
            {
                kCardItemList[i].SetCardWithOutTroop(kList[i + (m_nPageNum - 1) * Default_Count_EverPage], false);
                
                kCardItemList[i].gameObject.SetActive(true);
            }
		}
		
        m_kGrid.GetComponent<UIGrid>().repositionNow = true;
        
        m_kDispatchTarget.text = string.Format(ConstString.UI_Dispatch_TargetArea, m_kDispatch.GetCurMapName()) + string.Format(ConstString.UI_DispatchMapLimit, m_kDispatch.GetCurMapZhanliLimit());
	}

    /// <summary>
    /// kList is replaced, not merged, and the current page number is kept.
    /// </summary>
    public void SetData(int nMapId)
    {
        int nLimit = SysDispatch.Instance().GetMapZhanLiLimit(nMapId);
        
        kList = SysDispatch.Instance().OnGetCardGuidListByZhanli(nLimit);

        RefreshUI();
    }

    void OnClose(GameObject kGo)
    {
        gameObject.SetActive(false);

        kDisItem.ClearSelected();
    }

    void OnChangePage(GameObject kGo)
    {
        if (kGo == m_kLeft)
        {
            if (m_nPageNum > 1)
            {
                m_nPageNum -= 1;

                RefreshUI();
            }
        }
        else if (kGo == m_kRight)
        {
            if (m_nPageNum < m_nMaxPageNum)
            {
                m_nPageNum += 1;

                RefreshUI();
            }
        }
    }

    void OnConfirm(GameObject kGo)
    {
        // An empty selection shows a notice and opens no dialog.
        if (kDisItem.GetSelectedList().Count <= 0)
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_Dispatch_NotSelect);

            return;
        }


        GameObject kObj = Singleton<UIManager>.Instance().ShowConfirmAskUI(ConstString.UI_Dispatch_SelectedConfirm);

        // The dialog is moved one unit along negative z. Its confirm and cancel events are wired
        // to the handlers below.
        kObj.transform.localPosition += new Vector3(0, 0, -1);

        kObj.GetComponent<UIMessageBoxConfirm>().m_eventOnConfirm += OnConfirmSelectCard;
        
        kObj.GetComponent<UIMessageBoxConfirm>().m_eventOnCancel += OnCloseAskUI;
    }

    private void OnConfirmSelectCard()
    {
        SysDispatch.Instance().OnReqSelectDispatch(kDisItem.GetSelectedList(), m_kDispatch.GetCurMapId());

        // Hiding here runs OnDisable, which clears the selection after the request has been sent.
        gameObject.SetActive(false);
    }

    private void OnCloseAskUI()
    {
        Singleton<UIManager>.Instance().OnCloseConfirmAskUI();
    }
}
