using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The five-card draw's result (UI_FiveCards): the cards drawn (SYSLotteryCard.GetShowCards) shown one after
/// another as a big card; a click on it shows the next, and after the last the screen closes.
/// </summary>
public class UIFiveCards : MonoBehaviour
{
    public GameObject m_kPanel;
    private UILotteryShow m_kShow;
    private List<SYSLotteryCard.CardStatus> m_kCards;
    private int m_nIndex = -1;

    void Start()
    {
        m_kCards = new List<SYSLotteryCard.CardStatus>(Singleton<SYSLotteryCard>.Instance().GetShowCards());
        m_kShow = UICardFactory.GetUILotteryCardItem(true);
        m_kShow.AddToPanel(m_kPanel);
        m_kShow.SetFinishDealer(ShowNext);
        ShowNext();
    }

    void ShowNext()
    {
        if (++m_nIndex >= m_kCards.Count)
        {
            Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_FiveCards);
            return;
        }
        SYSLotteryCard.CardStatus kStatus = m_kCards[m_nIndex];
        m_kShow.LotteryCardsShow(new Card(kStatus.cardId, 1, 0), null, true, kStatus.newCard);
    }
}
