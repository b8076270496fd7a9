/*
 * Drives the card screens of a running client against the test server and checks what the UI shows
 * and what the server state records. The constructor returns to the city home screen. Arrange then
 * rewrites the player's cards and purse under the server lock and sends an empty decompose
 * request, whose reply carries the cards to the client. Once the client matches, it opens the card
 * browser. Tests click UI paths built on the two prefab prefixes, wait with Until for labels or
 * client systems to catch up, and read server cards back through ServerCard under the same lock.
 */
using System;
using System.Linq;
using sanguoprotocol;
using UnityEngine;
using Xunit;

/// <summary>Cards: browse, filter, sort, view, upgrade, advance, stones, star advance, decompose.</summary>
[Collection("City")]
public class CardTests
{
    /// <summary>
    /// Root object names of the cloned browser and operation prefabs; every UI path in these tests
    /// starts with one of them.
    /// </summary>
    const string ms_strBrowse = "UI_CARD_BROWSE_Prefab(Clone)/";
    const string ms_strOp = "UI_Card_Operation_Prefab(Clone)/";
    readonly City m_kCity;

    /// <summary>
    /// Each test starts from the home screen; when the card stone module is still closed, levels
    /// are cleared through BattleTests first so the stone panel used by later tests can open.
    /// </summary>
    public CardTests(City kCity)
    {
        m_kCity = kCity;
        kCity.Home();
        if (!SYSInfoSystem.Instance().IsOpened(EModules.EM_Card_Stone))
        {
            BattleTests.ClearLevels(kCity, 3);
        }
    }

    /// <summary>The player's cards are these csv ids (guids in this order), with a purse; the client gets them through the cards reply.</summary>
    int[] Arrange(params int[] kCsvIds)
    {
        // Same as the overload below with no extra setup step.
        return Arrange(null, kCsvIds);
    }

    /// <summary>
    /// Returns guids in argument order, so kGuids[i] is the card made from kCsvIds[i]. All server
    /// edits happen under the server lock so the server never replies with a half-built player.
    /// </summary>
    int[] Arrange(Action<PlayerState> kSetUp, params int[] kCsvIds)
    {
        int[] kGuids;
        int nSoul;
        lock (m_kCity.m_kServer.m_kLock)
        {
            PlayerState p = m_kCity.State;
            p.m_kCards.cards.Clear();
            p.m_kCards.stones.Clear();
            // Resets the player's stone list to four entries of 1; the upgrade test spends one of
            // these.
            p.m_kCards.stones.AddRange(new[] { 1, 1, 1, 1 });
            p.m_kAssets.cardsoul = 10000;
            p.m_kAssets.nJade = 1000;
            p.m_kAssets.nBlood = 0;
            kGuids = kCsvIds.Select(n => p.AddCard(n).guid).ToArray();
            // Runs after the cards exist, so a setup can edit cards[0] (the first csv id). Soul is
            // read after it, so a setup that zeroes the purse is what the wait below expects.
            kSetUp?.Invoke(p);
            nSoul = p.m_kAssets.cardsoul;
        }
        // Closes the card screens so the click below opens a browser built from the new list, not
        // one left over from an earlier test.
        foreach (FULLSCREENUI e in new[] { FULLSCREENUI.UI_AdvStar, FULLSCREENUI.UI_Card_Operation, FULLSCREENUI.UI_CARD_BROWSE })
        {
            UIManager.Instance().CloseUI(e);
        }
        // An empty decompose request; its reply is how the client learns the cards and purse set
        // above.
        Game.Instance().GetNetMsgSender().Send(new CSCardDecompose(), ProtocolType.CS_CARD_DECOMPOSE);
        // Waits until the client holds as many cards as were asked for and the same soul as the
        // server, so the browser cannot open on stale data.
        Assert.True(m_kCity.Until(() => Singleton<SYSCardSystem>.Instance().GetAllCardGuid().Count == kCsvIds.Length && SYSInfoSystem.Instance().GetCardSoul() == nSoul));
        // The main card button is clicked again on each try until the browser reports open, with 5
        // as Until's limit.
        Assert.True(m_kCity.Until(() => m_kCity.Click("UI_MAIN_Prefab(Clone)/m_kBtnCard") && UIManager.Instance().IsUIOpen(FULLSCREENUI.UI_CARD_BROWSE), 5));
        return kGuids;
    }

