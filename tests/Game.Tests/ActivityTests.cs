/*
 * Drives the activity screens of a running client against its server and checks what they show and
 * pay out. The City fixture is shared through the "City" collection, and each test starts from the
 * home screen because the constructor calls Home. Open, Select, Join and Close work by clicking
 * named paths in the UI tree. Money and Count read the server's player state under the server's
 * lock. The assertions compare that server state, the client's own systems and the text that Show
 * prints. Output is measured from its length before an action, so only messages logged after that
 * point are searched.
 */
using System;
using System.Linq;
using sanguoprotocol;
using UnityEngine;
using Xunit;

/// <summary>The activities: the list, joins and claims.</summary>
[Collection("City")]
public class ActivityTests
{
    const string ms_strBase = "UI_ACTIVITY_BASE_Prefab(Clone)/";
    readonly City m_kCity;

    public ActivityTests(City kCity)
    {
        m_kCity = kCity;
        kCity.Home();
    }

    /// <summary>Opens the activity screen from the main screen; the activities it lists.</summary>
    UIActivityBaseItem[] Open()
    {
        // Each poll first looks for the panel and, while it is missing, clicks the main screen's
        // activity button. The "&& false" keeps a successful click from ending the wait, so the
        // loop only ends once the panel is found or the limit of 10 runs out.
        Assert.True(m_kCity.Until(() => m_kCity.Find(ms_strBase + "m_kPanelMain") != null || (m_kCity.Click("UI_MAIN_Prefab(Clone)/m_kActivityBtn") && false), 10));
        // Gives the grid a moment to fill after the panel appears, before its items are read.
        m_kCity.Wait(0.5f);
        return m_kCity.Find(ms_strBase + "m_kGrid").GetComponentsInChildren<UIActivityBaseItem>();
    }

    void Close()
    {
        Assert.True(m_kCity.Click(ms_strBase + "m_kPanelMain/UI_Title_Prefab(Clone)/m_kRetBtnR"));
    }

    /// <summary>Selects a listed activity: a click on its entry, the n-th of the list's same-named rows, by the path `show` prints.</summary>
    void Select(int nID)
    {
        // This index is zero-based and follows the grid's order, not the order of the IDs.
        int n = Array.FindIndex(Open(), k => k.m_iActivityID == nID);
        // The first row takes the bare path and later rows take "#" plus their one-based position,
        // so an activity at index 2 is clicked at "m_kItemSeed(Clone)#3". An ID that is not listed
        // gives -1, which also takes the bare path.
        Assert.True(m_kCity.Click(ms_strBase + "m_kGrid/m_kItemSeed(Clone)" + (n > 0 ? "#" + (n + 1) : "") + "/m_kBtnSelect"));
    }

    /// <summary>Selects a listed activity and presses its join button.</summary>
    void Join(int nID)
    {
        Select(nID);
        Assert.True(m_kCity.Click(ms_strBase + "m_kBtnJoin"));
    }

    int Money()
    {
        // Takes the server's lock so the read does not interleave with the server changing the
        // same player state.
        lock (m_kCity.m_kServer.m_kLock)
        {
            return m_kCity.State.m_kAssets.money;
        }
    }

    AccumulationActivityPlayerData Count(int nID)
    {
        // First throws when the server holds no accumulation record for the ID, which fails the
        // test at that point.
        return m_kCity.m_kServer.Activities(m_kCity.State).m_kCounts.kAccumulationActivityAsset.First(a => a.iActivityId == nID);
    }

    [Fact]
    public void TheScreensListTheServersOpenActivitiesWithTheirTimeLeft()
    {
        // The IDs are sorted before comparing, so only the set of listed activities is checked,
        // not their order on screen.
        Assert.Equal(new[] { 101, 102, 103, 104, 106 }, Open().Select(k => k.m_iActivityID).OrderBy(n => n));
        Assert.True(m_kCity.Until(() => m_kCity.Show().Contains("m_kLabelRightTime \"" + ConstString.UI_Activity_TimeLeftClose)));
        Close();
        // The second activity screen is reached through a separate main-screen button, with the
        // same click-until-found loop as Open.
        Assert.True(m_kCity.Until(() => m_kCity.Find("UI_ACTIVITY_GAME_Prefab(Clone)") != null || (m_kCity.Click("UI_MAIN_Prefab(Clone)/m_kActivityBtn2") && false), 10));
        Assert.Contains("m_kItemSeed(Clone)/m_kLabActivity \"Gold card chase\"", m_kCity.Show());
        Assert.True(m_kCity.Click("UI_ACTIVITY_GAME_Prefab(Clone)/m_kBtnClose"));
    }

