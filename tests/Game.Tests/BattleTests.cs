using System.Linq;
using sanguoprotocol;
using UnityEngine;
using Xunit;

/// <summary>Battles: levels, the battle scene and its states, results, repeat battle, boss challenge and the defeat guide.</summary>
[Collection("City")]
public class BattleTests
{
    const string ms_strTuitu = "UI_TUITU_Prefab(Clone)/", ms_strResult = "UI_BATTLE_RESULT_Prefab(Clone)/", ms_strLottery = "UI_BATTLE_CARD_LOTTERY_Prefab(Clone)/m_btnOK";
    readonly City m_kCity;

    public BattleTests(City kCity)
    {
        m_kCity = kCity;
        kCity.Home();
    }

    /// <summary>The player's troops led by new cards of these ids (the other troops emptied), orders to spare, the battle's skill guide done.</summary>
    public void Arrange(params int[] kCards)
    {
        int[] kGuids;
        lock (m_kCity.m_kServer.m_kLock)
        {
            kGuids = kCards.Select(n => m_kCity.State.AddCard(n).guid).ToArray();
            m_kCity.State.m_kAssets.nMilitaryOrder = 20;
        }
        Game.Instance().GetNetMsgSender().Send(new CSCardDecompose(), ProtocolType.CS_CARD_DECOMPOSE);
        for (int i = 0; i < 5; ++i)
        {
            SYSBuduiSystem.SaveAndSend_TroopsRoleChanged(i, ETroopRoles.TR_Chief, 0);
            SYSBuduiSystem.SaveAndSend_TroopsRoleChanged(i, ETroopRoles.TR_Chief, i < kGuids.Length ? kGuids[i] : 0);
        }
        m_kCity.FinishGuide(GUIDE_TYPE.GT_SKILL);
        m_kCity.Wait(1);
    }

    /// <summary>The city with no screen over the main one: the activity prompt clicked away, the screens left open closed.</summary>
    void ClearScreens()
    {
        m_kCity.Until(() => !m_kCity.Click("UI_ACTIVITY_PROMPT_Prefab(Clone)/m_kBtnBG"), 5);
        while (UIManager.Instance().GetStackTopUIType() != FULLSCREENUI.No_UI)
        {
            UIManager.Instance().CloseUI(UIManager.Instance().GetStackTopUIType());
        }
    }

    /// <summary>The hero walks into the city's level gate; the level screen opens.</summary>
    void OpenLevelScreen()
    {
        ClearScreens();
        GameObject kHero = m_kCity.Find("LVL_Jinzhou/Hero");
        kHero.transform.position = Vector3.zero;
        m_kCity.Wait(0.2f);
        kHero.transform.position = new Vector3(-17.1f, -1.2f, 76.05f);
        Assert.True(m_kCity.Until(() => m_kCity.Find(ms_strTuitu + "m_kGrid/Level_1") != null, 5));
    }

    /// <summary>Fight on the formation screen (no friend asked); true when the battle has run to its result screen.</summary>
    bool Fight()
    {
        m_kCity.Click("UI_BUZHEN_Prefab(Clone)/m_kFightBtn");
        m_kCity.Click("UI_BUZHEN_Prefab(Clone)/m_kFriendPanel/m_kBtnOK");
        return m_kCity.Until(() => m_kCity.Find(ms_strResult + "m_kBtnOKWin") != null, 60);
    }

    /// <summary>OK on the result screen, then on the lottery where there is one; back in the city.</summary>
    void Leave()
    {
        Assert.True(m_kCity.Until(() => !m_kCity.Click(ms_strResult + "m_kBtnOKWin"), 10));
        m_kCity.Until(() => m_kCity.Click(ms_strLottery), 2);
        Assert.True(m_kCity.Until(() => EngineHost.SceneName == "LVL_Jinzhou" && UIManager.Instance().IsUIOpen(FULLSCREENUI.UI_MAIN), 20));
    }

    /// <summary>Level 1's stage panel from the level screen.</summary>
    void OpenLevel()
    {
        OpenLevelScreen();
        m_kCity.Click(ms_strTuitu + "m_kGrid/Level_1");
    }

