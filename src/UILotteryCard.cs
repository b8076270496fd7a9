using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The card draw (UI_LOTTERY_CARD): four cards face down (UILotteryShow); a pick sends the draw of the type
/// and count set by MN_LotteryTypeChange/MN_LotteryTimesChange, and the reply (MN_LotteryCardRsp) turns the
/// cards over and shows the card won; a click on it deals again.
/// </summary>
public class UILotteryCard : MonoBehaviour
{
    public GameObject m_kPanel;
    private UILotteryShow m_kShow;

    void Awake()
    {
        Singleton<UIManager>.Instance().AddTitleToPanel(gameObject, ETitleButtonType.TBT_RETURN, true);
        MessageHelper.AddListener<Card, List<Card>>(MessageName.MN_LotteryCardRsp, OnLotteryCardRsp);
    }

    void Start()
    {
        m_kShow = UICardFactory.GetUILotteryCardItem(false);
        m_kShow.AddToPanel(m_kPanel);
        m_kShow.SetClicker(OnCardClick);
        m_kShow.SetFinishDealer(m_kShow.TurnBackCards);
    }

    void OnDestroy()
    {
        MessageHelper.RemoveListener<Card, List<Card>>(MessageName.MN_LotteryCardRsp, OnLotteryCardRsp);
    }

    /// <summary>A pick sends the draw; false (picking again) with the notice of why it can't be drawn.</summary>
    public static bool OnCardClick(GameObject go)
    {
        string strMsg = MessageDispatcher.Instance().FireSendLotteryRequest();
        if (strMsg != null)
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(strMsg);
            return false;
        }
        return true;
    }

    void OnLotteryCardRsp(Card kCard, List<Card> kLieCards)
    {
        if (m_kShow != null)
        {
            m_kShow.LotteryCardsShow(kCard, kLieCards, true, Singleton<SYSCardSystem>.Instance().Collected(kCard.GetCsvId()));
        }
    }

    void OnTitleReturn()
    {
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_LOTTERY_CARD);
    }
}