    /// <summary>
    /// Returns null when no server card has this guid, which lets tests see a card that was
    /// consumed.
    /// </summary>
    SCDataCards.OneCard ServerCard(int nGuid)
    {
        lock (m_kCity.m_kServer.m_kLock)
        {
            return m_kCity.State.m_kCards.cards.FirstOrDefault(c => c.guid == nGuid);
        }
    }

    /// <summary>
    /// Reads the current text of the UILabel on the object at this full path.
    /// </summary>
    string Text(string strPath)
    {
        return m_kCity.Find(strPath).GetComponent<UILabel>().text;
    }

    [Fact]
    public void BrowseShowsTheCardsAndFiltersByQuality()
    {
        // Csv ids 1, 4, 6 and 7; the counter reads shown over total, and csv 4 (the Gold General)
        // heads the default order.
        Arrange(1, 4, 6, 7);
        Assert.True(m_kCity.Until(() => Text(ms_strBrowse + "m_kCorrect") == "4/4"));
        Assert.Equal("Gold General", Text(ms_strBrowse + "Camera/Anchor/Window Root/Panel_Drag/UIGrid/Item0/m_kItems0/UISmallCard_Prefab(Clone)/m_kUISmallCard/m_kName"));
        m_kCity.Click(ms_strBrowse + "m_kBtnFilter");
        // Quality filter 0 keeps one of the four cards, so the counter drops to 1/4 and the Spear
        // Captain moves to the top.
        m_kCity.Click(ms_strBrowse + "m_kFilterPanel/m_kQualityFilter0");
        m_kCity.Click(ms_strBrowse + "m_kFilterPanel/m_kConfirm");
        Assert.True(m_kCity.Until(() => Text(ms_strBrowse + "m_kCorrect") == "1/4"));
        Assert.Equal("Spear Captain", Text(ms_strBrowse + "Camera/Anchor/Window Root/Panel_Drag/UIGrid/Item0/m_kItems0/UISmallCard_Prefab(Clone)/m_kUISmallCard/m_kName"));
    }