    /// <summary>The claim's activity event is handled with no error (it once reached the payment statistics, which threw).</summary>
    [Fact]
    public void TheLoginRewardIsClaimedOnceADay()
    {
        int nMoney = Money();
        // Marks where the output stood before the claim, so the check below sees only messages
        // logged during it.
        int nFrom = m_kCity.Output.Length;
        Join(101);
        // The server's money is checked first, then the client's copy, so both sides must show the
        // 50 added.
        Assert.True(m_kCity.Until(() => Money() == nMoney + 50));
        Assert.True(m_kCity.Until(() => SYSInfoSystem.Instance().GetMoney() == nMoney + 50));
        Assert.DoesNotContain("Msgtype:", m_kCity.Output.Substring(nFrom));
        // A second join on the same day must pay nothing, so after a short wait the money is still
        // 50 above the start.
        Join(101);
        m_kCity.Wait(1);
        Assert.Equal(nMoney + 50, Money());
        Close();
    }

    [Fact]
    public void ANewActivitysPromptShowsAndClosesWithItsFinishMessage()
    {
        const string strPrompt = "UI_ACTIVITY_PROMPT_Prefab(Clone)/";
        bool bFinished = false;
        MessageHandler kFinish = () => bFinished = true;
        // The listener is added before anything can open the prompt, so its finish message cannot
        // be missed.
        MessageHelper.AddListener(MessageName.MN_ActivityPromptFinish, kFinish);
        // Activity 107 opens at 2000 power: troops led by a Diamond Lord and a Gold General (1300 + 1040) reach it.
        int[] kGuids;
        lock (m_kCity.m_kServer.m_kLock)
        {
            // Two cards are added directly to the server's player state, which is why the server
            // lock is held.
            kGuids = new[] { 5, 4 }.Select(n => m_kCity.State.AddCard(n).guid).ToArray();
        }
        // An empty decompose request goes out, and the test then waits until the client's card
        // system knows the second new card. Only then are the guids used as troop chiefs.
        Game.Instance().GetNetMsgSender().Send(new CSCardDecompose(), ProtocolType.CS_CARD_DECOMPOSE);
        Assert.True(m_kCity.Until(() => Singleton<SYSCardSystem>.Instance().FindOneCard(kGuids[1]) != null));
        SYSBuduiSystem.SaveAndSend_TroopsRoleChanged(0, ETroopRoles.TR_Chief, kGuids[0]);
        SYSBuduiSystem.SaveAndSend_TroopsRoleChanged(1, ETroopRoles.TR_Chief, kGuids[1]);
        Assert.True(m_kCity.Until(() => m_kCity.Show().Contains(strPrompt + "m_kPanelMsgBox/m_kMsgBoxText \"The veterans' news is open.\"")));
        // Only the message shows: the activities' panels (their titles and texts) stay hidden.
        Assert.Equal(new[] { "m_kBtnBG", "m_kPanelMsgBox", "m_kPanelMsgBox/m_kMsgBoxText", "m_kPanelMsgBox/m_kMsgBoxTitle" },
            m_kCity.Show().Split('\n').Where(l => l.StartsWith(strPrompt)).Select(l => l.Substring(strPrompt.Length).Split(' ')[0]).OrderBy(l => l, StringComparer.Ordinal));
        Assert.True(m_kCity.Click(strPrompt + "m_kBtnBG"));
        // The first click may not close the prompt, so the loop keeps clicking its background
        // until that button is gone.
        Assert.True(m_kCity.Until(() => m_kCity.Click(strPrompt + "m_kBtnBG") && m_kCity.Find(strPrompt + "m_kBtnBG") == null));
        // The listener is removed before the assertion, so a failed check does not leave it
        // registered for later tests.
        MessageHelper.RemoveListener(MessageName.MN_ActivityPromptFinish, kFinish);
        Assert.True(bFinished);
    }

