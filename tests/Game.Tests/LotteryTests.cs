/*
 * Drives the card shop through the shared City fixture and checks client and server sides of each
 * draw. Arrange resets the player's cards and purse under the server lock and lets the test set
 * coins or money. It then closes every lottery screen and waits until the client's cards and purse
 * match before opening the shop. ClickDraw finds a draw type's row through DrawOrder and clicks it
 * with ClickRow. ServerCards and Text read results back, Push sends server state to the player's
 * sessions, and one test runs a separate player process across two log-ins.
 */
using System;
using System.Linq;
using sanguoprotocol;
using UnityEngine;
using Xunit;

/// <summary>Card shop and lottery: draws of cards and weapons, five-card draws, the recharge-reward cards.</summary>
[Collection("City")]
public class LotteryTests
{
    /// <summary>
    /// Root paths of the shop, single-draw and five-card screens; tests append child paths to them.
    /// </summary>
    const string ms_strShop = "UI_CARD_SHOP_Prefab(Clone)/";
    const string ms_strCard = "UI_LOTTERY_CARD_Prefab(Clone)/m_kPanel/UI_LotteryCard_Prefab(Clone)/";
    const string ms_strFive = "UI_FiveCards_Prefab(Clone)/m_kPanel/UI_LotteryCard_Prefab(Clone)/m_kSingleCardPanel/";
    readonly City m_kCity;

    public LotteryTests(City kCity)
    {
        m_kCity = kCity;
    }

    /// <summary>The player's purse and cards; the client gets them through the cards reply; the card shop opens from the city.</summary>
    void Arrange(Action<SCDataMyAssets> kPurse)
    {
        // m holds the assets after kPurse has run, for the client-side wait below.
        SCDataMyAssets m;
        lock (m_kCity.m_kServer.m_kLock)
        {
            PlayerState p = m_kCity.State;
            p.m_kCards.cards.Clear();
            // Everything is zeroed first, so the player holds only what kPurse sets.
            p.m_kAssets.money = 0;
            p.m_kAssets.nGoldCoin = 0;
            p.m_kAssets.nSilverCoin = 0;
            p.m_kAssets.lotcardcount = 0;
            kPurse(p.m_kAssets);
            m = p.m_kAssets;
        }
        // Every screen the draws can open is closed, so the shop is opened again from the city.
        foreach (FULLSCREENUI e in new[] { FULLSCREENUI.UI_LOTTERY_CARD, FULLSCREENUI.UI_FiveCards, FULLSCREENUI.UI_LotteryWeapon, FULLSCREENUI.UI_Lottery_Mode, FULLSCREENUI.UI_CARD_SHOP })
        {
            UIManager.Instance().CloseUI(e);
        }
        // An empty decompose request; the wait holds once the client has no cards and its money
        // and silver coins equal the server's.
        Game.Instance().GetNetMsgSender().Send(new CSCardDecompose(), ProtocolType.CS_CARD_DECOMPOSE);
        Assert.True(m_kCity.Until(() => Singleton<SYSCardSystem>.Instance().GetAllCardGuid().Count == 0 && SYSInfoSystem.Instance().GetMoney() == m.money
            && SYSInfoSystem.Instance().GetSilverCoin() == m.nSilverCoin));
        // The lottery button click is retried until the shop screen is open.
        Assert.True(m_kCity.Until(() => m_kCity.Click("UI_MAIN_Prefab(Clone)/m_kBtnLottery") && UIManager.Instance().IsUIOpen(FULLSCREENUI.UI_CARD_SHOP), 5));
    }

    /// <summary>The player's click on the n-th (from 0) of a grid's same-named rows, by the path `show` prints for it.</summary>
    void ClickRow(string strRow, int n)
    {
        // Show prints repeated names with a #k suffix counted from 1 and none on the first, so n =
        // 0 is the bare path and n = 2 is path#3.
        string strPath = n == 0 ? strRow : strRow + "#" + (n + 1);
        // Trailing carriage returns are trimmed so the match holds for either line ending; a
        // missing row fails here rather than at the click.
        Assert.Contains(strPath, m_kCity.Show().Split('\n').Select(l => l.TrimEnd('\r')));
        Assert.True(m_kCity.Click(strPath));
        m_kCity.Wait(0.1f);
    }