    [Fact]
    public void FiltersAndSortersOrderTheCardList()
    {
        int[] g = Arrange(1, 2, 3, 4);
        // Naming g[0] chief of troop 0 makes it the only card not free; the wait ensures the
        // client has seen the change before any list is built.
        SYSBuduiSystem.SaveAndSend_TroopsRoleChanged(0, ETroopRoles.TR_Chief, g[0]);
        Assert.True(m_kCity.Until(() => Singleton<SYSCardSystem>.Instance().CardUsingState(g[0], false) != ECardUsingState.CUS_Free));
        // Builds a card list the way the screens do: an optional filter, one comparer, and a
        // generator that fills the list through ref.
        Func<ICardFilter, ICardComparer, int[]> kGen = (f, c) =>
        {
            CardFilterController kFilters = new CardFilterController();
            if (f != null)
            {
                kFilters.AddFilter(f);
            }
            CardSorter kSorter = new CardSorter();
            kSorter.AddComparer(c);
            CardListGenerator kGen2 = new CardListGenerator();
            kGen2.SetFitlerController(kFilters);
            kGen2.SetSorter(kSorter);
            System.Collections.Generic.List<int> kList = new System.Collections.Generic.List<int>();
            kGen2.Gen(ref kList);
            return kList.ToArray();
        };
        CardGenderFilter kGender = new CardGenderFilter();
        kGender.SetGender(1);
        // Gender 1 keeps only the csv 3 card; the id comparer then has nothing to order.
        Assert.Equal(new[] { g[2] }, kGen(kGender, new CardIdComparer(CardIdComparer.ID_SORT_TYPE.IST_SML_IN_FRONT)));
        CardUsingFilter kFree = new CardUsingFilter(CardUsingFilter.USING_FILTER_TYPE.UFT_KEEP, false);
        kFree.AddUsingState(ECardUsingState.CUS_Free);
        // The keep filter on CUS_Free drops the in-use g[0] and leaves the other three in
        // ascending id.
        Assert.Equal(new[] { g[1], g[2], g[3] }, kGen(kFree, new CardIdComparer(CardIdComparer.ID_SORT_TYPE.IST_SML_IN_FRONT)));
        Assert.Equal(new[] { g[3], g[2], g[1], g[0] }, kGen(null, new CardQualityComparer(CardQualityComparer.QUALITY_SORT_TYPE.QST_BIG_IN_FRONT)));
        Assert.Equal(new[] { g[3], g[2], g[0], g[1] }, kGen(null, new CardAbilityComparer(ECardAbility.CA_Zhanli, CardAbilityComparer.ABILITY_SORT_TYPE.ZST_BIG_IN_FRONT)));
        // Only the head is checked: under small-in-front, the in-use g[0] sorts ahead of the three
        // free cards, and the order among those is left open.
        Assert.Equal(g[0], kGen(null, new CardUsingStateComparer(CardUsingStateComparer.USING_SORT_TYPE.UST_SML_IN_FRONT)).First());
    }

    [Fact]
    public void ViewShowsDetailsPassiveSkillsAndRecommendations()
    {
        Arrange(4);
        // Clicked again on each try because the grid item may not exist yet when the browser first
        // opens.
        Assert.True(m_kCity.Until(() => m_kCity.Click(ms_strBrowse + "Camera/Anchor/Window Root/Panel_Drag/UIGrid/Item0/m_kItems0") && UIManager.Instance().IsUIOpen(FULLSCREENUI.UI_Card_Operation)));
        // A short pause so the operation panel can fill before its labels are read without Until.
        m_kCity.Wait(0.2f);
        Assert.Equal("Gold General", Text(ms_strOp + "m_kAnchor/UIBigCard_Prefab(Clone)/m_kLabName"));
        Assert.Equal("60", Text(ms_strOp + "m_kPanel0/m_kAttWuli0"));
        // The three passive skill slots and three recommended cards are read by their indexed
        // object names.
        Assert.Equal(new[] { "Iron Wall", "Sharp Eye", "Rally" }, Enumerable.Range(0, 3).Select(i => Text(ms_strOp + "m_kPanel0/m_kPassiveSkillItemList" + i + "/m_kLabSkillName")));
        Assert.Equal(new[] { "Gold General Shadow", "Gold General Echo", "Diamond Lord" }, Enumerable.Range(0, 3).Select(i => Text(ms_strOp + "m_kPanel0/kRecoomendCardList" + i + "/m_kCardName")));
    }