    static int Cleared()
    {
        return CSVLevel.Instance().m_kItems.Values.Count(l => l.nTaskGroupID < 2 && PlayerData.Instance().GetLevelStar(l.nSectionID, l.nTaskGroupID) > 0);
    }

    /// <summary>Wins levels, the story ones from the city's level gate, the hero ones from the main screen's hero button, until this many are cleared.</summary>
    public static void ClearLevels(City kCity, int nLevels)
    {
        BattleTests k = new BattleTests(kCity);
        if (Cleared() < nLevels && Singleton<SYSCardSystem>.Instance().FindOneCard(SYSBuduiSystem.GetChiefGUID(4)) == null)
        {
            k.Arrange(5, 5, 5, 4, 4);
        }
        foreach (CSVLevel.Item l in CSVLevel.Instance().m_kItems.Values.Where(l => l.nTaskGroupID < 2).OrderBy(l => l.nTaskGroupID).ThenBy(l => l.nSectionID).ToList())
        {
            if (Cleared() >= nLevels || PlayerData.Instance().GetLevelStar(l.nSectionID, l.nTaskGroupID) > 0)
            {
                continue;
            }
            if (l.nTaskGroupID == 0)
            {
                k.OpenLevelScreen();
            }
            else
            {
                k.ClearScreens();
                // The hero button that level 3 opened shows once its unlock on the main screen has played.
                Assert.True(kCity.Until(() => kCity.ClickUnlock() == null && kCity.Click("UI_MAIN_Prefab(Clone)/m_kBtnHero"), 20));
            }
            Assert.True(kCity.Until(() => kCity.Click(ms_strTuitu + "m_kGrid/Level_" + l.id), 5));
            kCity.Click(ms_strTuitu + "m_kRepeatBattle/m_btnNormalBattle");
            Assert.True(k.Fight());
            Assert.True(SYSBattleSystem.Instance().m_bWin, "level " + l.id);
            k.Leave();
        }
        Assert.True(kCity.Until(() => Cleared() >= nLevels, 5));
        k.ClearScreens();
    }

    [Fact]
    public void StoryLevelIsFoughtFromTheLevelScreenAndItsStarsStored()
    {
        Arrange(5, 4, 3);
        lock (m_kCity.m_kServer.m_kLock)
        {
            m_kCity.State.m_kLevels.normalstars[1] = 0;
        }
        OpenLevel();
        m_kCity.Click(ms_strTuitu + "m_kRepeatBattle/m_btnNormalBattle");
        Assert.True(Fight());
        Assert.Equal(1, LogicDllInterface.GetBattleFinished());
        Assert.True(SYSBattleSystem.Instance().m_bWin);
        int nShown = Enumerable.Range(0, 5).Count(i => m_kCity.Find(ms_strResult + "m_kWinStars" + i) != null);
        Assert.Null(m_kCity.Find(ms_strLottery));
        Assert.True(m_kCity.Until(() => !m_kCity.Click(ms_strResult + "m_kBtnOKWin") && m_kCity.Find(ms_strLottery) != null, 10));
        m_kCity.Click(ms_strLottery);
        Assert.True(m_kCity.Until(() => EngineHost.SceneName == "LVL_Jinzhou" && UIManager.Instance().IsUIOpen(FULLSCREENUI.UI_MAIN), 20));
        lock (m_kCity.m_kServer.m_kLock)
        {
            Assert.Equal(nShown, m_kCity.State.m_kLevels.normalstars[1]);
        }
        Assert.True(nShown > 1);
    }

