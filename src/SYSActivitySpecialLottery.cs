/// <summary>
/// The special-lottery activity (EAT_SpecialLottery), a draw type of the card shop: its row's nParam1 is the
/// CSVLotteryType it draws from, nParam2 the most draws (0: no limit), nParam3 its place in the shop list,
/// strParam1 its button texture.
/// </summary>
public class SYSActivitySpecialLottery : SYSAcivityBase
{
    private int m_nLotteryType;
    private int m_nMaxCount;
    private int m_nShowOrder;
    private string m_strBtnTexture = string.Empty;

    public override bool InitEx(CSVActivity.Item rItem)
    {
        m_nLotteryType = rItem.nParam1;
        m_nMaxCount = rItem.nParam2;
        m_nShowOrder = rItem.nParam3;
        m_strBtnTexture = rItem.strParam1;
        return true;
    }

    public int GetLotteryType()
    {
        return m_nLotteryType;
    }

    public int GetMaxCount()
    {
        return m_nMaxCount;
    }

    public int GetShowOrder()
    {
        return m_nShowOrder;
    }

    public string GetBtnTexture()
    {
        return m_strBtnTexture;
    }
}
