/*
 * Drives the game client through its arena, competitor, cup team, manor, casual fight and yellow
 * battle screens by finding and clicking UI objects by path, and checks both the client's systems
 * and the per-player server state that the City fixture exposes. Each test starts from InCity,
 * acts through Click, Find and Until, and closes the screens it opened so the next test starts
 * from the main screen. Server state is changed under the server's m_kLock, and objects taken from
 * it stay live references, so later assertions see what the server wrote. Two tests open raw TCP
 * connections and use Send to play a second player.
 */
using UnityEngine;
using System.Linq;
using Xunit;

/// <summary>Arena, competitor matching, cup team, yellow battle, casual fight and manor against the game-server stand-in.</summary>
[Collection("City")]
public class ArenaTests
{
    /// <summary>
    /// Each prefix ends in a slash so a child object's name can be appended directly.
    /// </summary>
    const string ms_strMain = "UI_MAIN_Prefab(Clone)/";
    const string ms_strArena = "UI_ARENA_Prefab(Clone)/";
    const string ms_strComp = "UI_Competitor_Prefab(Clone)/";
    readonly City m_kCity;

    /// <summary>
    /// The City fixture is shared through the "City" collection, and xUnit builds a new instance
    /// for every test, so Home runs before each one.
    /// </summary>
    public ArenaTests(City kCity)
    {
        m_kCity = kCity;
        kCity.Home();
    }

    /// <summary>
    /// Returns null when nothing sits at the path, so Until predicates can poll a label before its
    /// screen exists; an object found there must carry a UILabel.
    /// </summary>
    string Label(string strPath)
    {
        GameObject go = m_kCity.Find(strPath);
        return go == null ? null : go.GetComponent<UILabel>().text;
    }

    /// <summary>In the city with no screen open, the battle's skill guide done (it pauses a new player's battle).</summary>
    void InCity()
    {
        m_kCity.FinishGuide(GUIDE_TYPE.GT_SKILL);
        // Loads the city level only when the client is in another scene, for example after a
        // battle.
        if (EngineHost.SceneName != "LVL_Jinzhou")
        {
            Game.Instance().LoadScene(ELevel.LVL_Jinzhou, false, false, 0);
        }
        // The main screen's arena button shows the city UI is up; activity popups are then closed
        // and a short wait lets the UI settle before the first click.
        Assert.True(m_kCity.Until(() => m_kCity.Find(ms_strMain + "m_kBtnArena") != null));
        Singleton<UIManager>.Instance().CloseActivityOpen();
        m_kCity.Wait(0.3f);
    }

    /// <summary>Starts the battle from the formation screen and leaves its result for the city.</summary>
    void Fight()
    {
        Assert.True(m_kCity.Until(() => m_kCity.Find("UI_BUZHEN_Prefab(Clone)/m_kFightBtn") != null));
        m_kCity.Wait(0.3f);
        m_kCity.Click("UI_BUZHEN_Prefab(Clone)/m_kFightBtn");
        Result();
    }

    /// <summary>Leaves the battle's result for the city.</summary>
    void Result()
    {
        // A battle gets up to 60 seconds to reach its win button.
        Assert.True(m_kCity.Until(() => m_kCity.Find("UI_BATTLE_RESULT_Prefab(Clone)/m_kBtnOKWin") != null, 60));
        // Keeps clicking OK while the button can be clicked; the wait ends when a click fails or
        // the arena button is already back.
        Assert.True(m_kCity.Until(() => !m_kCity.Click("UI_BATTLE_RESULT_Prefab(Clone)/m_kBtnOKWin") || m_kCity.Find(ms_strMain + "m_kBtnArena") != null));
        // Both conditions together mean the client is in the city scene with its main screen,
        // which every caller's next step needs.
        Assert.True(m_kCity.Until(() => EngineHost.SceneName == "LVL_Jinzhou" && m_kCity.Find(ms_strMain + "m_kBtnArena") != null));
    }

