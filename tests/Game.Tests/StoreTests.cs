/*
 * Drives the store screens of the shared City game through clicks and checks both the server's
 * player state and the on-screen labels. Money sets the balance on the server under its lock, then
 * sends a redeem for a fresh zero-value code so that the server replies with the new total;
 * OpenStore builds on it. Notice waits for one message box text while dismissing others, and each
 * test closes its screens so the next one starts from home.
 */
using System;
using sanguoprotocol;
using Xunit;

/// <summary>The store, redeem codes, diamond orders and gift packages.</summary>
[Collection("City")]
public class StoreTests
{
    const string ms_strShop = "UI_SHOP_Prefab(Clone)/";
    readonly City m_kCity;

    public StoreTests(City kCity)
    {
        m_kCity = kCity;
        kCity.Home();
    }

    /// <summary>Sets the player's money on the server and brings it to the game with a redeem code worth nothing.</summary>
    void Money(int nMoney)
    {
        // A new GUID on every call means the code is never already used, so it cannot draw the
        // used-already answer seen in the redeem test.
        string strCode = Guid.NewGuid().ToString("N");
        lock (m_kCity.m_kServer.m_kLock)
        {
            m_kCity.State.m_kAssets.money = nMoney;
            GameServer.ms_kRedeemCodes[strCode] = 0;
        }
        GameEvent e = new GameEvent();
        e.strparam.Add(strCode);
        Game.Instance().GetNetMsgSender().Send(e, ProtocolType.CS_REDEEM);
        // Finishes only when the client's balance matches and the success notice was seen and
        // dismissed, so the next step starts with no box open.
        Assert.True(m_kCity.Until(() => SYSInfoSystem.Instance().GetMoney() == nMoney && Notice(ConstString.ExchangeSuccess)));
    }

    /// <summary>Sets the money, then opens the store from the main screen (its button shows past story step 70) on a tab.</summary>
    void OpenStore(int nMoney, string strTab)
    {
        Money(nMoney);
        m_kCity.PastStep70();
        // Because || short-circuits, the shop button is clicked only while the panel is missing,
        // and the panel is checked again after each click.
        Assert.True(m_kCity.Until(() => m_kCity.Find(ms_strShop + "m_kRootPanel") != null || (m_kCity.Click("UI_MAIN_Prefab(Clone)/m_kBtnShop") && m_kCity.Find(ms_strShop + "m_kRootPanel") != null), 10));
        Assert.True(m_kCity.Click(ms_strShop + strTab));
    }

    /// <summary>Waits for the game's notice with this text (closing others before it) and closes the notices.</summary>
    bool Notice(string strText)
    {
        // The && false keeps the condition false after a click, so other boxes are closed one per
        // try until the wanted text shows.
        bool b = m_kCity.Until(() => m_kCity.Show().Contains("m_mainMessage \"" + strText + "\"") || (m_kCity.Click("UI_MessageBox_Prefab(Clone)/m_Button") && false), 10);
        // Then clicks OK until no box is left; Click returning false means the button is gone.
        Assert.True(m_kCity.Until(() => !m_kCity.Click("UI_MessageBox_Prefab(Clone)/m_Button")));
        return b;
    }

    /// <summary>Leaves a screen by its title's return button.</summary>
    void Close(string strPanel)
    {
        Assert.True(m_kCity.Click(strPanel + "UI_Title_Prefab(Clone)/m_kRetBtnR"));
        Assert.True(m_kCity.Until(() => m_kCity.Find(strPanel + "UI_Title_Prefab(Clone)") == null));
    }

    bool Redeem(string strCode, string strNotice)
    {
        m_kCity.Type(ms_strShop + "m_kPanelRedeemKey/m_kRedeemInputLabel", strCode);
        // Notice is waited on only when the confirm button was found and clicked, because &&
        // short-circuits.
        return m_kCity.Click(ms_strShop + "m_kPanelRedeemKey/m_kBtnConfirm") && Notice(strNotice);
    }

    [Fact]
    public void BuyingAnItemTakesItsPriceAndOneThePlayerCannotPayForIsRefused()
    {
        // With 15 money the first token item can be bought once: its price of 10 leaves 5. A
        // second buy must be refused and leave the order count unchanged.
        OpenStore(15, "m_kBtnToken");
        int nOrders = m_kCity.State.m_kAssets.nMilitaryOrder;
        string strItem = ms_strShop + "m_kPanelControlToken/m_kUIGrid/m_kGrid/m_kBaseItem(Clone)";
        Assert.True(m_kCity.Click(strItem));
        Assert.True(m_kCity.Click("UI_MessageBoxConfirm_Prefab(Clone)/m_confirmBtn"));
        Assert.True(Notice(ConstString.BuySuccess));
        Assert.Equal(5, m_kCity.State.m_kAssets.money);
        // One purchase adds 10 military orders.
        Assert.Equal(nOrders + 10, m_kCity.State.m_kAssets.nMilitaryOrder);

        Assert.True(m_kCity.Click(strItem));
        Assert.True(m_kCity.Click("UI_MessageBoxConfirm_Prefab(Clone)/m_confirmBtn"));
        Assert.True(Notice(ConstString.MoneyNotEnough));
        Assert.Equal(nOrders + 10, m_kCity.State.m_kAssets.nMilitaryOrder);
        Close(ms_strShop + "m_kRootPanel/");
        // After the shop closes, the main screen's money label shows the server's 5.
        Assert.Equal("5", m_kCity.Find("UI_MAIN_Prefab(Clone)/m_kMoneyLabel").GetComponent<UILabel>().text);
    }

