using UnityEngine;

/// <summary>
/// One gift package: its title, price (tokens, or money through the SDK), bought count and rewards; a click
/// on the buy button buys it.
/// </summary>
public class UIGiftPackageItem : MonoBehaviour
{
    public UILabel m_kLabName;
    public UILabel m_kLabPrice;
    public UILabel m_kLabCount;
    public UILabel m_kLabReward;
    public GameObject m_kBtnBuy;

    private GiftPackage m_kPackage;

    public void SetPackage(int nID)
    {
        m_kPackage = Singleton<SYSGiftPackageSystem>.Instance().GetGiftPackage(nID);
        m_kLabName.text = CSVGiftPackage.Instance().GetItem(nID).strUITitle;
        m_kLabPrice.text = m_kPackage.BeMoneyGift() ? m_kPackage.MoneyPrice() : m_kPackage.Price().ToString();
        m_kLabReward.text = string.Join(" ", m_kPackage.RewardNames().ToArray());
        UIEventListener.Get(m_kBtnBuy).onClick = OnBuy;
        Update();
    }

    void Update()
    {
        if (m_kPackage != null)
        {
            m_kLabCount.text = m_kPackage.BoughtCount() + "/" + m_kPackage.BuyCountLimit();
        }
    }

    void OnBuy(GameObject go)
    {
        m_kPackage.Buy();
    }
}
