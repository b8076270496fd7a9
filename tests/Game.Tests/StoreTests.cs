using System;
using sanguoprotocol;
using Xunit;

/// <summary>The store, redeem codes, diamond orders and gift packages (issue 10).</summary>
[Collection("City")]
public class StoreTests
{
    const string ms_strShop = "UI_SHOP_Prefab(Clone)/";
    readonly City m_kCity;

    public StoreTests(City kCity)
    {
        m_kCity = kCity;
    }

    /// <summary>Sets the server's money, then opens the store from the main screen (its button shows past story step 70) on a tab.</summary>
    void OpenStore(int nMoney, string strTab)
    {
        lock (m_kCity.m_kServer.m_kLock)
        {
            m_kCity.State.m_kTasks.finishedtaskid = Math.Max(m_kCity.State.m_kTasks.finishedtaskid, 80);
            m_kCity.State.m_kAssets.money = nMoney;
        }
        Game.Instance().GetNetMsgSender().Send(new CSTaskFinished(), ProtocolType.CS_TASK_FINISHED);
        Assert.True(m_kCity.Until(() => m_kCity.Find(ms_strShop + "m_kRootPanel") != null || (m_kCity.Click("UI_MAIN_Prefab(Clone)/m_kBtnShop") && m_kCity.Find(ms_strShop + "m_kRootPanel") != null), 10));
        Assert.True(m_kCity.Click(ms_strShop + strTab));
    }

    /// <summary>Waits for the game's notice with this text (closing others before it) and closes it.</summary>
    bool Notice(string strText)
    {
        bool b = m_kCity.Until(() => m_kCity.Show().Contains("m_mainMessage \"" + strText + "\"") || (m_kCity.Click("UI_MessageBox_Prefab(Clone)/m_Button") && false), 10);
        m_kCity.Click("UI_MessageBox_Prefab(Clone)/m_Button");
        return b;
    }

    bool Redeem(string strCode, string strNotice)
    {
        m_kCity.Type(ms_strShop + "m_kPanelRedeemKey/m_kRedeemInputLabel", strCode);
        return m_kCity.Click(ms_strShop + "m_kPanelRedeemKey/m_kBtnConfirm") && Notice(strNotice);
    }

    [Fact]
    public void BuyingAnItemTakesItsPriceAndOneThePlayerCannotPayForIsRefused()
    {
        OpenStore(15, "m_kBtnToken");
        int nOrders = m_kCity.State.m_kAssets.nMilitaryOrder;
        string strItem = ms_strShop + "m_kPanelControlToken/m_kUIGrid/m_kGrid/m_kBaseItem(Clone)";
        Assert.True(m_kCity.Click(strItem));
        Assert.True(m_kCity.Click("UI_MessageBoxConfirm_Prefab(Clone)/m_confirmBtn"));
        Assert.True(Notice(ConstString.BuySuccess));
        Assert.Equal(5, m_kCity.State.m_kAssets.money);
        Assert.Equal(nOrders + 10, m_kCity.State.m_kAssets.nMilitaryOrder);
        Assert.Equal("5", m_kCity.Find("UI_MAIN_Prefab(Clone)/m_kMoneyLabel").GetComponent<UILabel>().text);

        Assert.True(m_kCity.Click(strItem));
        Assert.True(m_kCity.Click("UI_MessageBoxConfirm_Prefab(Clone)/m_confirmBtn"));
        Assert.True(Notice(ConstString.MoneyNotEnough));
        Assert.Equal(nOrders + 10, m_kCity.State.m_kAssets.nMilitaryOrder);
    }

    [Fact]
    public void AGoodCodeGivesItsRewardOnceAndAnUnknownOneIsRefused()
    {
        OpenStore(0, "m_kBtnRedeemKey");
        Assert.True(Redeem("WELCOME", ConstString.ExchangeSuccess));
        Assert.Equal(100, m_kCity.State.m_kAssets.money);
        Assert.True(Redeem("WELCOME", ConstString.UsedAlready));
        Assert.True(Redeem("NOSUCHCODE", ConstString.VerificationCodeError));
        Assert.Equal(100, m_kCity.State.m_kAssets.money);
    }

    [Fact]
    public void ADiamondOrderGoesToTheSdkAndIsCreditedOnlyWhenPaid()
    {
        OpenStore(0, "m_kBtnDiamond");
        string strItem = ms_strShop + "m_kPanelControlDiamond/m_kUIGrid/m_kGrid/m_kBaseItem(Clone)";
        int nOutput = m_kCity.Output.Length;
        Assert.True(m_kCity.Click(strItem));
        Assert.True(m_kCity.Click("UI_MessageBoxConfirm_Prefab(Clone)/m_confirmBtn"));
        Assert.True(m_kCity.Until(() => m_kCity.Output.IndexOf("SDK order failed!", nOutput) >= 0, 10));
        m_kCity.Wait(1);
        Assert.Equal(0, m_kCity.State.m_kAssets.money);
        try
        {
            PlatformSdk.ms_bPaid = true;
            Assert.True(m_kCity.Click(strItem));
            Assert.True(m_kCity.Click("UI_MessageBoxConfirm_Prefab(Clone)/m_confirmBtn"));
            Assert.True(Notice(ConstString.Money + ConstString.BuySuccess));
        }
        finally
        {
            PlatformSdk.ms_bPaid = false;
        }
        Assert.Equal(60, m_kCity.State.m_kAssets.money);
        Assert.True(m_kCity.Until(() => m_kCity.Find("UI_MAIN_Prefab(Clone)/m_kMoneyLabel").GetComponent<UILabel>().text == "60"));
    }
}
