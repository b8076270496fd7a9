using UnityEngine;

/// <summary>
/// The draw options of one lottery type (UI_Lottery_Mode): a single and a multi draw (five cards, ten
/// weapons), rows cloned from m_kItem into m_kGrid.
/// </summary>
public class UILotteryMode : MonoBehaviour
{
    public UIGrid m_kGrid;
    public UILotteryModeItem m_kItem;

    void Awake()
    {
        m_kItem.gameObject.SetActive(false);
        Singleton<UIManager>.Instance().AddTitleToPanel(gameObject, ETitleButtonType.TBT_RETURN, true);
    }

    public void SetData(ECardLotteryType eType)
    {
        int[] kMilts = eType == ECardLotteryType.CLT_Weapon ? new int[] { 1, 10 } : new int[] { 1, 5 };
        foreach (int nMilt in kMilts)
        {
            GameObject go = NGUITools.AddChild(m_kGrid.gameObject, m_kItem.gameObject);
            go.name = "Item" + nMilt;
            go.SetActive(true);
            go.GetComponent<UILotteryModeItem>().Setdata(eType, nMilt);
        }
        m_kGrid.repositionNow = true;
    }

    void OnTitleReturn()
    {
        Singleton<UIManager>.Instance().CloseLotteryModeUI();
    }
}