    [Fact]
    public void TheGoldCardActivityOpensWithItsCardsAndTitleWhoseBackButtonClosesIt()
    {
        const string strGold = "UI_ACTIVITY_GOLD_CARD_Prefab(Clone)/";
        int nFrom = m_kCity.Output.Length;
        Assert.True(m_kCity.Until(() => m_kCity.Find("UI_ACTIVITY_GAME_Prefab(Clone)") != null || (m_kCity.Click("UI_MAIN_Prefab(Clone)/m_kActivityBtn2") && false), 10));
        Assert.True(m_kCity.Until(() => m_kCity.Click("UI_ACTIVITY_GAME_Prefab(Clone)/m_kDragPanl/m_kGrid/m_kItemSeed(Clone)/m_kBtnJoin") && m_kCity.Find(strGold + "m_kAnchor") != null, 5));
        // A fresh chase shows a gathered percent of 0 for the selected card.
        Assert.True(m_kCity.Until(() => m_kCity.Show().Contains(strGold + "m_kPanelSelectCard/m_kGotPercentLbl3 \"" + UTF8String.ActivityGoldCardPercentDesc(0) + "\"")));
        Assert.Equal(4, m_kCity.Find(strGold + "m_kPanelSelectCard").GetComponentsInChildren<UICard>().Length);
        // The difficulty panel is absent until a card is picked.
        Assert.Null(m_kCity.Find(strGold + "m_kPanelSelectMode"));
        Assert.True(m_kCity.Click(strGold + "m_kAnchor/UI_Title_Prefab(Clone)/m_kRetBtnR"));
        Assert.True(m_kCity.Until(() => m_kCity.Find(strGold.TrimEnd('/')) == null && m_kCity.Find("UI_ACTIVITY_GAME_Prefab(Clone)") != null));
        Assert.DoesNotContain("Exception", m_kCity.Output.Substring(nFrom));
        // The back button only returns to the activity game screen, so that screen is closed here
        // to leave the home screen for the next test.
        UIManager.Instance().CloseUI(FULLSCREENUI.UI_ACTIVITY_GAME);
    }

    /// <summary>A card and a difficulty open the formation of that level; its Fight plays the battle, and the won battle's result adds the difficulty's percent to the card.</summary>
    [Fact]
    public void TheGoldCardChasesFightPlaysTheDifficultysLevelAndItsWinShowsTheCardsNewPercent()
    {
        const string strGold = "UI_ACTIVITY_GOLD_CARD_Prefab(Clone)/";
        new BattleTests(m_kCity).Arrange(5, 5, 5, 4, 4);
        m_kCity.FinishGuide(GUIDE_TYPE.GT_BUZHEN);
        // Reads the activity's stored percent before the battle, so the result can be checked as
        // an increase on it.
        int nBefore = SYSActivitySystem.Instance().GetPlayerDataById(105).iParam[0];
        Assert.True(m_kCity.Until(() => m_kCity.Find("UI_ACTIVITY_GAME_Prefab(Clone)") != null || (m_kCity.Click("UI_MAIN_Prefab(Clone)/m_kActivityBtn2") && false), 10));
        Assert.True(m_kCity.Until(() => m_kCity.Click("UI_ACTIVITY_GAME_Prefab(Clone)/m_kDragPanl/m_kGrid/m_kItemSeed(Clone)/m_kBtnJoin") && m_kCity.Find(strGold + "m_kAnchor") != null, 5));
        Assert.True(m_kCity.Click(strGold + "m_kPanelSelectCard/UIBigCard_Prefab(Clone)"));
        Assert.True(m_kCity.Click(strGold + "m_kPanelSelectMode/m_arrModeBtn1"));
        Assert.True(m_kCity.Until(() => m_kCity.Find("UI_BUZHEN_Prefab(Clone)") != null));
        UIBuzhenMain kBuzhen = m_kCity.Find("UI_BUZHEN_Prefab(Clone)").GetComponent<UIBuzhenMain>();
        Assert.Equal(EBattleType.EBT_Activity, kBuzhen.m_eBattleType);
        // Mode button 1 is the medium difficulty, and the level number is that mode's value plus
        // 1.
        Assert.Equal(1 + (int)EActivityGoldCardBattleMode.BM_Medium, kBuzhen.m_nLevel);
        // Clicks Fight and then the friend dialog's OK on each poll, until both clicks land in the
        // same pass.
        Assert.True(m_kCity.Until(() => m_kCity.Click("UI_BUZHEN_Prefab(Clone)/m_kFightBtn") && m_kCity.Click("UI_BUZHEN_Prefab(Clone)/m_kFriendPanel/m_kBtnOK")));
        Assert.True(m_kCity.Until(() => m_kCity.Find("UI_BATTLE_RESULT_Prefab(Clone)/m_kBtnOKWin") != null, 60));
        Assert.True(SYSBattleSystem.Instance().m_bWin);
        // Keeps clicking the win button until it can no longer be clicked, which means the result
        // screen has closed.
        Assert.True(m_kCity.Until(() => !m_kCity.Click("UI_BATTLE_RESULT_Prefab(Clone)/m_kBtnOKWin"), 10));
        Assert.True(m_kCity.Until(() => m_kCity.Find(strGold + "m_kPanelResult/m_kChangeBtn") != null, 60));
        // The medium win adds 35, so a card at 20 before the battle must now show 55.
        Assert.Contains(strGold + "m_kPanelResult/m_lblGotPercent \"" + UTF8String.ActivityGoldCardPercentDesc(nBefore + 35) + "\"", m_kCity.Show());
        Assert.True(m_kCity.Click(strGold + "m_kPanelResult/m_kChangeBtn"));
        Assert.True(m_kCity.Click(strGold + "m_kAnchor/UI_Title_Prefab(Clone)/m_kRetBtnR"));
        // Leaving the chase must bring the game back to the city scene with the main screen open.
        Assert.True(m_kCity.Until(() => EngineHost.SceneName == "LVL_Jinzhou" && UIManager.Instance().IsUIOpen(FULLSCREENUI.UI_MAIN), 20));
    }

