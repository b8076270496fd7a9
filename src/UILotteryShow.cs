/*
 * Presents a card draw result in one of two modes chosen by Init. In pick mode, four face-down
 * backs are dealt and the player clicks one. The click callback from SetClicker decides whether to
 * proceed. LotteryCardsShow then puts the real card in the picked slot and decoys in the others,
 * plays a cutoff on the picked back, and 1.5 s later shows the real card large. Single mode skips
 * straight to that large view. The flags isWaiting and m_bCardBackMoving block extra clicks during
 * animations. Invoke timers order each step, and closing the large view or skipping it calls the
 * dealer set by SetFinishDealer.
 */
using UnityEngine;
using System.Collections.Generic;

public class UILotteryShow : MonoBehaviour
{
    public delegate bool OnClick(GameObject go);
    public delegate void Dealer();

    private const int ShowCardNum = 4;          //翻牌时候显示的卡的数量

    /// <summary>
    /// Slot positions are 230 units apart from -345 to 345; ShowSelectResult rebuilds the same x as
    /// 230 * index - 345.
    /// </summary>
    private Vector3[] CardPos = new Vector3[ShowCardNum]
    {
        new Vector3(-345.0f, -10.0f, -1), new Vector3(-115.0f, -10.0f, -1),  new Vector3(115.0f, -10.0f, -1), new Vector3(345.0f, -10.0f, -1.0f)
    };
    private Vector3 CardScale = new Vector3(0.65f, 0.65f, 1f);

    public GameObject m_kBtnPanelGeneral;
    public GameObject m_kSpriteBigCardNew;
    public GameObject m_kSpriteBigCardNormal;
    public GameObject m_kSpriteNewTxt;
    public GameObject m_kCardDetail;
    public GameObject m_kLabel0;
    public GameObject m_kLabel1;
    public GameObject m_kLabel2;
    public GameObject m_kLabelName;

    private UIRemoteCard m_kRemoteCard;     //单张大卡
    private GameObject goChildBigCard;


    private bool m_bNewCard;
    private bool m_bSingleCardBgrEnable;

    public GameObject m_kSelectEffect;
    public GameObject _openEffect;

    public GameObject m_kCardBackSeed;
    private GameObject[] m_kCardBackList = new GameObject[ShowCardNum];
    public GameObject[] m_kAnimation = new GameObject[ShowCardNum];

    private GameObject[] m_kCardList = new GameObject[ShowCardNum];


    /// <summary>
    /// Slot picked by the last accepted click, or -1. PrepareClick resets it after giving that slot
    /// a fresh back, and SetOtherCards skips this slot.
    /// </summary>
    private int m_nCurSelectIndex = -1;
    private int m_nAniCardIndex = -1;

    /// <summary>
    /// isWaiting blocks clicks from a pick until 1.5 s after the reveal; m_bCardBackMoving blocks
    /// them for 1 s after a deal.
    /// </summary>
    private bool isWaiting = false;
    private bool m_bCardBackMoving = false;

    private bool m_bShowGotCard;
    private bool m_bGotCard;
    private Card m_kRealCard;

    private Dealer m_kFinishDealer;
    private OnClick m_kClicker;

    public GameObject m_kSelectPanel;
    public GameObject m_kSingleCardPanel;

    private bool m_bSingleCardShowMode = false;