    /// <summary>A won level's lottery: a picked card back draws one card of the draw its stars give (quality up to the stars past the first), which the player gets; the card won closes it.</summary>
    [Fact]
    public void AWonLevelsLotteryDrawsACardOfItsStarsThatReachesThePlayer()
    {
        const string strShow = "UI_BATTLE_CARD_LOTTERY_Prefab(Clone)/m_kPanel/UI_LotteryCard_Prefab(Clone)/";
        Arrange(5, 4, 3);
        OpenLevel();
        m_kCity.Click(ms_strTuitu + "m_kRepeatBattle/m_btnNormalBattle");
        Assert.True(Fight());
        Assert.True(SYSBattleSystem.Instance().m_bWin);
        int nMaxQuality = Mathf.Clamp(SYSBattleSystem.Instance().m_iGetStars - 1, 1, 4), nCards;
        lock (m_kCity.m_kServer.m_kLock)
        {
            nCards = m_kCity.State.m_kCards.cards.Count;
        }
        Assert.True(m_kCity.Until(() => !m_kCity.Click(ms_strResult + "m_kBtnOKWin") && m_kCity.Find(strShow + "m_kSelectPanel/m_kAnimation2/m_kCardBackSeed(Clone)") != null, 10));
        sanguoprotocol.SCDataCards.OneCard kWon = null;
        Assert.True(m_kCity.Until(() =>
        {
            m_kCity.Click(strShow + "m_kSelectPanel/m_kAnimation2/m_kCardBackSeed(Clone)");
            lock (m_kCity.m_kServer.m_kLock)
            {
                kWon = m_kCity.State.m_kCards.cards.Count > nCards ? m_kCity.State.m_kCards.cards.Last() : null;
            }
            return kWon != null;
        }, 10));
        Assert.Equal(nCards + 1, m_kCity.State.m_kCards.cards.Count);
        Assert.True(CSVCard.Instance().GetItem(kWon.cardID).nQuality <= nMaxQuality);
        Assert.True(m_kCity.Until(() => Singleton<SYSCardSystem>.Instance().FindOneCard(kWon.guid) != null));
        Assert.True(m_kCity.Until(() => m_kCity.Find(strShow + "m_kSingleCardPanel/m_kLabelName")?.GetComponent<UILabel>().text.EndsWith(CSVCard.Instance().GetItem(kWon.cardID).strName) == true));
        Assert.True(m_kCity.Until(() => !m_kCity.Click(strShow + "m_kSingleCardPanel/m_kBtnPanelGeneral") && EngineHost.SceneName == "LVL_Jinzhou" && UIManager.Instance().IsUIOpen(FULLSCREENUI.UI_MAIN), 20));
    }

    /// <summary>The repeat-battle button of a five-star level: refused without the orders or the counts for five battles, else five rewards shown one by one.</summary>
    [Fact]
    public void RepeatBattleIsRefusedWithoutOrdersOrCountsElseShowsFiveRewards()
    {
        const string strRepeat = ms_strTuitu + "m_kRepeatBattle/m_btnRepeatBattle", strBox = "UI_MessageBox_Prefab(Clone)/m_Button";
        Arrange(5, 4, 3);
        lock (m_kCity.m_kServer.m_kLock)
        {
            m_kCity.State.m_kLevels.normalstars[1] = 5;
            m_kCity.m_kServer.Battles(m_kCity.State).m_nRepeatCount = 5;
        }
        OpenLevel();
        m_kCity.Click(ms_strTuitu + "m_kRepeatBattle/m_btnNormalBattle");
        Assert.True(Fight());
        Leave();
        lock (m_kCity.m_kServer.m_kLock)
        {
            m_kCity.State.m_kAssets.nMilitaryOrder = 4;
        }
        Game.Instance().GetNetMsgSender().Send(new CSCardDecompose(), ProtocolType.CS_CARD_DECOMPOSE);
        OpenLevel();
        Assert.True(m_kCity.Click(strRepeat));
        Assert.True(m_kCity.Until(() => m_kCity.Show().Contains(ConstString.MilitaryOrdersNotEnough), 5));
        m_kCity.Click(strBox);
        Arrange(5, 4, 3);
        Assert.True(m_kCity.Click(strRepeat));
        Assert.True(m_kCity.Until(() => m_kCity.Find(ms_strTuitu + "m_kRepeatResult/m_btnOK") != null, 40));
        Assert.Equal(5, m_kCity.Find(ms_strTuitu + "m_kRepeatResult/m_kGrid").transform.childCount);
        m_kCity.Click(ms_strTuitu + "m_kRepeatResult/m_btnOK");
        m_kCity.Click(ms_strTuitu + "m_kGrid/Level_1");
        Assert.True(m_kCity.Click(strRepeat));
        Assert.True(m_kCity.Until(() => m_kCity.Show().Contains(string.Format(ConstString.RepeatBattleCountNotEnough, 5)), 5));
        m_kCity.Click(strBox);
        lock (m_kCity.m_kServer.m_kLock)
        {
            Assert.Equal(0, m_kCity.m_kServer.Battles(m_kCity.State).m_nRepeatCount);
        }
        ClearScreens();
    }