    /// <summary>The server sends this player a message of its state (the shared sessions are private to the stand-in).</summary>
    void Push(ProtocolType eType, Func<PlayerState, object> kBody)
    {
        // Both the server lock and the session list's own lock are held while sending.
        lock (m_kCity.m_kServer.m_kLock)
        {
            // The session list is a non-public instance field, read by reflection.
            System.Collections.IEnumerable kSessions = (System.Collections.IEnumerable)typeof(GameServer).GetField("m_kSessions", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(m_kCity.m_kServer);
            lock (kSessions)
            {
                // Only sessions whose player is this City's state; ToList takes a snapshot before
                // sending.
                foreach (GameServer.Session s in kSessions.Cast<GameServer.Session>().Where(x => x.m_kPlayer == m_kCity.State).ToList())
                {
                    s.Send(eType, kBody(s.m_kPlayer));
                }
            }
        }
    }

    /// <summary>The shop's draw types in their rows' order (the weapon box once level 4 is open).</summary>
    static int[] DrawOrder()
    {
        // With GetLevelOpened(4, 0) true, type 1000 sits second, right after type 1. A draw of
        // type 2 is then row index 2, otherwise index 1.
        return PlayerData.Instance().GetLevelOpened(4, 0) ? new[] { 1, 1000, 2, 3, 4, 5, 6, 7 } : new[] { 1, 2, 3, 4, 5, 6, 7 };
    }

    /// <summary>Opens a draw type of the shop: its row is the n-th, in the shop's order.</summary>
    void ClickDraw(ECardLotteryType eType)
    {
        int[] kOrder = DrawOrder();
        // Waits until the grid has one child per draw type, so the index below lands on the right
        // row.
        Assert.True(m_kCity.Until(() => m_kCity.Find(ms_strShop + "m_kRightGrid").transform.childCount == kOrder.Length));
        ClickRow(ms_strShop + "m_kRightGrid/m_kRightBtnItem(Clone)", Array.IndexOf(kOrder, (int)eType));
    }

    int[] ServerCards()
    {
        lock (m_kCity.m_kServer.m_kLock)
        {
            // Csv ids of the player's cards on the server, in list order.
            return m_kCity.State.m_kCards.cards.Select(c => c.cardID).ToArray();
        }
    }

    string Text(string strPath)
    {
        GameObject go = m_kCity.Find(strPath);
        return go == null ? null : go.GetComponent<UILabel>().text;
    }

    [Fact]
    public void DrawOneCardSpendsTheCoinAndAddsTheCard()
    {
        Arrange(m => m.nSilverCoin = 1);
        ClickDraw(ECardLotteryType.CLT_RMB);
        // The mode picker's Item1 opens the single-draw screen.
        Assert.True(m_kCity.Until(() => m_kCity.Click("UI_Lottery_Mode_Prefab(Clone)/m_kGrid/Item1") && UIManager.Instance().IsUIOpen(FULLSCREENUI.UI_LOTTERY_CARD)));
        // Clicking a card back is retried until the server holds a card.
        Assert.True(m_kCity.Until(() => m_kCity.Click(ms_strCard + "m_kSelectPanel/m_kAnimation2/m_kCardBackSeed(Clone)") && ServerCards().Length > 0));
        Assert.True(m_kCity.Until(() => Singleton<SYSCardSystem>.Instance().GetAllCardGuid().Count == 1 && SYSInfoSystem.Instance().GetSilverCoin() == 0));
        Card kCard = Singleton<SYSCardSystem>.Instance().FindOneCard(Singleton<SYSCardSystem>.Instance().GetAllCardGuid()[0]);
        Assert.True(kCard.Quality() >= 2);
        Assert.Equal(new[] { kCard.GetCsvId() }, ServerCards());
        // The shown name only has to end with the card's name; any prefix on the label is allowed.
        Assert.True(m_kCity.Until(() => Text(ms_strCard + "m_kSingleCardPanel/m_kLabelName")?.EndsWith(kCard.Name()) == true));
    }

    [Fact]
    public void DrawFiveShowsTheFiveCardsOneAfterAnother()
    {
        Arrange(m => m.nSilverCoin = 10);
        // Path of the draw's row, with its DrawOrder position counted from 1, kept for checking
        // its count sprites at the end.
        string strRow = ms_strShop + "m_kRightGrid/m_kRightBtnItem(Clone)#" + (Array.IndexOf(DrawOrder(), (int)ECardLotteryType.CLT_RMB) + 1) + "/";
        ClickDraw(ECardLotteryType.CLT_RMB);
        Assert.True(m_kCity.Until(() => m_kCity.Click("UI_Lottery_Mode_Prefab(Clone)/m_kGrid/Item5")));
        // The five-card draw is confirmed in a message box.
        Assert.True(m_kCity.Until(() => m_kCity.Click("UI_MessageBoxConfirm_Prefab(Clone)/m_confirmBtn")));
        Assert.True(m_kCity.Until(() => UIManager.Instance().IsUIOpen(FULLSCREENUI.UI_FiveCards)));
        // Read after the five-card screen opens; since Arrange cleared the cards, the server then
        // holds just the five drawn.
        int[] kDrawn = ServerCards();
        Assert.Equal(5, kDrawn.Length);
        // Each card's name is awaited in the server's order, then 60 frames run before the click
        // that moves on to the next.
        foreach (int nCsvId in kDrawn)
        {
            Assert.True(m_kCity.Until(() => Text(ms_strFive + "m_kLabelName")?.EndsWith(CSVCard.Instance().GetItem(nCsvId).strName) == true));
            m_kCity.m_kPlayer.RunFrames(60);
            m_kCity.Click(ms_strFive + "m_kBtnPanelGeneral");
        }
        Assert.True(m_kCity.Until(() => !UIManager.Instance().IsUIOpen(FULLSCREENUI.UI_FiveCards)));
        // Ten coins less the five-card draw leaves five.
        Assert.Equal(5, SYSInfoSystem.Instance().GetSilverCoin());
        // The count went from two digits to one: the tens digit is hidden.
        Assert.True(m_kCity.Until(() => m_kCity.Find(strRow + "m_kCountSpr0") != null && m_kCity.Find(strRow + "m_kCountSpr1") == null, 5));
    }

    [Fact]
    public void DrawAWeaponGrantsAndShowsIt()
    {
        lock (m_kCity.m_kServer.m_kLock)
        {
            // Setting bit 1 of normalopen[4] and pushing the levels to the client makes the shop
            // list the weapon draw.
            m_kCity.State.m_kLevels.normalopen[4] |= 1;
        }
        Push(ProtocolType.SC_DATALEVELS, p => p.m_kLevels);
        // 60 money; one weapon draw leaves 10.
        Arrange(m => m.money = 60);
        int nWeapons = Singleton<SYSMagicWeapon>.Instance().GetMagicWeaponList().Count;
        ClickDraw(ECardLotteryType.CLT_Weapon);
        Assert.True(m_kCity.Until(() => m_kCity.Click("UI_Lottery_Mode_Prefab(Clone)/m_kGrid/Item1")));
        // Waits until the drawn weapon's icon label is shown.
        Assert.True(m_kCity.Until(() => Text("UI_LotteryWeapon_Prefab(Clone)/m_kGrid/UIWeaponIconPrefab(Clone)/m_kLabName") != null));
        Assert.Equal(nWeapons + 1, Singleton<SYSMagicWeapon>.Instance().GetMagicWeaponList().Count);
        Assert.True(m_kCity.Until(() => SYSInfoSystem.Instance().GetMoney() == 10));
    }

    [Fact]
    public void ADrawThatCannotBePaidIsRefusedAndNotSent()
    {
        // One silver coin is too little for the five-card draw.
        Arrange(m => m.nSilverCoin = 1);
        ClickDraw(ECardLotteryType.CLT_RMB);
        Assert.True(m_kCity.Until(() => m_kCity.Click("UI_Lottery_Mode_Prefab(Clone)/m_kGrid/Item5")));
        Assert.True(m_kCity.Until(() => m_kCity.Click("UI_MessageBoxConfirm_Prefab(Clone)/m_confirmBtn")));
        Assert.True(m_kCity.Until(() => Text("UI_MessageBox_Prefab(Clone)/m_mainMessage") == ConstString.MoneyNotEnough));
        // Holds once the message box's button can no longer be clicked, i.e. the box has closed.
        Assert.True(m_kCity.Until(() => !m_kCity.Click("UI_MessageBox_Prefab(Clone)/m_Button")));
        Assert.False(UIManager.Instance().IsUIOpen(FULLSCREENUI.UI_FiveCards));
        // Nothing reached the server: it holds no cards, and the coin is still there.
        Assert.Empty(ServerCards());
        lock (m_kCity.m_kServer.m_kLock)
        {
            Assert.Equal(1, m_kCity.State.m_kAssets.nSilverCoin);
        }
    }

    /// <summary>A new player's five-card draw whose show he quits: its cards are noticed at the next log-in, and then no more.</summary>
    [Fact]
    public void AFiveCardDrawWhoseShowWasCutOffIsNoticedAtTheNextLogIn()
    {
        string strDir;
        // A separate player process under its own account creates a character, picks its first
        // card and draws five. Leaving the using block ends that process.
        using (PlayerProcess kGame = new PlayerProcess(m_kCity.m_kServer, strUser: "drawer"))
        {
            Assert.True(kGame.CreateCharacter("Drawer"));
            Assert.True(kGame.PickFirstCard("UI_MAIN_Prefab(Clone)/m_kBtnLottery"));
            Assert.True(kGame.DrawFiveCards());
            // The data directory is kept so the second process starts from the same local data.
            strDir = kGame.m_strDataDir;
        }
        PlayerState p;
        string[] kNames;
        lock (m_kCity.m_kServer.m_kLock)
        {
            p = m_kCity.m_kServer.m_kPlayers.Values.First(x => x.m_strAccount == "drawer");
            // Skip(1) leaves out the first card, so the remaining five are the drawn ones.
            kNames = p.m_kCards.cards.Skip(1).Select(c => CSVCard.Instance().GetItem(c.cardID).strName).ToArray();
        }
        Assert.Equal(5, kNames.Length);
        using (PlayerProcess kGame = new PlayerProcess(m_kCity.m_kServer, strDir, strUser: "drawer"))
        {
            // Log-in is clicked until the reward notice appears; it must name at least one drawn
            // card as "name x1".
            Assert.True(kGame.ClickUntil("LVL_Start/m_kBtns/m_kBtnLogin", "UI_REWARD_MSG_Prefab(Clone)/m_kLabContent"));
            string strNotice = kGame.Lines.First(l => l.StartsWith("UI_REWARD_MSG_Prefab(Clone)/m_kLabContent"));
            Assert.Contains(kNames, n => strNotice.EndsWith(" \"" + n + " x1\""));
        }
        lock (m_kCity.m_kServer.m_kLock)
        {
            // After the notice, the shop's list of unshown cards for that player is empty, so the
            // cards are not noticed again.
            Assert.Empty(m_kCity.m_kServer.Shop(p).m_kUnshown);
        }
    }

    [Fact]
    public void ClaimTheRechargeRewardCard()
    {
        Arrange(m => { });
        // Status 2 with the get button shown; claiming turns it to 3 and gives one card, csv id 1
        // on the server.
        Assert.True(m_kCity.Until(() => PlayerData.Instance().GetShopCardStatus(0) == 2 && m_kCity.Find(ms_strShop + "m_kGetBtn") != null));
        m_kCity.Click(ms_strShop + "m_kGetBtn");
        Assert.True(m_kCity.Until(() => PlayerData.Instance().GetShopCardStatus(0) == 3 && Singleton<SYSCardSystem>.Instance().GetAllCardGuid().Count == 1));
        Assert.Equal(new[] { 1 }, ServerCards());
        // The got sprite replaces the get button.
        Assert.True(m_kCity.Until(() => m_kCity.Find(ms_strShop + "m_kSpriteGet") != null && m_kCity.Find(ms_strShop + "m_kGetBtn") == null));
    }
}
