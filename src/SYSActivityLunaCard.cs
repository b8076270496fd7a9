/// <summary>
/// The monthly card (EAT_LunaCard): bought as the shop goods of the row's nParam1; joining claims the day's reward.
/// </summary>
public class SYSActivityLunaCard : SYSAcivityBase
{
    private int m_nGoodsID;

    public override bool InitEx(CSVActivity.Item rItem)
    {
        m_nGoodsID = rItem.nParam1;
        return true;
    }

    public void RequestBuyLunaCard()
    {
        Singleton<SYSShopSystem>.Instance().SendBuyMoneyReq(m_nGoodsID, 1, m_iAcivityID.ToString());
    }
}