    /// <summary>A troop moved on the formation screen to a cell further on and lower keeps that place: the battle starts it further forward and aside of the others.</summary>
    [Fact]
    public void ATroopMovedOnTheFormationStartsTheBattleAtItsPlace()
    {
        Arrange(5, 4, 3);
        OpenLevel();
        m_kCity.Click(ms_strTuitu + "m_kRepeatBattle/m_btnNormalBattle");
        Assert.True(m_kCity.Until(() => m_kCity.Find("UI_BUZHEN_Prefab(Clone)/m_kWarriorItem(Clone)") != null));
        m_kCity.Wait(0.2f);
        // The skill order panel opened and closed: its open button is back.
        const string strConfig = "UI_BUZHEN_Prefab(Clone)/m_kPanelConfig/";
        Assert.True(m_kCity.Click(strConfig + "m_kBtnOpenConfig"));
        Assert.True(m_kCity.Click(strConfig + "m_kBtnClose"));
        Assert.NotNull(m_kCity.Find(strConfig + "m_kBtnOpenConfig"));
        UIBuzhenWarriorItem w = m_kCity.Find("UI_BUZHEN_Prefab(Clone)").GetComponentsInChildren<UIBuzhenWarriorItem>().First(x => x.m_kName.text == "Diamond Lord");
        w.m_kDragBtnObj.SendMessage("OnClick");
        w.m_kDragBtnObj.transform.localPosition = w.m_kMatCell2UI.MultiplyPoint(new Vector3(9.5f, 5.5f, 0));
        m_kCity.Wait(0.2f);
        Assert.True(Fight());
        System.Collections.Generic.List<sanguoprotocol.WarriorDesc> kAttack = SYSBattleSystem.Instance().m_kBattleData.attack.warriors;
        sanguoprotocol.WarriorDesc d = kAttack.First(x => x.csvid == 5);
        Assert.All(kAttack, x => Assert.True(x.fStartPosX < 0));
        Assert.All(kAttack.Where(x => x != d), x => Assert.True(d.fStartPosX > x.fStartPosX && d.fStartPosY != x.fStartPosY));
        Leave();
    }

    /// <summary>In a battle: the drum beaten in the duel the module starts counts for red, and a warrior's skill asked with its button and the cast button is cast.</summary>
    [Fact]
    public void DuelDrumAndSkillButtonsReachTheBattleModule()
    {
        const string strUI = "UI_BATTLEFIELD_prefab(Clone)/";
        Arrange(3, 5, 4);
        OpenLevel();
        m_kCity.Click(ms_strTuitu + "m_kRepeatBattle/m_btnNormalBattle");
        m_kCity.Click("UI_BUZHEN_Prefab(Clone)/m_kFightBtn");
        m_kCity.Click("UI_BUZHEN_Prefab(Clone)/m_kFriendPanel/m_kBtnOK");
        Assert.True(m_kCity.Until(() => m_kCity.Click("UI_DANTIAO_Prefab(Clone)/m_kDrumBtn"), 60));
        m_kCity.Until(() => !m_kCity.Click("UI_DANTIAO_Prefab(Clone)/m_kDrumBtn"), 30);
        Assert.True(LogicDllInterface.GetDrumHits(0) > 0);
        Assert.True(m_kCity.Until(() =>
        {
            m_kCity.Click(strUI + "m_kWarriorsBtnRoot/m_kItem(Clone)");
            m_kCity.Click(strUI + "m_kSkillCastBtn");
            return LogicDllInterface.GetSkillCastCount(0) > 0;
        }, 60));
        Assert.True(m_kCity.Until(() => m_kCity.Find(ms_strResult + "m_kBtnOKWin") != null, 60));
        Leave();
    }