    /// <summary>The card screen (and the browser it opens from) opens with no throw; its big card follows each level-up.</summary>
    [Fact]
    public void UpgradeAdvanceStoneAndStarChangeTheCard()
    {
        // Output before this point is skipped, so the exception check sees only what this test
        // wrote.
        int nFrom = m_kCity.Output.Length;
        int[] g = Arrange(4, 6, 7);
        Assert.True(m_kCity.Until(() => m_kCity.Click(ms_strBrowse + "Camera/Anchor/Window Root/Panel_Drag/UIGrid/Item0/m_kItems0") && UIManager.Instance().IsUIOpen(FULLSCREENUI.UI_Card_Operation)));
        // Button1 opens the upgrade panel; each upgrade click must raise the level on both the
        // panel and the big card before the next click.
        m_kCity.Click(ms_strOp + "m_kButton1");
        for (int nLevel = 2; nLevel <= 3; nLevel++)
        {
            m_kCity.Click(ms_strOp + "m_kPanel1/m_kBtnUpgrade");
            Assert.True(m_kCity.Until(() => Text(ms_strOp + "m_kPanel1/m_kLabLevel") == nLevel.ToString()));
            Assert.True(m_kCity.Until(() => Text(ms_strOp + "m_kAnchor/UIBigCard_Prefab(Clone)/m_kLabLevel") == nLevel.ToString()));
        }
        Assert.DoesNotContain("Exception", m_kCity.Output.Substring(nFrom));
        m_kCity.Click(ms_strOp + "m_kButton2");
        m_kCity.Click(ms_strOp + "m_kPanel2/m_kBtnAdvance");
        Assert.True(m_kCity.Until(() => Text(ms_strOp + "m_kPanel2/m_kLabAdvLevel") == "1"));
        m_kCity.Click(ms_strOp + "m_kButton3");
        // Arrange gave one of each of four stones, so upgrading the stone in slot 2 once leaves
        // its count at 0.
        m_kCity.Click(ms_strOp + "m_kPanel3/m_kStoneBtn2/m_kUpgradeBtn");
        Assert.True(m_kCity.Until(() => Text(ms_strOp + "m_kPanel3/m_kStoneBtn2/m_kLabLevel") == "1"));
        Assert.Equal("0", Text(ms_strOp + "m_kPanel3/m_kStoneBtn2/m_kLabCount"));
        m_kCity.Click(ms_strOp + "m_kButton4");
        m_kCity.Click("UI_AdvStar_Prefab(Clone)/m_kBtnAdvance");
        Assert.True(m_kCity.Until(() => Text("UI_AdvStar_Prefab(Clone)/m_kLabTarget") == "Gold General 1"));
        // Server side after all steps: level 3 from two upgrades, advance 1, star 1.
        SCDataCards.OneCard c = ServerCard(g[0]);
        Assert.Equal(new[] { 3, 1, 1 }, new[] { c.cardLevel, c.cardAdvLevel, c.cardStar });
        // Along the way the second card, g[1], is used up and is gone from the server.
        Assert.Null(ServerCard(g[1]));
        // The 10000 soul from Arrange less four charges, written out one term at a time.
        Assert.Equal(10000 - 100 - 200 - 400 - 200, SYSInfoSystem.Instance().GetCardSoul());
    }

    /// <summary>The game's notice for a refused action; its box is closed again.</summary>
    void AssertNotice(string strText)
    {
        // Find may return null while the box is still being built; the ?. keeps Until polling
        // instead of throwing.
        Assert.True(m_kCity.Until(() => m_kCity.Find("UI_MessageBox_Prefab(Clone)/m_mainMessage")?.GetComponent<UILabel>().text == strText));
        // Click returns false once the button is gone, so this ends only after the box has closed.
        Assert.True(m_kCity.Until(() => !m_kCity.Click("UI_MessageBox_Prefab(Clone)/m_Button")));
    }