    [Fact]
    public void TheMonthlyCardIsBoughtThroughTheSdkAndItsRewardClaimedOnceADay()
    {
        int nMoney = Money();
        Join(102);
        m_kCity.Wait(1);
        // Without a payment, joining the monthly card does not pay out.
        Assert.Equal(nMoney, Money());
        try
        {
            // The paid flag is reset in finally, so a failing assertion cannot leave the next
            // tests with purchases that succeed.
            PlatformSdk.ms_bPaid = true;
            Join(102);
            // The purchase counts once the client's monthly card data holds a paid entry for
            // activity 102.
            Assert.True(m_kCity.Until(() => PlayerData.Instance().GetDataObject<SCLunaCardAsset>(DataTypeIndex.DTI_LunaCardAsset).kLunaCardDatas.Exists(c => c.iActivityID == 102 && c.bPaid)));
        }
        finally
        {
            PlatformSdk.ms_bPaid = false;
        }
        // After the purchase, the first join pays 100 and a second join the same day pays nothing
        // more.
        Join(102);
        Assert.True(m_kCity.Until(() => Money() == nMoney + 100));
        Join(102);
        m_kCity.Wait(1);
        Assert.Equal(nMoney + 100, Money());
        Close();
    }

    /// <summary>The accumulation reward at its count; a new player who enters the player's invite code at character creation counts for the player, whose first invite step pays its reward.</summary>
    [Fact]
    public void TheAccumulationRewardIsClaimedAtItsCountAndANewPlayersInviteCodeCountsForTheInvitersReward()
    {
        const string strInvite = ms_strBase + "m_kPageInvite/";
        int nMoney = Money();
        lock (m_kCity.m_kServer.m_kLock)
        {
            // Sets the counter straight to 100 on the server, so the reward for that count can be
            // claimed at once.
            Count(103).iCount = 100;
        }
        Join(103);
        Assert.True(m_kCity.Until(() => Money() == nMoney + 200));
        // The claim opens the UI_Rebate screen, which is closed before the invite activity is
        // selected.
        UIManager.Instance().CloseUI(FULLSCREENUI.UI_Rebate);
        Select(106);
        // Before any invite, the first step's state reads 0 against a goal of 1, and its reward
        // button is absent.
        Assert.True(m_kCity.Until(() => m_kCity.Show().Contains(strInvite + "m_kLabState0 \"" + string.Format(ConstString.UI_INVITE_STETE, 0, 1))));
        Assert.Null(m_kCity.Find(strInvite + "m_kOBJGetReward0"));
        using (PlayerProcess o = new PlayerProcess(m_kCity.m_kServer, strUser: "invitee"))
        {
            // The invite code is taken as the last word of the label showing the player's own ID.
            Assert.True(o.CreateCharacter("Invitee", m_kCity.Find(strInvite + "m_kLabMyID").GetComponent<UILabel>().text.Split(' ').Last()));
            // The invite is counted once the first step's reward button appears, with a limit of
            // 60.
            Assert.True(m_kCity.Until(() => m_kCity.Find(strInvite + "m_kOBJGetReward0") != null, 60));
        }
        // One invite also moves the next step to 1 of 5, but that step's reward stays locked.
        Assert.Contains(strInvite + "m_kLabState2 \"" + string.Format(ConstString.UI_INVITE_STETE, 1, 5), m_kCity.Show());
        Assert.Null(m_kCity.Find(strInvite + "m_kOBJGetReward1"));
        Assert.True(m_kCity.Until(() => !m_kCity.Click(strInvite + "m_kOBJGetReward0") && m_kCity.Find(strInvite + "m_kTexSuccess0") != null, 10));
        // The invite's first step adds 20 to the 200 already claimed, giving 220 above the start.
        Assert.True(m_kCity.Until(() => Money() == nMoney + 220));
        Close();
    }
}