    /// <summary>With auto battle on (the formation's auto button shows its own "on"), the duel ends by itself before the drum's time runs out: the stronger side gets the ten hits.</summary>
    [Fact]
    public void UnderAutoBattleTheDuelEndsByItself()
    {
        const string strBuzhen = "UI_BUZHEN_Prefab(Clone)/", strDuel = "UI_DANTIAO_Prefab(Clone)";
        Arrange(3, 5, 4);
        OpenLevel();
        m_kCity.Click(ms_strTuitu + "m_kRepeatBattle/m_btnNormalBattle");
        Assert.True(m_kCity.Until(() => m_kCity.Find(strBuzhen + "m_kAutoBtn") != null, 5));
        try
        {
            Assert.True(m_kCity.Click(strBuzhen + "m_kAutoBtn"));
            Assert.NotNull(m_kCity.Find(strBuzhen + "m_kAutoBtn/m_kBg"));
            Assert.Null(m_kCity.Find(strBuzhen + "m_kSpeedBtn/m_kBg"));
            m_kCity.Click(strBuzhen + "m_kFightBtn");
            m_kCity.Click(strBuzhen + "m_kFriendPanel/m_kBtnOK");
            float fStart = 0f;
            Assert.True(m_kCity.Until(() => m_kCity.Find(strDuel) != null && (fStart = Time.time) > 0f, 60));
            Assert.True(m_kCity.Until(() => m_kCity.Find(strDuel) == null, 30));
            // Its drum opens after 5.7 s and closes 8 s later; the duel ended before that.
            Assert.True(Time.time - fStart < 8f);
            Assert.Equal(new[] { 0, 10 }, new[] { LogicDllInterface.GetDrumHits(0), LogicDllInterface.GetDrumHits(1) }.OrderBy(n => n));
            Assert.True(m_kCity.Until(() => m_kCity.Find(ms_strResult + "m_kBtnOKWin") != null, 60));
        }
        finally
        {
            PlayerData.Instance().UpdateBattleSetting(false, 0);
        }
        Leave();
    }

    [Fact]
    public void LostStoryBattleOpensTheDefeatGuideWhoseLinksLeadOn()
    {
        Arrange(1);
        SYSBuduiSystem.SaveAndSend_TroopsRoleChanged(0, ETroopRoles.TR_Chief, 0);
        OpenLevel();
        m_kCity.Click(ms_strTuitu + "m_kRepeatBattle/m_btnNormalBattle");
        Assert.True(Fight());
        Assert.False(SYSBattleSystem.Instance().m_bWin);
        Leave();
        Assert.True(m_kCity.Until(() => m_kCity.Click("UI_DEFEAT_GUIDE_Prefab(Clone)/m_kGrid/m_kItemSeed(Clone)/m_kBtn0"), 5));
        Assert.True(m_kCity.Until(() => UIManager.Instance().GetStackTopUIType() == FULLSCREENUI.UI_BUDUI, 5));
        ClearScreens();
    }

