/*
 * Runs the city's guides in the shared client. Each test sets the server's guide bit field and the
 * card or troop data a guide needs, sends it to the client, and returns to the main screen so the
 * next guide opens. It then clicks the guide's numbered overlays to the end. Steps is public and
 * static and takes the City, so it works outside this class; it checks the overlay order and that
 * the server records the guide's bit. The last test uses its own player process to show an open
 * guide survives logging out and back in.
 */
using System.Linq;
using sanguoprotocol;
using Xunit;

/// <summary>The city's lessons (guides), each run step by step to its end from where the main screen offers it.</summary>
[Collection("City")]
public class GuideTests
{
    const string ms_strMain = "UI_MAIN_Prefab(Clone)/", ms_strOp = "UI_Card_Operation_Prefab(Clone)/";
    readonly City m_kCity;

    public GuideTests(City kCity)
    {
        m_kCity = kCity;
        kCity.Home();
    }

    /// <summary>The lessons the player has finished are these (as their last steps told the server); the main screen then offers the next one.</summary>
    void Done(params GUIDE_TYPE[] kDone)
    {
        // Each finished guide sets bit (int)e of a 64-bit mask: enum values 0 and 2 give 0b101,
        // which is 5. No arguments give 0, meaning nothing finished.
        long nBits = kDone.Aggregate(0L, (n, e) => n | 1L << (int)e);
        lock (m_kCity.m_kServer.m_kLock)
        {
            m_kCity.State.m_kGuide.nGuideData = nBits;
            m_kCity.m_kServer.SendTo(m_kCity.State, ProtocolType.SC_DATA_GUIDE, m_kCity.State.m_kGuide);
        }
        // The client's guide data must equal the mask before the main screen is revisited, so the
        // next guide is chosen from the new data.
        Assert.True(m_kCity.Until(() => PlayerData.Instance().GetDataObject<SCDataGuide>(DataTypeIndex.DTI_Guide).nGuideData == nBits));
        // Back on the main screen (from the settings), which looks for a lesson again.
        Assert.True(m_kCity.Until(() => m_kCity.Click(ms_strMain + "m_kConfigBtn") && UIManager.Instance().IsUIOpen(FULLSCREENUI.UI_CONFIG)));
        // Home brings the main screen back, and the existing comment explains why that matters.
        m_kCity.Home();
    }

    /// <summary>The first troop's card on the server, changed and sent to the game with the purse.</summary>
    SCDataCards.OneCard FirstCard(System.Action<PlayerState, SCDataCards.OneCard> kChange)
    {
        SCDataCards.OneCard c;
        lock (m_kCity.m_kServer.m_kLock)
        {
            PlayerState p = m_kCity.State;
            // The card leading the first troop; First throws if that guid is not among the
            // player's cards.
            c = p.m_kCards.cards.First(k => k.guid == p.m_kTroops.troops[0].commandercardguid);
            kChange(p, c);
            // Both cards and assets are sent, so the client sees a changed card and a changed
            // purse, such as card soul.
            m_kCity.m_kServer.SendTo(p, ProtocolType.SC_MYCARDS, p.m_kCards);
            m_kCity.m_kServer.SendTo(p, ProtocolType.SC_DATA_MYASSETS, p.m_kAssets);
        }
        return c;
    }

    /// <summary>Clicks the guide's overlays in turn, each once it shows and while the later ones are hidden; the guide is gone after the last and the server counts it finished.</summary>
    public static void Steps(City kCity, string strGuide, GUIDE_TYPE eGuide, int nSteps)
    {
        for (int i = 0; i < nSteps; ++i)
        {
            // Each overlay m_kGoList{i} must appear within 10 seconds. A failure message carries
            // the step number and the current screen dump.
            Assert.True(kCity.Until(() => kCity.Find(strGuide + "m_kGoList" + i) != null, 10), "step " + i + "\n" + kCity.Show());
            // Overlays i+1 to nSteps-1 must not exist yet, so steps show one at a time; for the
            // last step the range is empty.
            Assert.All(Enumerable.Range(i + 1, nSteps - i - 1), n => Assert.Null(kCity.Find(strGuide + "m_kGoList" + n)));
            kCity.Wait(0.2f);
            Assert.True(kCity.Click(strGuide + "m_kGoList" + i));
        }
        // After the last click, the server's mask must hold the guide's bit and the guide's root
        // object must be gone.
        Assert.True(kCity.UntilServer(p => (p.m_kGuide.nGuideData & 1L << (int)eGuide) != 0));
        Assert.True(kCity.Until(() => kCity.Find(strGuide.TrimEnd('/')) == null));
    }

    [Fact]
    public void TheTroopGuidePutsTheCardItPicksInTheSecondSlotThenShowsTheDragHint()
    {
        SCDataCards.OneCard kNew;
        lock (m_kCity.m_kServer.m_kLock)
        {
            // A new csv 4 card and an empty second troop slot give the troop guide a card to
            // place. FirstCard with no change only resends cards and purse.
            kNew = m_kCity.State.AddCard(4);
            m_kCity.State.m_kTroops.troops[1].commandercardguid = 0;
            m_kCity.m_kServer.SendTo(m_kCity.State, ProtocolType.SC_TROOPS, m_kCity.State.m_kTroops);
        }
        FirstCard((p, c) => { });
        // Done() with nothing finished makes the troop guide the next one offered.
        Done();
        Steps(m_kCity, "UI_GuideBudui_Prefab(Clone)/", GUIDE_TYPE.GT_BUDUI, 4);
        // The guide's pick must reach the server in the second troop; the select screen must close
        // and the drag hint must show.
        Assert.True(m_kCity.UntilServer(p => p.m_kTroops.troops[1].commandercardguid == kNew.guid));
        Assert.Null(m_kCity.Find("UI_SelectCard_Prefab(Clone)"));
        Assert.NotNull(m_kCity.Find("UI_BUDUI_Prefab(Clone)/m_kGuide_Drag"));
    }