    /// <summary>
    /// The single card panel starts hidden; ShowCardCenter shows it. For the American region, the
    /// new-card text gets 5 added to its x and y scale.
    /// </summary>
    void Awake()
    {
        m_kSingleCardPanel.SetActive(false);
        if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
        {//美服特殊处理
            m_kSpriteNewTxt.transform.localScale += new Vector3(5, 5, 0);
        }
    }
    /// <summary>
    /// A slot's card back is destroyed only when the card object in the same slot exists, since
    /// both are checked through m_kCardList.
    /// </summary>
    void OnDestroy()
    {
        if (m_kRemoteCard != null && m_kRemoteCard.gameObject != null)
        {
            Destroy(m_kRemoteCard.gameObject);
            m_kRemoteCard = null;
            goChildBigCard = null;
        }
        for (int i = 0; i < ShowCardNum; i++)
        {
            if (m_kCardList[i] != null)
            {
                Destroy(m_kCardList[i]);
                m_kCardList[i] = null;

                Destroy(m_kCardBackList[i]);
                m_kCardBackList[i] = null;

            }
        }
        return;
    }
    #region 选择牌的功能
    //创建四张大卡（在选择界面）
    private void CreateBigCard()
    {
        for (int i = 0; i < m_kCardList.Length; i++)
        {
            if (m_kCardList[i] == null)
            {
                m_kCardList[i] = UICardFactory.GetUIRemoteCard().gameObject;
            }
            UIManager.AddChild(m_kSelectPanel, m_kCardList[i]);
            m_kCardList[i].transform.localPosition = CardPos[i];
            m_kCardList[i].transform.localScale = CardScale;
        }
    }
    //放牌的前置函数
    void PrepareClick()
    {
        for (int i = 0; i < ShowCardNum; i++)
        {
            if (m_kCardBackList[i] == null)
                m_kCardBackList[i] = Instantiate(m_kCardBackSeed) as GameObject;
            if (m_nCurSelectIndex == i)
            {
                Destroy(m_kCardBackList[i]);
                m_kCardBackList[i] = Instantiate(m_kCardBackSeed) as GameObject;
                m_nCurSelectIndex = -1;
            }

            // The handler is added only when onClick is still null, so dealing again does not add
            // a second handler to a back that is reused.
            if (UIEventListener.Get(m_kCardBackList[i]).onClick == null)
                UIEventListener.Get(m_kCardBackList[i]).onClick += OnSelectBgrClick;

            UIManager.AddChild(m_kAnimation[i], m_kCardBackList[i]);
            m_kCardBackList[i].transform.localPosition = new Vector3(0, 0, 0);
            m_kCardBackList[i].transform.localScale = new Vector3(1.61f, 1.633f, 1f);
            // Turning the animation holder off before on makes an already active holder go through
            // activation again on each deal.
            if (m_kAnimation[i].activeSelf == true)
            {
                m_kAnimation[i].SetActive(false);
            }
            m_kAnimation[i].SetActive(true);
        }
        m_kCardBackSeed.SetActive(false);
        m_kSelectEffect.SetActive(false);
        ShowCardBack();
        m_bCardBackMoving = true;
        // Clicks stay blocked for 1 s after dealing; EnableSelectClick clears the flag.
        Invoke("EnableSelectClick", 1.0f);
    }
    void EnableSelectClick()
    {
        m_bCardBackMoving = false;
    }
    void OnEnableSelectClick()
    {
        isWaiting = false;
    }

    private void HideCardBack()
    {
        for (int i = 0; i < m_kCardBackList.Length; i++)
        {
            m_kCardBackList[i].SetActive(false);
        }
    }
    private void ShowCardBack()
    {
        for (int i = 0; i < m_kCardBackList.Length; i++)
        {
            m_kCardBackList[i].SetActive(true);
            m_kCardBackList[i].GetComponent<UITexCutoff>().SetPercent(1);
        }
    }

    /// <summary>
    /// Ignores clicks while a pick is pending or the backs are still moving. A false result from
    /// the click callback clears isWaiting so the player can pick again; true plays the open sound.
    /// </summary>
    void OnSelectBgrClick(GameObject kGo)
    {
        if (isWaiting || m_bCardBackMoving)
            return;
        for (int i = 0; i < 4; i++)
        {
            if (kGo == m_kCardBackList[i])
            {
                isWaiting = true;
                m_nCurSelectIndex = i;
                break;
            }
        }

        if (m_kClicker != null)
        {
            bool bCanShow = m_kClicker(kGo);
            if (!bCanShow)
            {
                isWaiting = false;
            }
            else
            {
                AudioPlayer.Instance().PlayExternal(AUDIO_TYPE.AT_NPC, "Audio/Lottery/open", false);
            }
        }
    }

    private void ShowSelectResult()
    {
        for (int i = 0; i < m_kCardBackList.Length; i++)
        {
            m_kCardList[i].SetActive(true);
        }
        // Moves the highlight over the picked slot, e.g. index 2 gives x 230 * 2 - 345 = 115.
        m_kSelectEffect.transform.localPosition = new Vector3(230 * m_nCurSelectIndex - 345, -10, -10);
        // Copies the index for DelayCutOff, which runs 0.1 s later and clears its copy afterwards.
        m_nAniCardIndex = m_nCurSelectIndex;
        Invoke("DelayCutOff", 0.1f);
        _openEffect.SetActive(true);
        m_kSelectEffect.SetActive(true);
        // Both 1.5 s timers fire together: the picks are unlocked and all backs are hidden once
        // the cutoff has played.
        Invoke("OnEnableSelectClick", 1.5f);
        Invoke("HideCardBack", 1.5f);
    }
    void DelayCutOff()
    {
        CancelInvoke("DelayCutOff");
        m_kCardBackList[m_nAniCardIndex].GetComponent<UITexCutoff>().PlayAnimation(1f);
        m_nAniCardIndex = -1;
    }