    /// <summary>The boss challenge, from the main screen's button that two cleared levels open, is a challenge battle (type 7); a won one moves the boss to its next level and uses a try.</summary>
    [Fact]
    public void WonBossChallengeAdvancesItsProgress()
    {
        ClearLevels(m_kCity, 2);
        Arrange(5, 4, 3);
        ClearScreens();
        int nIndex = SYSChallengeSystem.Instance().GetData().iLevelIndex, nCount = SYSChallengeSystem.Instance().GetChallengeCount();
        Assert.True(m_kCity.Until(() => m_kCity.Click("UI_MAIN_Prefab(Clone)/m_kBtnChallenge") && UIManager.Instance().IsUIOpen(FULLSCREENUI.UI_BOSS_CHALLENGE), 10));
        Assert.True(m_kCity.Until(() => m_kCity.Click("UI_BOSS_CHALLENGE_Prefab(Clone)/m_btnFight") && UIManager.Instance().IsUIOpen(FULLSCREENUI.UI_BUZHEN), 5));
        Assert.True(Fight());
        Assert.Equal((int)EBattleType.EBT_Challenge, SYSBattleSystem.Instance().GetBattleType());
        Assert.True(SYSBattleSystem.Instance().m_bWin);
        Leave();
        Assert.True(m_kCity.Until(() => SYSChallengeSystem.Instance().GetData().iLevelIndex == nIndex + 1, 5));
        Assert.Equal(nCount - 1, SYSChallengeSystem.Instance().GetChallengeCount());
    }

    /// <summary>
    /// The formation's Fight lists another player of the server with the card and skill he lends; picked, his card joins the battle on
    /// the neutral side, its head on the friend button, which casts its skill once.
    /// </summary>
    [Fact]
    public void AnotherPlayersSkillPickedOnTheFormationIsCastOnceInTheBattle()
    {
        const string strPanel = "UI_BUZHEN_Prefab(Clone)/m_kFriendPanel/", strFriend = "UI_BATTLEFIELD_prefab(Clone)/m_kSkillFriendCastBtn";
        using (PlayerProcess kLender = new PlayerProcess(m_kCity.m_kServer, strUser: "lender"))
        {
            Assert.True(kLender.CreateCharacter("Lender"));
            Assert.True(kLender.PickFirstCard("UI_MAIN_Prefab(Clone)/m_kBtnChat"));
            int nCard;
            lock (m_kCity.m_kServer.m_kLock)
            {
                PlayerState o = m_kCity.m_kServer.m_kPlayers.Values.First(x => x.m_strAccount == "lender");
                nCard = o.m_kCards.cards.First(c => c.guid == o.m_kTroops.troops[0].commandercardguid).cardID;
            }
            CSVCard.Item kCard = CSVCard.Instance().GetItem(nCard);
            Arrange(5, 4, 3);
            OpenLevel();
            m_kCity.Click(ms_strTuitu + "m_kRepeatBattle/m_btnNormalBattle");
            Assert.True(m_kCity.Until(() => m_kCity.Click("UI_BUZHEN_Prefab(Clone)/m_kFightBtn") && m_kCity.Find(strPanel) != null, 5));
            Transform kRow = null;
            Assert.True(m_kCity.Until(() => (kRow = m_kCity.Find(strPanel + "m_kGirdBase").GetComponentsInChildren<UILabel>().FirstOrDefault(l => l.name == "m_kLabPlayerName" && l.text == "Lender")?.transform.parent) != null));
            Assert.EndsWith(kCard.strName, kRow.Find("m_kLabCardName").GetComponent<UILabel>().text);
            Assert.Contains(SYSBattleSystem.Instance().GetCSVSkill(kCard.nNormalSkill).strName, kRow.Find("m_kLabSkillDes").GetComponent<UILabel>().text);
            m_kCity.Wait(0.2f);
            kRow.Find("m_kBtnChick").gameObject.SendMessage("OnClick");
            Assert.True(m_kCity.Click(strPanel + "m_kBtnOK"));

            Assert.True(m_kCity.Until(() => m_kCity.Find(strFriend + "/m_kFriendHead") != null && LogicDllInterface.GetCurResolvedRound() > 0, 30));
            Assert.Equal(new[] { nCard }, SYSBattleSystem.Instance().m_kBattleData.npc.warriors.Select(w => w.csvid));
            Assert.Equal(nCard, Singleton<SYSFriendSystem>.Instance().GettLastBattleFriendCardID());
            Assert.True(m_kCity.Click(strFriend));
            Assert.Null(m_kCity.Find(strFriend));
            Assert.True(m_kCity.Until(() => LogicDllInterface.GetSkillCastCount(2) == 1, 10));
            Assert.True(m_kCity.Until(() => m_kCity.Find(ms_strResult + "m_kBtnOKWin") != null, 60));
            Assert.Equal(1, LogicDllInterface.GetSkillCastCount(2));
            Leave();
        }
    }