    [Fact]
    public void TheAdvanceGuideOpensTheFirstCardsAdvanceTab()
    {
        // The first card's advance level is set to 0, and the troop and weapon guides are marked
        // done, leading to the six-step advance guide.
        FirstCard((p, c) => c.cardAdvLevel = 0);
        Done(GUIDE_TYPE.GT_BUDUI, GUIDE_TYPE.GT_WEAPON);
        Steps(m_kCity, "UI_GuideAdvance_Prefab(Clone)/", GUIDE_TYPE.GT_ADVANCE, 6);
        Assert.NotNull(m_kCity.Find(ms_strOp + "m_kPanel2/m_kBtnAdvance"));
    }

    [Fact]
    public void TheUpgradeGuideLevelsTheFirstCardUp()
    {
        // Level 1 and 10000 card soul set up the first card. The upgrade guide must leave kCard,
        // the server's own object, at level 2, and the card screen must show "2".
        SCDataCards.OneCard kCard = FirstCard((p, c) =>
        {
            c.cardLevel = 1;
            p.m_kAssets.cardsoul = 10000;
        });
        Done(GUIDE_TYPE.GT_BUDUI, GUIDE_TYPE.GT_WEAPON, GUIDE_TYPE.GT_ADVANCE, GUIDE_TYPE.GT_SiShengShi);
        Steps(m_kCity, "UI_GuideUpgrade_Prefab(Clone)/", GUIDE_TYPE.GT_UPGRADE, 5);
        Assert.True(m_kCity.UntilServer(p => kCard.cardLevel == 2));
        Assert.True(m_kCity.Until(() => m_kCity.Show().Contains(ms_strOp + "m_kPanel1/m_kLabLevel \"2\"")));
    }

    [Fact]
    public void TheManorGuideShowsOnTheManorHalfByHalfAndEnds()
    {
        const string strGuide = "UI_GuideResProd_Prefab(Clone)/";
        Done(GUIDE_TYPE.GT_BUDUI, GUIDE_TYPE.GT_WEAPON, GUIDE_TYPE.GT_ADVANCE, GUIDE_TYPE.GT_SiShengShi, GUIDE_TYPE.GT_UPGRADE);
        // The condition clicks the manor button on every poll while the second overlay is missing.
        // The "&& false" keeps a successful click from ending the wait.
        Assert.True(m_kCity.Until(() => m_kCity.Find(strGuide + "m_kGoList1") != null || (m_kCity.Click(ms_strMain + "m_kBtnManor") && false), 10));
        // The first overlay shows in halves: m_kGo2_2 appears only after the first full-screen
        // click, and a second click removes m_kGoList0.
        Assert.Null(m_kCity.Find(strGuide + "m_kGoList0/m_kGo2_2"));
        Assert.Null(m_kCity.Find(strGuide + "m_kGoList2"));
        Assert.True(m_kCity.Click(strGuide + "m_kGoList0/m_kFullScreenBtn1"));
        Assert.NotNull(m_kCity.Find(strGuide + "m_kGoList0/m_kGo2_2"));
        Assert.True(m_kCity.Click(strGuide + "m_kGoList0/m_kFullScreenBtn1"));
        Assert.Null(m_kCity.Find(strGuide + "m_kGoList0"));
        Assert.True(m_kCity.Until(() => m_kCity.Find(strGuide + "m_kGoList3") != null));
        // The step 2 button is clicked twice to finish. The server bit and the root's removal are
        // checked here directly, because Steps cannot follow the half-by-half overlays.
        Assert.True(m_kCity.Click(strGuide + "m_kGoList2/m_kFullScreenBtn2"));
        Assert.True(m_kCity.Click(strGuide + "m_kGoList2/m_kFullScreenBtn2"));
        Assert.True(m_kCity.UntilServer(p => (p.m_kGuide.nGuideData & 1L << (int)GUIDE_TYPE.GT_RES_PROD) != 0));
        Assert.True(m_kCity.Until(() => m_kCity.Find(strGuide.TrimEnd('/')) == null));
    }

    /// <summary>A new player logs out with the troop guide open; after logging in again it shows again and runs.</summary>
    [Fact]
    public void AGuideOpenAtLogOutShowsAgainAfterLogIn()
    {
        const string strGuide = "UI_GuideBudui_Prefab(Clone)/m_kGoList";
        // A separate process with its own account: after the first card is picked, the troop
        // guide's first overlay must show.
        using (PlayerProcess kGame = new PlayerProcess(m_kCity.m_kServer, strUser: "guides"))
        {
            Assert.True(kGame.CreateCharacter("Guides"));
            Assert.True(kGame.PickFirstCard(strGuide + "0"));
            Assert.True(kGame.ClickUntil(ms_strMain + "m_kConfigBtn", "UI_CONFIG_Prefab(Clone)/m_kLogout"));
            Assert.True(kGame.ClickUntil("UI_CONFIG_Prefab(Clone)/m_kLogout", "LVL_Start/m_kBtns/m_kBtnLogin"));
            // Logging in again must bring back overlay 0. Clicking it must reach overlay 1, and
            // then the troop screen's grid.
            Assert.True(kGame.ClickUntil("LVL_Start/m_kBtns/m_kBtnLogin", strGuide + "0"));
            Assert.True(kGame.ClickUntil(strGuide + "0", strGuide + "1"));
            Assert.True(kGame.WaitFor("UI_BUDUI_Prefab(Clone)/m_kGrid", "show", 5));
        }
    }
}