    private void SetSelectCard(Card kCard)
    {
        // Does nothing when no slot was picked, e.g. in single card mode or before a click.
        if (m_nCurSelectIndex < 0 || m_nCurSelectIndex >= ShowCardNum)
            return;
        m_kCardList[m_nCurSelectIndex].GetComponent<UIRemoteCard>().SetReomoteCard(kCard);


    }
    /// <summary>
    /// Fills the unpicked slots with decoys in list order. With slot 2 picked, slots 0, 1 and 3 get
    /// kCards[0], [1] and [2]. Three decoys are needed, or four when no slot is picked.
    /// </summary>
    private void SetOtherCards(List<Card> kCards)
    {
        int j = 0;
        for (int i = 0; i < 4; i++)
        {
            if (m_nCurSelectIndex == i)
                continue;
            m_kCardList[i].GetComponent<UIRemoteCard>().SetReomoteCard(kCards[j]);
            j++;
        }
    }
    #endregion
    #region 显示翻牌中间牌的功能

    /// <summary>
    /// Creates the big card once and parents it under the single card panel. Clicks on the panel
    /// button are ignored until EnableSingleCardBgrClick runs.
    /// </summary>
    private void InitSingleCard()
    {
        UIEventListener.Get(m_kBtnPanelGeneral).onClick += OnCardGeneralClick;
        if (m_kRemoteCard == null)
        {
            m_kRemoteCard = UICardFactory.GetUIRemoteCard();
        }
        goChildBigCard = m_kRemoteCard.gameObject;
        if (goChildBigCard.activeSelf == false)
        {
            goChildBigCard.SetActive(true);
        }
        UIManager.AddChild(m_kSingleCardPanel, goChildBigCard);
        goChildBigCard.transform.localScale = new Vector3(1, 1, 1);
        m_bSingleCardBgrEnable = false;
    }
    /// <summary>
    /// Moves the big card under the new-card frame or the normal frame. It resets the scale after
    /// the move and blocks closing until the delayed enable.
    /// </summary>
    private void InitSingleCardShow(bool bNewCard)
    {
        m_bNewCard = bNewCard;
        if (m_bNewCard)
        {
            UIManager.AddChild(m_kSpriteBigCardNew, goChildBigCard);
        }
        else
        {
            UIManager.AddChild(m_kSpriteBigCardNormal, goChildBigCard);
        }
        goChildBigCard.transform.localScale = new Vector3(1, 1, 1);

        DisableSingleCardBgrClick();
    }
    
    /// <summary>
    /// The first clicks are ignored until 1.5 s after ShowCardCenter; after that, a click hides the
    /// panel and ends the draw through the finish callback.
    /// </summary>
    private void OnCardGeneralClick(GameObject btn)
    {
        if (!m_bSingleCardBgrEnable)
        {
            return;
        }
        m_kSingleCardPanel.SetActive(false);
        DoFinishDealer();//回调                                                 
    }
    private void EnableSingleCardBgrClick()
    {
        m_bSingleCardBgrEnable = true;
    }
    private void DisableSingleCardBgrClick()
    {
        m_bSingleCardBgrEnable = false;
    }

    private void PlayCardSound(int nId)
    {
        CSVCard.Item kItem = CSVCard.Instance().GetItem(nId);
        if (kItem == null)
            return;
        // Only cards whose quality value is 4 play their skill voice.
        if (kItem.nQuality == 4)
        {
            AudioPlayer.Instance().Play(AUDIO_TYPE.AT_CARD, kItem.strSkillVoice);
        }
    }
    