    /// <summary>Each hit shows its damage number over the warrior's HP bar: a row of digit sprites cloned from the bar's number.</summary>
    [Fact]
    public void HitsShowTheirDamageNumbersOverTheHpBars()
    {
        Arrange(5, 4, 3);
        OpenLevel();
        m_kCity.Click(ms_strTuitu + "m_kRepeatBattle/m_btnNormalBattle");
        m_kCity.Click("UI_BUZHEN_Prefab(Clone)/m_kFightBtn");
        m_kCity.Click("UI_BUZHEN_Prefab(Clone)/m_kFriendPanel/m_kBtnOK");
        Assert.True(m_kCity.Until(() => Object.FindObjectsOfType<UIAtlasTypography>().Any(k => k.m_kSpriteList.Any(s => s.gameObject.activeSelf && s.spriteName?.StartsWith("Num") == true)), 60));
        Assert.Contains("/m_kLabelDmgNumParent(Clone)/m_kLabel/m_kSpriteList0", m_kCity.Show());
        Assert.True(m_kCity.Until(() => m_kCity.Find(ms_strResult + "m_kBtnOKWin") != null, 60));
        Leave();
    }

    /// <summary>The skill lesson stops the player's first battle: its first overlay picks a warrior, its second casts that warrior's skill and ends the lesson; the battle goes on.</summary>
    [Fact]
    public void TheSkillGuidePicksAWarriorThenCastsItsSkillAndTheBattleGoesOn()
    {
        const string strGuide = "UI_GuideSkill_Prefab(Clone)/";
        Arrange(5, 4, 3);
        lock (m_kCity.m_kServer.m_kLock)
        {
            m_kCity.State.m_kGuide.nGuideData &= ~(1L << (int)GUIDE_TYPE.GT_SKILL);
            m_kCity.m_kServer.SendTo(m_kCity.State, ProtocolType.SC_DATA_GUIDE, m_kCity.State.m_kGuide);
        }
        Assert.True(m_kCity.Until(() => !PlayerData.Instance().IsGuideFinish((int)GUIDE_TYPE.GT_SKILL)));
        int nCasts = 0;
        MessageHandler<int> kCast = n => nCasts++;
        MessageHelper.AddListener(MessageName.MN_RequestSkillCast, kCast);
        OpenLevel();
        m_kCity.Click(ms_strTuitu + "m_kRepeatBattle/m_btnNormalBattle");
        m_kCity.Click("UI_BUZHEN_Prefab(Clone)/m_kFightBtn");
        m_kCity.Click("UI_BUZHEN_Prefab(Clone)/m_kFriendPanel/m_kBtnOK");
        Assert.True(m_kCity.Until(() => m_kCity.Find(strGuide + "m_kGuideOne/m_kFirstBtn") != null, 60));
        Assert.Null(m_kCity.Find(strGuide + "m_kGuideTwo"));
        m_kCity.Wait(0.2f);
        Assert.True(m_kCity.Click(strGuide + "m_kGuideOne/m_kFirstBtn"));
        Assert.True(m_kCity.Click(strGuide + "m_kGuideTwo/m_kSecondBtn"));
        Assert.True(m_kCity.Until(() => m_kCity.Find(strGuide.TrimEnd('/')) == null));
        MessageHelper.RemoveListener(MessageName.MN_RequestSkillCast, kCast);
        Assert.Equal(1, nCasts);
        Assert.True(m_kCity.Until(() => m_kCity.Find(ms_strResult + "m_kBtnOKWin") != null, 60));
        lock (m_kCity.m_kServer.m_kLock)
        {
            Assert.NotEqual(0, m_kCity.State.m_kGuide.nGuideData & (1L << (int)GUIDE_TYPE.GT_SKILL));
        }
        Leave();
    }
}
