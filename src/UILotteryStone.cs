/*
 * Shows the ticket count and today's draw count, read again from SYSInfoSystem every frame. A draw
 * walks the activity table for the first open lottery-stone activity and joins it. Without a
 * ticket the player gets a notice and nothing is joined.
 */
using UnityEngine;

/// <summary>
/// The lottery-stone draw (UI_LOTTERY_STONE): the tickets held and today's draws; a draw joins the open
/// lottery-stone activity, refused without a ticket.
/// </summary>
public class UILotteryStone : MonoBehaviour
{
    public UILabel m_kLabTicket;
    public UILabel m_kLabCount;
    public GameObject m_kBtnDraw;

    void Start()
    {
        Singleton<UIManager>.Instance().AddTitleToPanel(gameObject, ETitleButtonType.TBT_RETURN, true);
        UIEventListener.Get(m_kBtnDraw).onClick += OnDraw;
    }

    void Update()
    {
        m_kLabTicket.text = SYSInfoSystem.Instance().GetLotteryStoneTicket().ToString();
        m_kLabCount.text = SYSInfoSystem.Instance().GetDialyLotteryStoneCount().ToString();
    }

    void OnDraw(GameObject go)
    {
        if (SYSInfoSystem.Instance().GetLotteryStoneTicket() < 1)
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_LotCard_NoCount);
            return;
        }
        // Only the first open SYSActivityLotteryStone in the table is joined; if none is open, the
        // click does nothing.
        foreach (CSVActivity.Item kItem in CSVActivity.Instance().m_kItems.Values)
        {
            SYSAcivityBase kActivity = Singleton<SYSActivitySystem>.Instance().GetAcivity(kItem.id);
            if (kActivity is SYSActivityLotteryStone && kActivity.IsOpen())
            {
                kActivity.JoinIn();
                return;
            }
        }
    }

    void OnTitleReturn()
    {
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_LOTTERY_STONE);
    }
}