    [Fact]
    public void AGoodCodeGivesItsRewardOnceAndAnUnknownOneIsRefused()
    {
        OpenStore(0, "m_kBtnRedeemKey");
        // WELCOME gives 100 starting from 0. Its second use reports used-already, and the balance
        // stays 100.
        Assert.True(Redeem("WELCOME", ConstString.ExchangeSuccess));
        Assert.Equal(100, m_kCity.State.m_kAssets.money);
        Assert.True(Redeem("WELCOME", ConstString.UsedAlready));
        Assert.True(Redeem("NOSUCHCODE", ConstString.VerificationCodeError));
        Close(ms_strShop + "m_kRootPanel/");
        Assert.Equal(100, m_kCity.State.m_kAssets.money);
    }

    [Fact]
    public void ADiamondOrderGoesToTheSdkAndIsCreditedOnlyWhenPaid()
    {
        OpenStore(0, "m_kBtnDiamond");
        string strItem = ms_strShop + "m_kPanelControlDiamond/m_kUIGrid/m_kGrid/m_kBaseItem(Clone)";
        // A pack shows the first-recharge mark until the player's first recharge, then the recharge-back activity's.
        bool bRecharged;
        // Read under m_kLock, as every access to server state in these tests is.
        lock (m_kCity.m_kServer.m_kLock)
        {
            bRecharged = m_kCity.m_kServer.Shop(m_kCity.State).m_nRecharged > 0;
        }
        // The != makes the check "mark shown equals not yet recharged", so the test holds whether
        // or not an earlier test recharged.
        Assert.True(m_kCity.Until(() => (m_kCity.Find(strItem + "/m_kTextureRechargeBackFirst") != null) != bRecharged, 5));
        // The output length is taken before the click, so the search for the SDK failure only
        // looks at text written after it.
        int nOutput = m_kCity.Output.Length;
        Assert.True(m_kCity.Click(strItem));
        Assert.True(m_kCity.Click("UI_MessageBoxConfirm_Prefab(Clone)/m_confirmBtn"));
        Assert.True(m_kCity.Until(() => m_kCity.Output.IndexOf("SDK order failed!", nOutput) >= 0, 10));
        // The wait gives any late credit time to arrive before checking that the money stayed 0.
        m_kCity.Wait(1);
        Assert.Equal(0, m_kCity.State.m_kAssets.money);
        try
        {
            // ms_bPaid is static and process-wide, so it is reset in finally even when an
            // assertion fails.
            PlatformSdk.ms_bPaid = true;
            Assert.True(m_kCity.Click(strItem));
            Assert.True(m_kCity.Click("UI_MessageBoxConfirm_Prefab(Clone)/m_confirmBtn"));
            Assert.True(Notice(ConstString.Money + ConstString.BuySuccess));
        }
        finally
        {
            PlatformSdk.ms_bPaid = false;
        }
        // The paid pack credits 60. Afterwards the pack shows the recharge-back mark instead of
        // the first-recharge one.
        Assert.Equal(60, m_kCity.State.m_kAssets.money);
        Assert.True(m_kCity.Until(() => m_kCity.Find(strItem + "/m_kTextureRechargeBack") != null && m_kCity.Find(strItem + "/m_kTextureRechargeBackFirst") == null, 5));
        Close(ms_strShop + "m_kRootPanel/");
        Assert.True(m_kCity.Until(() => m_kCity.Find("UI_MAIN_Prefab(Clone)/m_kMoneyLabel").GetComponent<UILabel>().text == "60"));
    }

    [Fact]
    public void APackageWhoseConditionsHoldIsBoughtAndOneWhoseConditionFailsIsNot()
    {
        const string strScreen = "UI_NormalGiftPackage_Prefab(Clone)/m_kGrid/";
        // With 50 money, Package1 takes it to 20 and gives 100 card soul. Package4 is then
        // refused: money stays 20 and its count stays 0/1.
        Money(50);
        int nSoul = m_kCity.State.m_kAssets.cardsoul;
        // Same && false pattern: the gift-package button is clicked on each try until Package1 is
        // found.
        Assert.True(m_kCity.Until(() => m_kCity.Find(strScreen + "Package1") != null || (m_kCity.Click("UI_MAIN_Prefab(Clone)/m_kNormalGiftPackage") && false), 10));
        Assert.Equal("0/1", m_kCity.Find(strScreen + "Package1/m_kLabCount").GetComponent<UILabel>().text);
        Assert.True(m_kCity.Click(strScreen + "Package1/m_kBtnBuy"));
        Assert.True(Notice(ConstString.BuySuccess));
        Assert.Equal(20, m_kCity.State.m_kAssets.money);
        Assert.Equal(nSoul + 100, m_kCity.State.m_kAssets.cardsoul);
        Assert.True(m_kCity.Until(() => m_kCity.Find(strScreen + "Package1/m_kLabCount").GetComponent<UILabel>().text == "1/1"));

        Assert.True(m_kCity.Click(strScreen + "Package4/m_kBtnBuy"));
        // No notice is awaited for the refused package; the wait gives any reply time to arrive
        // before checking that nothing changed.
        m_kCity.Wait(1);
        Assert.Equal(20, m_kCity.State.m_kAssets.money);
        Assert.Equal("0/1", m_kCity.Find(strScreen + "Package4/m_kLabCount").GetComponent<UILabel>().text);
        Close("UI_NormalGiftPackage_Prefab(Clone)/");
    }
}