    private void ShowCardCenter(Card newCard, bool bNew)
    {
        InitSingleCardShow(bNew);
        m_kSingleCardPanel.SetActive(true);
        UILabel lbl = m_kLabelName.GetComponent<UILabel>();
        // Quality indexes the name table from 1, so quality 1 reads entry 0.
        lbl.text = ConstString.Get + UTF8String.ms_arrCardQuality[newCard.Quality() - 1] + newCard.Name();
        if (m_bNewCard)
        {
            m_kRemoteCard.SetReomoteCard(newCard);
            m_kRemoteCard.SetDisplayType(EBigCardDisplayType.DT_Big);
            int nCount = Singleton<SYSCardSystem>.Instance().CollectCount();
            float fCount = Singleton<SYSCardSystem>.Instance().GetCardCollectPercent() * 100;
            // The shown totals already include a card not yet collected: one is added to the
            // count, plus its share of the table. With 200 rows, that is 0.5 percent.
            if (!Singleton<SYSCardSystem>.Instance().Collected(newCard.GetCsvId()))
            {
                nCount += 1;
                fCount += 100.0f / CSVCard.Instance().m_kItems.Count;
            }
            if (lbl != null)
            {
                UILabel lblCount = m_kLabel1.GetComponent<UILabel>();
                lblCount.text = ConstString.CardCollect + nCount + ConstString.Piece;
            }
            UILabel lblPercent = m_kLabel2.GetComponent<UILabel>();
            if (lblPercent != null)
            {
                lblPercent.text = string.Format(ConstString.Label2TextFormat,
                                                ConstString.CardCollectPercent, fCount.ToString("f2"));
            }
        }
        else
        {
            m_kRemoteCard.SetReomoteCard(newCard);
            m_kRemoteCard.SetDisplayType(EBigCardDisplayType.DT_Big);
        }

        if (m_bNewCard)
        {
            m_kSpriteNewTxt.SetActive(true);
            m_kCardDetail.SetActive(true);
        }
        else
        {
            m_kSpriteNewTxt.SetActive(false);
            m_kCardDetail.SetActive(false);
        }
        // Closing by click becomes possible 1.5 s after the card appears.
        Invoke("EnableSingleCardBgrClick", 1.5f);
    }

    /// <summary>
    /// Stores the result for ShowSingleCard, which runs 1.5 s later. In pick mode, the slots are
    /// filled and revealed first; single mode only waits.
    /// </summary>
    private void ShowLotteryResult(Card realCard, List<Card> lieCards, bool bShowGotCard, bool bGotCard)
    {
        m_kRealCard = realCard;
        m_bShowGotCard = bShowGotCard;
        m_bGotCard = bGotCard;

        if (!m_bSingleCardShowMode)
        {
            SetSelectCard(realCard);
            SetOtherCards(lieCards);
            ShowSelectResult();
        }

        Invoke("ShowSingleCard", 1.5f);


    }
    void ShowSingleCard()
    {
        if (m_kRealCard != null)
            PlayCardSound(m_kRealCard.GetCsvId());//播放音效

        // If the card was not already owned, it is shown as new. An owned card is shown in the
        // normal frame only when bShowGotCard is set; otherwise the finish callback runs with no
        // large view.
        if (m_bShowGotCard || !m_bGotCard)
        {
            ShowCardCenter(m_kRealCard, !m_bGotCard);
        }
        else
        {
            DoFinishDealer();
        }
    }

    #endregion
    void DoFinishDealer()
    {
        if (m_kFinishDealer != null)
        {
            m_kFinishDealer();
        }
    }


    #region 对外接口
    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="singlecard">是不是直接进入展示单张卡牌的方式</param>
    public void Init(bool singlecard)
    {
        m_bSingleCardShowMode = singlecard;
        if (!m_bSingleCardShowMode)
        {
            CreateBigCard();
            PrepareClick();
        }
        else
        {
            m_kSelectPanel.SetActive(false);
        }

        InitSingleCard();
    }
    /// <summary>
    /// 添加到面板之中
    /// </summary>
    /// <param name="panel"></param>
    public void AddToPanel(GameObject panel)
    {
        UIManager.AddChild(panel, this.gameObject);
    }
    /// <summary>
    /// 重新放置
    /// </summary>
    public void TurnBackCards()
    {
        PrepareClick();
    }
    /// <summary>
    /// 设置点击处理函数
    /// </summary>
    /// <param name="clicker"></param>
    public void SetClicker(OnClick clicker)
    {
        m_kClicker = clicker;
    }
    /// <summary>
    /// 设置整个抽奖结束处理函数
    /// </summary>
    /// <param name="dealer"></param>
    public void SetFinishDealer(Dealer dealer)
    {
        m_kFinishDealer = dealer;
    }
    /// <summary>
    /// 抽奖结果显示
    /// </summary>
    /// <param name="realCard">真实抽到的卡</param>
    /// <param name="lieCards">伪装的卡</param>
    /// <param name="bShowGotCard">是否现实获得卡片信息</param>
    /// <param name="bGotCard">是否获得（gained）为真，不同提示与音效不一样</param>
    public void LotteryCardsShow(Card realCard, List<Card> lieCards, bool bShowGotCard, bool bGotCard)
    {
        ShowLotteryResult(realCard, lieCards, bShowGotCard, bGotCard);
    }
    #endregion
}