    [Fact]
    public void AnArenaFightChangesThePointsShownAndItsResultShowsWhenTheArenaOpens()
    {
        InCity();
        Assert.True(m_kCity.Click(ms_strMain + "m_kBtnArena"));
        Assert.True(m_kCity.Until(() => Label(ms_strArena + "m_kLabCount") != null));
        ArenaAesst a;
        // The arena record is kept as a reference, so the later checks read the points the fight
        // wrote; 20 gives a known base.
        lock (m_kCity.m_kServer.m_kLock)
        {
            a = m_kCity.m_kServer.m_kArenaStates[m_kCity.State.m_nUid].m_kAesst;
            a.iPoint = 20;
        }
        m_kCity.Wait(0.3f);
        Assert.True(m_kCity.Click(ms_strArena + "m_kBtnFind"));
        Assert.True(m_kCity.Until(() => m_kCity.Find(ms_strArena + "m_kPanelTarget/m_kBtnFight") != null));
        m_kCity.Wait(0.3f);
        Assert.True(m_kCity.Click(ms_strArena + "m_kPanelTarget/m_kBtnFight"));
        Fight();

        Assert.NotEqual(20, a.iPoint);
        Assert.True(m_kCity.Click(ms_strMain + "m_kBtnArena"));
        Assert.True(m_kCity.Until(() => Label(ms_strArena + "m_kLabPoint") == a.iPoint.ToString()));
        // Example: 23 points must show "+3" and 17 points "-3", since a negative int already
        // prints its sign.
        Assert.Equal((a.iPoint > 20 ? "+" : "") + (a.iPoint - 20), Label(ms_strArena + "m_kLabResult"));
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_ARENA);
    }

    [Fact]
    public void TheCompetitorHelpShowsItsTopicsTextAndATapClosesIt()
    {
        const string strHelp = "UI_HELP_Prefab(Clone)";
        InCity();
        Assert.True(m_kCity.Click(ms_strMain + "m_kBtnArena"));
        // The click is retried because the arena and then the competitor screen may not exist yet.
        Assert.True(m_kCity.Until(() => m_kCity.Click(ms_strArena + "m_kBtnCompetitor")));
        Assert.True(m_kCity.Until(() => m_kCity.Click(ms_strComp + "m_kBtnHelp")));
        // The text must equal the localized HI_Competitor string and start with the English
        // phrase, so the test expects English text.
        Assert.True(m_kCity.Until(() => Label(strHelp + "/m_kLabText") == ConstString.Lan("HI_Competitor")));
        Assert.StartsWith("Find a competitor", Label(strHelp + "/m_kLabText"));
        Assert.True(m_kCity.Click(strHelp));
        Assert.True(m_kCity.Until(() => m_kCity.Find(strHelp) == null));
    }

    /// <summary>True once a message box shows the text; the box is closed.</summary>
    bool Notice(string strText)
    {
        // Allows 40 seconds for the box's text, then keeps clicking its button until a click
        // fails, which means the box is gone.
        return m_kCity.Until(() => Label("UI_MessageBox_Prefab(Clone)/m_mainMessage") == strText, 40) && m_kCity.Until(() => !m_kCity.Click("UI_MessageBox_Prefab(Clone)/m_Button"));
    }

    [Fact]
    public void AShownOpponentTimesOutAndAFindDuringABattleTellsOfIt()
    {
        InCity();
        // A live server record: m_kTarget and the battle fields are read here as the server
        // changes them.
        GameServer.ArenaState k = m_kCity.m_kServer.Arena(m_kCity.State);
        lock (m_kCity.m_kServer.m_kLock)
        {
            k.m_kAesst.iBattleCount = 10;
        }
        Assert.True(m_kCity.Click(ms_strMain + "m_kBtnArena"));
        Assert.True(m_kCity.Until(() => m_kCity.Find(ms_strArena + "m_kBtnFind") != null));
        m_kCity.Wait(0.3f);
        Assert.True(m_kCity.Click(ms_strArena + "m_kBtnFind"));
        // Waits until the server holds a target and the client shows it.
        Assert.True(m_kCity.Until(() => k.m_kTarget != null && m_kCity.Find(ms_strArena + "m_kPanelTarget") != null));
        // The shown opponent is left alone until the over-time notice arrives; after it the panel
        // is gone and the server drops its target.
        Assert.True(Notice(ConstString.ArenaInBattleOverTime));
        Assert.Null(m_kCity.Find(ms_strArena + "m_kPanelTarget"));
        Assert.True(m_kCity.Until(() => k.m_kTarget == null));

        lock (m_kCity.m_kServer.m_kLock)
        {
            // Records an arena PVE battle against the first kept opponent, started now, so the
            // next find is refused with that opponent's name in the notice.
            k.m_nBattleType = (int)EBattleType.EBT_Arena_PVE;
            k.m_nBattleTarget = m_kCity.m_kServer.m_kOpponents[0].m_nUid;
            k.m_nBattleStart = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
        Assert.True(m_kCity.Click(ms_strArena + "m_kBtnFind"));
        Assert.True(Notice(string.Format(ConstString.ArenaInBattle, m_kCity.m_kServer.m_kOpponents[0].m_strName)));
        // Moving the start 601 seconds into the past makes the same find report over time, after
        // which the server has set the battle type to 0.
        k.m_nBattleStart -= 601;
        Assert.True(m_kCity.Click(ms_strArena + "m_kBtnFind"));
        Assert.True(Notice(ConstString.ArenaInBattleOverTime));
        Assert.Equal(0, k.m_nBattleType);
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_ARENA);
    }

    /// <summary>Opens the competitor screen from the arena and starts its search.</summary>
    void StartCompetitorSearch()
    {
        InCity();
        Assert.True(m_kCity.Click(ms_strMain + "m_kBtnArena"));
        Assert.True(m_kCity.Until(() => m_kCity.Find(ms_strArena + "m_kBtnCompetitor") != null));
        m_kCity.Wait(0.3f);
        Assert.True(m_kCity.Click(ms_strArena + "m_kBtnCompetitor"));
        Assert.True(m_kCity.Until(() => m_kCity.Find(ms_strComp + "m_kBtnFindTarget") != null));
        m_kCity.Wait(0.3f);
        Assert.True(m_kCity.Click(ms_strComp + "m_kBtnFindTarget"));
    }

    [Fact]
    public void TheCompetitorSearchRetriesUntilFoundThenTheFightIsRecorded()
    {
        GameServer.ArenaState k = m_kCity.m_kServer.Arena(m_kCity.State);
        int nRecords = k.m_kComp.kRecords.Count;
        StartCompetitorSearch();
        bool bQueued = false;
        // bQueued stays true once the server's try count has been seen at 1, since the count can
        // change again before the found panel shows; no formation click follows, and Result alone
        // waits for the battle.
        Assert.True(m_kCity.Until(() => (bQueued |= k.m_nFindTries == 1) && m_kCity.Find(ms_strComp + "m_kPanelFindTarget/m_kPanelFindObj") != null, 30));
        Result();

        // The fight adds one record on the server and then one in the client's list.
        Assert.Equal(nRecords + 1, k.m_kComp.kRecords.Count);
        Assert.True(m_kCity.Until(() => Singleton<SYSCompetitor>.Instance().m_kBattleRecordList.Count == nRecords + 1));
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_Competitor);
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_ARENA);
    }

    [Fact]
    public void CancellingACompetitorSearchClosesItAndDequeuesThePlayer()
    {
        StartCompetitorSearch();
        string strFind = ms_strComp + "m_kPanelFindTarget/";
        GameServer.ArenaState k = m_kCity.m_kServer.Arena(m_kCity.State);
        // Waits up to 15 seconds for one counted try and a countdown label reading 5.
        Assert.True(m_kCity.Until(() => k.m_nFindTries == 1 && Label(strFind + "m_kLabTimeCount") == string.Format(ConstString.ArenaCountDown, 5), 15));
        Assert.True(m_kCity.Click(strFind + "m_kBtnMatchClose"));
        Assert.True(m_kCity.Until(() => k.m_nFindTries == 0 && m_kCity.Find(strFind + "m_kBtnMatchClose") == null));
        // Six seconds outlast the 5-second countdown, so a retry or a found target would have
        // shown by then.
        m_kCity.Wait(6);
        Assert.Equal(0, k.m_nFindTries);
        Assert.Null(m_kCity.Find(strFind + "m_kPanelFindObj"));
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_Competitor);
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_ARENA);
    }

    /// <summary>Sets the player's diamonds on the server and tells the client.</summary>
    /// <summary>The player's troops led by new cards of these ids (the other troops emptied).</summary>
    void Lead(params int[] kCards)
    {
        int[] kGuids;
        lock (m_kCity.m_kServer.m_kLock)
        {
            // Each id makes one new card on the server, duplicate ids making separate cards.
            kGuids = kCards.Select(n => m_kCity.State.AddCard(n).guid).ToArray();
        }
        Game.Instance().GetNetMsgSender().Send(new sanguoprotocol.CSCardDecompose(), ProtocolType.CS_CARD_DECOMPOSE);
        // For troops 0 to 4 the chief is first set to 0, then to the next new card or left at 0;
        // with ids 5, 4, 3 troops 0 to 2 get the cards and troops 3 and 4 stay empty.
        for (int i = 0; i < 5; ++i)
        {
            SYSBuduiSystem.SaveAndSend_TroopsRoleChanged(i, ETroopRoles.TR_Chief, 0);
            SYSBuduiSystem.SaveAndSend_TroopsRoleChanged(i, ETroopRoles.TR_Chief, i < kGuids.Length ? kGuids[i] : 0);
        }
        // Ends when the client's first troop is led by the first new card, so at least one id is
        // required.
        Assert.True(m_kCity.Until(() => SYSBuduiSystem.GetChiefGUID(0) == kGuids[0]));
    }

    /// <summary>The player's card soul, the manor's resource, set on the server and sent.</summary>
    void Soul(int nSoul)
    {
        lock (m_kCity.m_kServer.m_kLock)
        {
            m_kCity.State.m_kAssets.cardsoul = nSoul;
            // The whole asset record is sent, so any other asset the caller changed on the server
            // reaches the client too.
            m_kCity.m_kServer.SendTo(m_kCity.State, ProtocolType.SC_DATA_MYASSETS, m_kCity.State.m_kAssets);
        }
        Assert.True(m_kCity.Until(() => SYSInfoSystem.Instance().GetCardSoul() == nSoul));
    }

    void Money(int nMoney)
    {
        PlayerState p = m_kCity.State;
        lock (m_kCity.m_kServer.m_kLock)
        {
            p.m_kAssets.money = nMoney;
            m_kCity.m_kServer.SendTo(new[] { (uint)p.m_nUid }, ProtocolType.SC_DATA_MYASSETS, p.m_kAssets);
            // The resource production state is resent with the money, so changes a caller made to
            // m_kRes reach the client as well.
            m_kCity.m_kServer.SendTo(new[] { (uint)p.m_nUid }, ProtocolType.SC_RES_PRODUCE_SYNC_STAT, p.m_kRes);
        }
        Assert.True(m_kCity.Until(() => SYSInfoSystem.Instance().GetMoney() == nMoney));
    }

    [Fact]
    public void APlotUpgradeIsRefusedWithoutThePriceAndTakenWithIt()
    {
        InCity();
        // The server's own unit 0, so the level checked later is the one the server keeps.
        sanguoprotocol.SCResourceProduceAsset.Unit u = m_kCity.State.m_kRes.arrUnit[0];
        lock (m_kCity.m_kServer.m_kLock)
        {
            u.bValid = 1;
            u.iLevel = 1;
        }
        // 19 is one short: at 20 the same upgrade goes through and leaves the money at 0.
        Money(19);
        string strRes = "UI_RES_PRODUCE_Prefab(Clone)/";
        Assert.True(m_kCity.Click(ms_strMain + "m_kBtnManor"));
        Assert.True(m_kCity.Until(() => m_kCity.Find(strRes + "m_kBaseItem(Clone)/m_kBtnUpgrade") != null));
        m_kCity.Wait(0.3f);
        Assert.True(m_kCity.Click(strRes + "m_kBaseItem(Clone)/m_kBtnUpgrade"));
        // Only this first pass clicks the diamond button before the panel's upgrade button.
        Assert.True(m_kCity.Click(strRes + "m_kBtnUpgradeWithDiamond"));
        Assert.True(m_kCity.Click(strRes + "m_kPanelUintUpgrade/m_kBtnUpgrade"));
        // The refusal is the MoneyNotEnough notice; once it is closed the level must still be 1.
        Assert.True(m_kCity.Until(() => Label("UI_MessageBox_Prefab(Clone)/m_mainMessage") == ConstString.MoneyNotEnough));
        m_kCity.Click("UI_MessageBox_Prefab(Clone)/m_Button");
        m_kCity.Wait(0.5f);
        Assert.Equal(1, u.iLevel);

        Money(20);
        Assert.True(m_kCity.Click(strRes + "m_kBaseItem(Clone)/m_kBtnUpgrade"));
        Assert.True(m_kCity.Click(strRes + "m_kPanelUintUpgrade/m_kBtnUpgrade"));
        // Success shows as the client's copy of plot 0 at level 2 while the server's money is 0.
        Assert.True(m_kCity.Until(() => PlayerData.Instance().GetDataObject<sanguoprotocol.SCResourceProduceAsset>(DataTypeIndex.DTI_Res).arrUnit[0].iLevel == 2));
        Assert.Equal(0, m_kCity.State.m_kAssets.money);
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_RES_PRODUCE);
    }

    [Fact]
    public void APlotIsHarvestedThenAGuardCardIsAssigned()
    {
        InCity();
        PlayerState p = m_kCity.State;
        sanguoprotocol.SCResourceProduceAsset m = p.m_kRes;
        lock (m_kCity.m_kServer.m_kLock)
        {
            // Every plot's collect time becomes now, so only plot 0, set an hour back, has
            // anything to collect.
            m.arrUnit.ForEach(x => x.lastgettime = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            m.arrUnit[0].bValid = m.arrUnit[0].iLevel = 1;
            m.arrUnit[0].lastgettime -= 3600;
            // The second guard slot is emptied so the later check sees a guid set by the card
            // pick.
            m.giud2 = 0;
        }
        Money(0);
        // Reserved value 0 is read before the harvest because the harvest must leave it unchanged.
        int nSoul = SYSInfoSystem.Instance().GetCardSoul(), nPower = PlayerData.Instance().GetReservedInt32Value(0);
        string strRes = "UI_RES_PRODUCE_Prefab(Clone)/";
        Assert.True(m_kCity.Click(ms_strMain + "m_kBtnManor"));
        // One hour at level 1 shows 60 on the plot; clicking it adds those 60 to card soul and
        // resets the label to 0.
        Assert.True(m_kCity.Until(() => Label(strRes + "m_kBaseItem(Clone)/m_kLabRes") == "60"));
        m_kCity.Wait(0.3f);
        Assert.True(m_kCity.Click(strRes + "m_kBaseItem(Clone)"));
        Assert.True(m_kCity.Until(() => SYSInfoSystem.Instance().GetCardSoul() == nSoul + 60 && Label(strRes + "m_kBaseItem(Clone)/m_kLabRes") == "0"));
        Assert.Equal(nPower, PlayerData.Instance().GetReservedInt32Value(0));
        // The harvest also appends this line to the resource message list.
        Assert.Equal(ConstString.ResourceProduce + " +60", Singleton<SysResProduce>.Instance().m_ResMsgList.Last());

        Assert.True(m_kCity.Click(strRes + "m_kBtnWuJiangSet2"));
        Assert.True(m_kCity.Until(() => m_kCity.Click("UI_SelectCard_Prefab(Clone)/m_kGrid/Card1")));
        // Picking the first listed card fills slot 2 on the server, the client's copy agrees, and
        // the guid must be one of the player's cards.
        Assert.True(m_kCity.Until(() => m.giud2 != 0 && PlayerData.Instance().GetDataObject<sanguoprotocol.SCResourceProduceAsset>(DataTypeIndex.DTI_Res).giud2 == m.giud2));
        Assert.Contains(m.giud2, Singleton<SYSCardSystem>.Instance().GetAllCardGuid());
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_RES_PRODUCE);
    }

    void OpenCupTeam()
    {
        Assert.True(m_kCity.Click(ms_strMain + "m_kBtnArena"));
        Assert.True(m_kCity.Until(() => m_kCity.Find(ms_strArena + "m_kBtnCupTeam") != null));
        m_kCity.Wait(0.3f);
        Assert.True(m_kCity.Click(ms_strArena + "m_kBtnCupTeam"));
        Assert.True(m_kCity.Until(() => m_kCity.Find("UI_CupTeam_Prefab(Clone)/m_kGroups0/m_kTeam1") != null));
        m_kCity.Wait(0.3f);
    }

    [Fact]
    public void ACupTeamBetIsPaidAndTheTeamFightMovesTheBracketOn()
    {
        InCity();
        // The money equals bet item 1's value exactly, so the paid bet brings it to 0.
        Money(CSVCupTeamBet.Instance().GetItem(1).nBetValue);
        OpenCupTeam();
        // The round is read before the fight and, after reopening, must be one higher.
        string strCup = "UI_CupTeam_Prefab(Clone)/", strRound = Label(strCup + "m_kLabRound");
        Assert.True(m_kCity.Click(strCup + "m_kGroups0/m_kTeam1"));
        Assert.True(m_kCity.Click(strCup + "m_kDetail/m_kBtnBet"));
        Assert.True(m_kCity.Until(() => SYSInfoSystem.Instance().GetMoney() == 0));

        Assert.True(m_kCity.Click(strCup + "m_kBtnFight"));
        Result();
        OpenCupTeam();
        Assert.True(m_kCity.Until(() => Label(strCup + "m_kLabRound") == (int.Parse(strRound) + 1).ToString()));
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_CupTeam);
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_ARENA);
    }

    /// <summary>Opens the manor with card soul for one raid (its price the highest power, doubled per win in a row) and finds a target.</summary>
    GameServer.ArenaState FindPlunderTarget(string strRes)
    {
        // Waits until reserved value 0 reaches the troops' total from GetTotalBattleWarriorZhanli,
        // so cards just added by Lead are counted.
        Assert.True(m_kCity.Until(() => PlayerData.Instance().GetReservedInt32Value(0) >= SYSBuduiSystem.GetTotalBattleWarriorZhanli()));
        Assert.True(m_kCity.Click(ms_strMain + "m_kBtnManor"));
        Assert.True(m_kCity.Until(() => m_kCity.Find(strRes + "m_kBtnFindPlunderTarget") != null));
        m_kCity.Wait(0.3f);
        // Card soul becomes exactly the shown raid price, so starting the raid leaves it at 0.
        Soul(int.Parse(Label(strRes + "m_kLabPlunderPay")));
        return m_kCity.m_kServer.Arena(m_kCity.State);
    }

    /// <summary>The card soul of a plunder target, another player or a kept opponent.</summary>
    int TargetSoul(int nUid)
    {
        lock (m_kCity.m_kServer.m_kLock)
        {
            PlayerState o;
            // Players are looked up first, then kept opponents; First throws when neither has the
            // uid.
            return m_kCity.m_kServer.m_kPlayers.TryGetValue(nUid, out o) ? o.m_kAssets.cardsoul : m_kCity.m_kServer.m_kOpponents.First(x => x.m_nUid == nUid).m_nCardSoul;
        }
    }

    /// <summary>A raid takes the price the manor shows and offers a tenth of the target's card soul; the won fight moves that from the target to the player's card soul.</summary>
    [Fact]
    public void APlunderFightIsReportedAndAWinTakesTheResource()
    {
        InCity();
        Lead(5, 5, 5, 4, 4);
        PlayerState p = m_kCity.State;
        int nWins = p.m_kRes.successcount;
        string strRes = "UI_RES_PRODUCE_Prefab(Clone)/";
        GameServer.ArenaState k = FindPlunderTarget(strRes);
        Assert.True(SYSInfoSystem.Instance().GetCardSoul() > 0);
        Assert.True(m_kCity.Click(strRes + "m_kBtnFindPlunderTarget"));
        Assert.True(m_kCity.Until(() => k.m_kPlunder != null && m_kCity.Find(strRes + "m_kPanelPlunder/m_kBtnDoPlunder") != null));
        Assert.True(m_kCity.Until(() => SYSInfoSystem.Instance().GetCardSoul() == 0));
        // Example: a target with 1234 card soul is offered 123; after the won fight it keeps 1111,
        // and the player, paid down to 0, holds 123.
        int nTarget = k.m_kPlunder.ntargetplayerid, nOppSoul = TargetSoul(nTarget);
        Assert.True(nOppSoul / 10 > 0);
        Assert.True(m_kCity.Until(() => Label(strRes + "m_kPanelPlunder/m_kLabRes") == (nOppSoul / 10).ToString()));
        m_kCity.Wait(0.3f);
        Assert.True(m_kCity.Click(strRes + "m_kPanelPlunder/m_kBtnDoPlunder"));
        Assert.True(m_kCity.Until(() => m_kCity.Find("UI_BUZHEN_Prefab(Clone)/m_kFightBtn") != null));
        m_kCity.Wait(0.3f);
        m_kCity.Click("UI_BUZHEN_Prefab(Clone)/m_kFightBtn");
        bool bPvp = false;
        // bPvp is sticky because the server sets the battle type back to 0 once the fight is
        // reported, possibly before the result screen shows.
        Assert.True(m_kCity.Until(() => (bPvp |= k.m_nBattleType == (int)EBattleType.EBT_PVP) && m_kCity.Find("UI_BATTLE_RESULT_Prefab(Clone)/m_kBtnOKWin") != null, 60));
        Assert.Null(m_kCity.Find("UI_BATTLE_RESULT_Prefab(Clone)/m_kPanelLose"));
        Result();
        Assert.Equal(0, k.m_nBattleType);
        Assert.Equal(nWins + 1, p.m_kRes.successcount);
        Assert.Equal(nOppSoul - nOppSoul / 10, TargetSoul(nTarget));
        Assert.True(m_kCity.Until(() => SYSInfoSystem.Instance().GetCardSoul() == nOppSoul / 10));
    }

    /// <summary>
    /// A player who raided the manor takes a tenth of its card soul and shows in its enemies; revenge on him is fought and, won, takes
    /// from him; a second revenge within his 8 hours of protection is refused with the notice.
    /// </summary>
    [Fact]
    public void APlayerWhoPlunderedIsAnEnemyWhoseRevengeIsRefusedWhileHeIsProtected()
    {
        InCity();
        Lead(5, 5, 5, 4, 4);
        Soul(1000);
        // A second client on the server's port logs in and creates the character "Raider".
        System.Net.Sockets.TcpClient kRaider = new System.Net.Sockets.TcpClient("127.0.0.1", m_kCity.m_kServer.Port);
        Send(kRaider.GetStream(), ProtocolType.N_CS_LOGIN, new sanguoprotocol.NCSLogin { strAID = "raider" });
        Send(kRaider.GetStream(), ProtocolType.CS_CREATE_CHAR, new sanguoprotocol.CSCreateChar { name = "Raider" });
        PlayerState r = null;
        Assert.True(m_kCity.Until(() =>
        {
            lock (m_kCity.m_kServer.m_kLock)
            {
                return (r = m_kCity.m_kServer.m_kPlayers.Values.FirstOrDefault(x => x.m_kUser.playername == "Raider")) != null;
            }
        }));
        lock (m_kCity.m_kServer.m_kLock)
        {
            // The raider gets a commander card and 500 card soul.
            r.m_kTroops.troops[0].commandercardguid = r.AddCard(1).guid;
            r.m_kAssets.cardsoul = 500;
        }
        GameServer.ArenaState kRaid = m_kCity.m_kServer.Arena(r);
        Send(kRaider.GetStream(), ProtocolType.CS_PVP_FIND_RES_TARGET, new sanguoprotocol.CSPvPFindTarget { targetid = m_kCity.State.m_nUid });
        Assert.True(m_kCity.Until(() => kRaid.m_kPlunder != null));
        Send(kRaider.GetStream(), ProtocolType.CS_RES_PRODUCE_DO_PLUNDER, new sanguoprotocol.CSStartPvP { nid = kRaid.m_kPlunder.nid });
        Assert.True(m_kCity.Until(() => kRaid.m_nBattleType == (int)EBattleType.EBT_PVP));
        // A win is reported with the battle id the server gave the raid, with no battle played on
        // that connection.
        sanguoprotocol.BattleInfo kReport = new sanguoprotocol.BattleInfo { bWin = true };
        kReport.iparam.Add(kRaid.m_nBattleID);
        Send(kRaider.GetStream(), ProtocolType.CS_REAL_BATTLE_INFO, kReport);
        // The raid takes a tenth of the player's 1000: the player keeps 900, the raider holds 600.
        Assert.True(m_kCity.Until(() => SYSInfoSystem.Instance().GetCardSoul() == 900));
        Assert.Equal(600, r.m_kAssets.cardsoul);

        string strRes = "UI_RES_PRODUCE_Prefab(Clone)/", strEnemy = strRes + "m_kGrid/m_kItemSeed(Clone)/";
        // FindPlunderTarget sets card soul to the raid price; Soul(1000) then restores 1000, so
        // the revenge gain is easy to read.
        GameServer.ArenaState k = FindPlunderTarget(strRes);
        Soul(1000);
        Assert.True(m_kCity.Click(strRes + "m_kBtnEnemy"));
        // The enemy row names the raider and the 100 he took.
        Assert.True(m_kCity.Until(() => Label(strEnemy + "m_kLabName") == "Raider" && Label(strEnemy + "m_kLabRes") == "100"));
        Assert.True(m_kCity.Click(strEnemy + "m_kBtnRevenge"));
        Assert.True(m_kCity.Until(() => k.m_kPlunder != null && k.m_kPlunder.ntargetplayerid == r.m_nUid && m_kCity.Find(strRes + "m_kPanelPlunder/m_kBtnDoPlunder") != null));
        m_kCity.Wait(0.3f);
        Assert.True(m_kCity.Click(strRes + "m_kPanelPlunder/m_kBtnDoPlunder"));
        Fight();
        // The revenge takes a tenth of the raider's 600, 60: he keeps 540 and the player reaches
        // 1060.
        Assert.Equal(600 - 60, r.m_kAssets.cardsoul);
        Assert.True(m_kCity.Until(() => SYSInfoSystem.Instance().GetCardSoul() == 1060));
        Assert.True(m_kCity.Click(ms_strMain + "m_kBtnManor"));
        Assert.True(m_kCity.Until(() => m_kCity.Find(strEnemy + "m_kBtnRevenge") != null));
        m_kCity.Wait(0.3f);
        Assert.True(m_kCity.Click(strEnemy + "m_kBtnRevenge"));
        // The second revenge is refused with the ProtectedCanNotRevenge notice, closed by
        // TroopTests.CloseMessage.
        TroopTests.CloseMessage(m_kCity, ConstString.ProtectedCanNotRevenge);
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_RES_PRODUCE);
        kRaider.Close();
    }

    /// <summary>
    /// A frame is a 10-byte header followed by the body serialized by sanguoSerializer; bytes 0 and
    /// 1 hold the whole frame's length and bytes 4 and 5 the protocol type, both big-endian 16-bit
    /// values, other header bytes zero. Example: a 6-byte body gives a 16-byte frame starting 0x00
    /// 0x10.
    /// </summary>
    static void Send(System.Net.Sockets.NetworkStream kStream, ProtocolType eType, object kBody)
    {
        System.IO.MemoryStream m = new System.IO.MemoryStream();
        new sanguoSerializer().Serialize(m, kBody);
        byte[] kFrame = new byte[10 + m.Length];
        System.BitConverter.GetBytes(System.Net.IPAddress.HostToNetworkOrder((short)kFrame.Length)).CopyTo(kFrame, 0);
        System.BitConverter.GetBytes(System.Net.IPAddress.HostToNetworkOrder((short)eType)).CopyTo(kFrame, 4);
        m.ToArray().CopyTo(kFrame, 10);
        kStream.Write(kFrame, 0, kFrame.Length);
    }

    [Fact]
    public void ACasualFightAgainstAPlayerInViewIsReported()
    {
        InCity();
        System.Net.Sockets.TcpClient kRival = new System.Net.Sockets.TcpClient("127.0.0.1", m_kCity.m_kServer.Port);
        Send(kRival.GetStream(), ProtocolType.N_CS_LOGIN, new sanguoprotocol.NCSLogin { strAID = "rival" });
        Send(kRival.GetStream(), ProtocolType.CS_CREATE_CHAR, new sanguoprotocol.CSCreateChar { name = "Rival" });
        string strView = "UI_REMOTE_PLAYER_Prefab(Clone)/";
        // The remote player list fills once the rival has logged in.
        Assert.True(m_kCity.Until(() => Singleton<SYSRemotePlayerSystem>.Instance().GetRemotePlayerInfo().Count > 0));
        lock (m_kCity.m_kServer.m_kLock)
        {
            PlayerState r = System.Linq.Enumerable.First(m_kCity.m_kServer.m_kPlayers.Values, x => x.m_strAccount == "rival");
            // The rival gets a commander card so the challenge has a troop to fight.
            r.m_kTroops.troops[0].commandercardguid = r.AddCard(1).guid;
        }
        m_kCity.PastStep70();
        // The remote players button is clicked again until the first row's button exists, for up
        // to 10 seconds.
        Assert.True(m_kCity.Until(() => m_kCity.Click(ms_strMain + "m_kBtnRemotePlayers") && m_kCity.Find(strView + "m_kGridBase/m_kRemotePlayerBaseItem(Clone)/m_kBtnChick") != null, 10));
        m_kCity.Wait(0.3f);
        Assert.True(m_kCity.Click(strView + "m_kGridBase/m_kRemotePlayerBaseItem(Clone)/m_kBtnChick"));
        m_kCity.Wait(0.5f);
        Assert.True(m_kCity.Click(strView + "m_kRemotePlayerDetailedInfo/m_kBtnChallenge"));
        Assert.True(m_kCity.Until(() => m_kCity.Find("UI_BUZHEN_Prefab(Clone)/m_kFightBtn") != null));
        m_kCity.Wait(0.3f);
        m_kCity.Click("UI_BUZHEN_Prefab(Clone)/m_kFightBtn");
        GameServer.ArenaState k = m_kCity.m_kServer.Arena(m_kCity.State);
        bool bCasual = false;
        // bCasual is sticky for the same reason as in the plunder fight: the battle type is back
        // at 0 after the report.
        Assert.True(m_kCity.Until(() => (bCasual |= k.m_nBattleType == (int)EBattleType.EBT_Casual_Fight) && m_kCity.Find("UI_BATTLE_RESULT_Prefab(Clone)/m_kBtnOKWin") != null, 60));
        Result();
        Assert.Equal(0, k.m_nBattleType);
        kRival.Close();
    }
    /// <summary>Opens the yellow battle as a player does: the main screen's game activities, the list's second row.</summary>
    public static void OpenYellowBattle(City kCity)
    {
        // The "&& false" keeps the predicate false after a click, so the activity button is
        // clicked again until the activity screen is found.
        Assert.True(kCity.Until(() => kCity.Find("UI_ACTIVITY_GAME_Prefab(Clone)") != null || (kCity.Click("UI_MAIN_Prefab(Clone)/m_kActivityBtn2") && false), 10));
        Assert.True(kCity.Until(() => kCity.Click("UI_ACTIVITY_GAME_Prefab(Clone)/m_kDragPanl/m_kGrid/m_kItemSeed(Clone)#2/m_kBtnJoin") && kCity.Find("UI_Activity_YellowBattle_Prefab(Clone)") != null, 10));
    }

    [Fact]
    public void AYellowBattleFightCostsFatigueAWinCountsItsKillsAndFatigueIsBought()
    {
        InCity();
        GameServer.YellowState y;
        lock (m_kCity.m_kServer.m_kLock)
        {
            y = m_kCity.m_kServer.Yellow(m_kCity.State);
            // Fatigue 1 makes one fight bring it to 0.
            y.m_nFatigue = 1;
        }
        Lead(5, 4, 3);
        int nKills = y.m_nKills;
        // The fatigue purchase later takes these 10 and leaves the money at 0.
        Money(10);
        string strYB = "UI_Activity_YellowBattle_Prefab(Clone)/";
        OpenYellowBattle(m_kCity);
        Assert.True(m_kCity.Until(() => Label(strYB + "m_kLabStrengthPercent") == ConstString.YellowBattleFatigue + ":1"));
        Assert.True(m_kCity.Click(strYB + "m_kBtnNpc0"));
        Assert.True(m_kCity.Until(() => m_kCity.Find("UI_BUZHEN_Prefab(Clone)/m_kFightBtn") != null, 15));
        m_kCity.Wait(0.3f);
        m_kCity.Click("UI_BUZHEN_Prefab(Clone)/m_kFightBtn");
        Assert.True(m_kCity.Until(() => m_kCity.Find("UI_BATTLE_RESULT_Prefab(Clone)/m_kBtnOKWin") != null, 60));
        Assert.Null(m_kCity.Find("UI_BATTLE_RESULT_Prefab(Clone)/m_kPanelLose"));
        // OK is clicked until it fails or the yellow battle's buy button is back, since this
        // battle returns to that screen and not to the city.
        Assert.True(m_kCity.Until(() => !m_kCity.Click("UI_BATTLE_RESULT_Prefab(Clone)/m_kBtnOKWin") || m_kCity.Find(strYB + "m_kBtnBuy") != null));
        Assert.True(m_kCity.Until(() => Label(strYB + "m_kLabStrengthPercent") == ConstString.YellowBattleFatigue + ":0", 15));
        Assert.True(y.m_nKills > nKills);
        Assert.True(m_kCity.Until(() => Label(strYB + "m_kLabPlayerKillNum") == ConstString.YellowBattleTotalKill + y.m_nKills, 15));

        Assert.True(m_kCity.Click(strYB + "m_kBtnBuy"));
        Assert.True(m_kCity.Until(() => m_kCity.Click("UI_MessageBoxConfirm_Prefab(Clone)/m_confirmBtn")));
        // The confirmed purchase sets fatigue to 5.
        Assert.True(m_kCity.Until(() => Label(strYB + "m_kLabStrengthPercent") == ConstString.YellowBattleFatigue + ":5", 10));
        Assert.Equal(0, m_kCity.State.m_kAssets.money);
        // The title's return button closes the screen, leaving the main screen's arena button.
        Assert.True(m_kCity.Click(strYB + "m_kPanelRoot/UI_Title_Prefab(Clone)/m_kRetBtnR"));
        Assert.True(m_kCity.Until(() => m_kCity.Find(ms_strMain + "m_kBtnArena") != null && m_kCity.Find(strYB + "m_kBtnBuy") == null));
    }
}