    [Fact]
    public void AdvanceStoneAndUpgradeAreRefusedWhereTheCardCannot()
    {
        // The setup edits cards[0], the csv 1 card g[0]: advance level 3, a max-level stone, and
        // zero soul so that any level-up is unaffordable.
        int[] g = Arrange(p => { p.m_kCards.cards[0].cardAdvLevel = 3; p.m_kCards.cards[0].stones.Add((int)EStoneDesc.SD_MaxLevel); p.m_kAssets.cardsoul = 0; }, 1, 2);
        // Item 1 is expected to be the edited g[0], with item 0 the csv 2 card g[1]; the final
        // check on g[1] relies on this order.
        Assert.True(m_kCity.Until(() => m_kCity.Click(ms_strBrowse + "Camera/Anchor/Window Root/Panel_Drag/UIGrid/Item0/m_kItems1") && UIManager.Instance().IsUIOpen(FULLSCREENUI.UI_Card_Operation)));
        m_kCity.Click(ms_strOp + "m_kButton2");
        AssertNotice(ConstString.UI_Card_CanNotAdvance);
        // A GameObject converts to false when missing, so this proves the advance panel never
        // opened.
        Assert.False(m_kCity.Find(ms_strOp + "m_kPanel2"));
        m_kCity.Click(ms_strOp + "m_kButton3");
        Assert.True(m_kCity.Until(() => m_kCity.Find(ms_strOp + "m_kPanel3") != null));
        m_kCity.Click(ms_strOp + "m_kPanel3/m_kStoneBtn0/m_kUpgradeBtn");
        AssertNotice(ConstString.UI_CARD_STONELIMIT);
        // Closed directly so the browser underneath can be clicked again.
        UIManager.Instance().CloseUI(FULLSCREENUI.UI_Card_Operation);
        Assert.True(m_kCity.Until(() => m_kCity.Click(ms_strBrowse + "Camera/Anchor/Window Root/Panel_Drag/UIGrid/Item0/m_kItems0") && UIManager.Instance().IsUIOpen(FULLSCREENUI.UI_Card_Operation)));
        m_kCity.Click(ms_strOp + "m_kButton1");
        m_kCity.Click(ms_strOp + "m_kPanel1/m_kBtnUpgrade");
        AssertNotice(ConstString.CardSoulNotEnough);
        // The refused upgrade leaves g[1] at level 1 on the server.
        Assert.Equal(1, ServerCard(g[1]).cardLevel);
    }

    [Fact]
    public void DecomposeRemovesFreeCardsAndCreditsSoulAndBlood()
    {
        int[] g = Arrange(1, 3, 5);
        // Making g[2] troop chief puts it in use, so decompose mode must leave it out.
        SYSBuduiSystem.SaveAndSend_TroopsRoleChanged(0, ETroopRoles.TR_Chief, g[2]);
        Assert.True(m_kCity.Until(() => Singleton<SYSCardSystem>.Instance().CardUsingState(g[2], false) != ECardUsingState.CUS_Free));
        m_kCity.Click(ms_strBrowse + "m_kDecomposeBtn");
        // Decompose mode lists only free cards: 2 of the 3.
        Assert.True(m_kCity.Until(() => Text(ms_strBrowse + "m_kCorrect") == "2/3"));
        m_kCity.Click(ms_strBrowse + "Camera/Anchor/Window Root/Panel_Drag/UIGrid/Item0/m_kItems0");
        m_kCity.Click(ms_strBrowse + "Camera/Anchor/Window Root/Panel_Drag/UIGrid/Item0/m_kItems1");
        // Selecting both free cards (csv 1 and 3) previews 250 soul and 5 blood.
        Assert.True(m_kCity.Until(() => Text(ms_strBrowse + "m_kGetSoul") == "250" && Text(ms_strBrowse + "m_kGetBlood") == "5"));
        m_kCity.Click(ms_strBrowse + "m_kDecConfirmBtn");
        Assert.True(m_kCity.Until(() => m_kCity.Click("UI_MessageBoxConfirm_Prefab(Clone)/m_confirmBtn")));
        // After confirming, only the in-use card is left, so the list reads 0 of 1.
        Assert.True(m_kCity.Until(() => Text(ms_strBrowse + "m_kCorrect") == "0/1"));
        Assert.Equal(new[] { g[2] }, Singleton<SYSCardSystem>.Instance().GetAllCardGuid());
        // Soul rises from 10000 to 10250 and blood from Arrange's 0 to 5.
        Assert.True(m_kCity.Until(() => SYSInfoSystem.Instance().GetCardSoul() == 10250 && SYSInfoSystem.Instance().GetBlood() == 5));
    }
}
