/*
 * Checks town and story flows on the shared City game, plus two flows that need a second client,
 * started with PlayerProcess against the same server. Helpers read labels, count the requests of
 * one protocol type the server received, close screens down to the main one, and tap the story
 * dialog until the task index reaches a step. Tests change server state under m_kServer.m_kLock,
 * then send or trigger a message and poll with Until, because the game reacts on later frames.
 */
using System.Collections.Generic;
using System.Linq;
using sanguoprotocol;
using UnityEngine;
using Xunit;

/// <summary>Town and story: the story's Go, NPCs and portals, adventures, the rating reward, Facebook invites.</summary>
[Collection("City")]
public class TownTests
{
    const string ms_strMain = "UI_MAIN_Prefab(Clone)/";
    readonly City m_kCity;

    public TownTests(City kCity)
    {
        m_kCity = kCity;
        kCity.Home();
    }

    static UIManager UI
    {
        get { return UIManager.Instance(); }
    }

    /// <summary>
    /// Read fresh on every poll, so Until conditions see the story step as the game updates it.
    /// </summary>
    static int Task
    {
        get { return Singleton<SYSTaskSystem>.Instance().GetCurrentTaskIndex(); }
    }

    string Label(string strPath)
    {
        GameObject kGo = m_kCity.Find(strPath);
        // Returns null when the object is absent; the adventure test filters these out.
        return kGo == null ? null : kGo.GetComponent<UILabel>().text;
    }

    int Sends(ProtocolType eType)
    {
        lock (m_kCity.m_kServer.m_kLock)
        {
            // m_kReceived holds the protocol numbers of incoming requests. Comparing the count
            // before and after an action shows whether the game sent one.
            return m_kCity.m_kServer.m_kReceived.Count(t => t == (int)eType);
        }
    }

    /// <summary>Closes what other tests left open, down to the city's main screen.</summary>
    void Home()
    {
        Assert.True(m_kCity.Until(() =>
        {
            // Closes the top screen on every poll, so stacked screens go one per try until none is
            // left and the main one is open.
            UI.CloseUI(UI.GetStackTopUIType());
            return UI.GetStackTopUIType() == FULLSCREENUI.No_UI && UI.IsUIOpen(FULLSCREENUI.UI_MAIN);
        }, 10));
    }

    /// <summary>Taps the story dialog on until the story reaches the step.</summary>
    void TalkUntil(int nTask)
    {
        Assert.True(m_kCity.Until(() =>
        {
            // The dialog may not be up on every try; the click result is ignored and only the task
            // index ends the wait.
            m_kCity.Click("UI_Dialog_Prefab(Clone)/m_kBackGround");
            return Task == nTask;
        }));
    }

    [Fact]
    public void GoWalksToTheStoryNpcWhoseTalkFinishesTheTaskAndTheLevelTaskLeadsToTheLevels()
    {
        lock (m_kCity.m_kServer.m_kLock)
        {
            // Resets the story to its start on the server, then clears the client's tasks and asks
            // for the task state, so the game ends at task 1.
            m_kCity.State.m_kTasks.finishedtaskid = 0;
        }
        Singleton<SYSTaskSystem>.Instance().Clear();
        Game.Instance().GetNetMsgSender().Send(new CSTaskFinished(), ProtocolType.CS_TASK_FINISHED);
        Assert.True(m_kCity.Until(() => Task == 1));
        Home();
        Assert.True(m_kCity.Click(ms_strMain + "m_kBtnTask"));
        Assert.True(m_kCity.Until(() => UI.IsUIOpen(FULLSCREENUI.UI_Dialog)));
        CSVNPC.Item kNpc = CSVNPC.Instance().GetItem(31);
        // The hero's move request must end within interaction range of NPC 31, which shows Go
        // walked to the story NPC.
        Assert.True(m_kCity.Until(() =>
        {
            CSMove kMove = m_kCity.m_kServer.Town(m_kCity.State).m_kMove;
            return kMove != null && CityHelper.GetHorizontalDistance(new Vector3(kMove.destposx, 0, kMove.destposz), new Vector3(kNpc.fX, 0, kNpc.fZ)) < CityHelper.m_fValidNpcInteractDistance;
        }, 5));
        // Talking through to task 3 must send exactly one task-finished request, and the server
        // must record task 2.
        int nSends = Sends(ProtocolType.CS_TASK_FINISHED);
        TalkUntil(3);
        Assert.Equal(nSends + 1, Sends(ProtocolType.CS_TASK_FINISHED));
        Assert.Equal(2, m_kCity.State.m_kTasks.finishedtaskid);
        Assert.False(UI.IsUIOpen(FULLSCREENUI.UI_Dialog));
        // With the talk done, the Go label leads to battle and its button opens the levels screen.
        Assert.StartsWith(ConstString.ToBattle, m_kCity.Find(ms_strMain + "m_kGoLabel").GetComponent<UILabel>().text);
        Assert.True(m_kCity.Click(ms_strMain + "m_kBtnTask"));
        Assert.True(m_kCity.Until(() => UI.IsUIOpen(FULLSCREENUI.UI_TUITU)));
        UI.CloseUI(FULLSCREENUI.UI_TUITU);
        TalkUntil(4);
        Assert.True(m_kCity.Until(() => m_kCity.State.m_kTasks.finishedtaskid == 3 && UI.IsUIOpen(FULLSCREENUI.UI_TUITU)));
        UI.CloseUI(FULLSCREENUI.UI_TUITU);
        // A checkpoint behind the story (a late reply) leaves it where it is.
        lock (m_kCity.m_kServer.m_kLock)
        {
            // Moves the server back to task 1 and asks again. The reply is behind the client's
            // step 4, which must stay.
            m_kCity.State.m_kTasks.finishedtaskid = 1;
        }
        nSends = Sends(ProtocolType.CS_TASK_FINISHED);
        Game.Instance().GetNetMsgSender().Send(new CSTaskFinished(), ProtocolType.CS_TASK_FINISHED);
        Assert.True(m_kCity.Until(() => Sends(ProtocolType.CS_TASK_FINISHED) > nSends));
        // The short wait after the request is received lets the reply be handled before the check.
        m_kCity.Wait(0.3f);
        Assert.Equal(4, Task);
    }

    /// <summary>
    /// A player back after a time away (the connection lost, then logged in again) sees the offline exploration of the time away
    /// (small under an hour, medium, big from 8 hours), played back message by message with its rewards, closed at its end.
    /// </summary>
    [Fact]
    public void AReturningPlayerSeesTheOfflineExplorationOfTheTimeAwayPlayedBackWithItsRewards()
    {
        Home();
        const string A = "UI_ADVENTURE_Prefab(Clone)/m_kRoot/";
        // Label paths for the message, the small and medium stage texts, the big text and the
        // reward text. They are read on every poll to record the sequence shown.
        string[] kLabels = { "m_kMsg/m_kMsgText", "m_kSmall/m_kStageText", "m_kMedium/m_kStageText", "m_kBig/m_kBottomText", "m_kReward/m_kRewardText" };
        GameServer.TownState k = m_kCity.m_kServer.Town(m_kCity.State);
        // Sizes 3, 2, 1 index the away times 600 s, 2 h and 9 h in the table below, and index 0 is
        // unused. The adventure's nSize must equal the index, so 3 gets the shortest time.
        for (int nSize = 3; nSize >= 1; nSize--)
        {
            // After the disconnect the test waits for m_nLeftAt to be set, then moves it back by
            // the chosen time to fake the time away.
            m_kCity.m_kServer.CloseSessions();
            Assert.True(m_kCity.Until(() => k.m_nLeftAt > 0));
            lock (m_kCity.m_kServer.m_kLock)
            {
                k.m_nLeftAt -= new[] { 0, 9 * 3600, 2 * 3600, 600 }[nSize];
            }
            Assert.True(m_kCity.Until(() => m_kCity.Find("UI_MessageBoxConfirm_Prefab(Clone)/m_confirmBtn") != null));
            // The box is confirmed until it is gone, after which the adventure screen must open.
            Assert.True(m_kCity.Until(() => !m_kCity.Click("UI_MessageBoxConfirm_Prefab(Clone)/m_confirmBtn")));
            Assert.True(m_kCity.Until(() => UI.IsUIOpen(FULLSCREENUI.UI_ADVENTURE)));
            List<string> kSeen = new List<string>();
            Assert.True(m_kCity.Until(() =>
            {
                // Records each non-empty text once, in the order it was first seen.
                kSeen.AddRange(kLabels.Select(l => Label(A + l)).Where(t => !string.IsNullOrEmpty(t) && !kSeen.Contains(t)));
                // Prefers the reward button, then the message button, then the stage buttons, and
                // falls back to the big screen's button. Each poll advances one step until the
                // screen closes.
                string strBtn = new[] { "m_kReward/m_kRewardBtn", "m_kMsg/m_kMsgBtn", "m_kSmall/m_kStageBtn", "m_kMedium/m_kStageBtn" }.FirstOrDefault(b => m_kCity.Find(A + b) != null);
                m_kCity.Click(A + (strBtn ?? "m_kBig/m_kBtn"));
                return !UI.IsUIOpen(FULLSCREENUI.UI_ADVENTURE);
            }, 10));
            // The first text seen is the title, which selects the adventure row.
            CSVAdventure.Item kAdv = CSVAdventure.Instance().m_kItems.Values.First(a => a.strTitle == kSeen[0]);
            Assert.Equal(nSize, kAdv.nSize);
            // An adventure of size n plays 4 - n messages: one for size 3, three for size 1. They
            // must appear once each, in order.
            string[] kMsgs = Enumerable.Range(1, 4 - kAdv.nSize).Select(i => SYSAdventureSystem.GetMsgText(kAdv.id, i)).ToArray();
            Assert.Equal(kMsgs, kSeen.Where(kMsgs.Contains));
            // Some line must name reward 1 or be the regret text, and the last text must be the
            // congratulations.
            Assert.Contains(kSeen, t => t.Contains(SYSAdventureSystem.GetRewardName(kAdv.id, 1)) || t == ConstString.Regret);
            Assert.Equal(ConstString.CongratulationsToGet, kSeen.Last());
        }
        Home();
    }

    /// <summary>
    /// The main screen shows the power of the first card (twice its force, intelligence and troops), which the server keeps as the highest;
    /// from 100 power its rating button shows, whose reward is claimed once through its game event.
    /// </summary>
    [Fact]
    public void TheFirstCardsPowerShowsAndItsRatingButtonsRewardIsClaimedOnce()
    {
        Home();
        CSVCard.Item kCard = CSVCard.Instance().GetItem(1);
        // Power is twice the sum of card 1's force, intelligence and troops. It is shown after the
        // capacity prefix and kept by the server in the reserved Zhanli slot.
        Assert.True(m_kCity.Until(() => Label(ms_strMain + "m_kZhanliLabel") == ConstString.FightingCapacity + 2 * (kCard.fForce + kCard.fIntelligence + kCard.fTroops)));
        Assert.Equal(2 * (kCard.fForce + kCard.fIntelligence + kCard.fTroops), m_kCity.m_kServer.Town(m_kCity.State).m_kReserved.Int32Data[(int)EReservedInt.EReservedInt_Zhanli]);
        const string E = "UI_Evaluate_Prefab(Clone)/";
        Assert.True(m_kCity.Click(ms_strMain + "m_kBtnEvaluate"));
        Assert.True(m_kCity.Until(() => UI.IsUIOpen(FULLSCREENUI.UI_Evaluate)));
        // The short wait lets the screen finish opening before its buttons are used.
        m_kCity.Wait(0.1f);
        int nMoney = m_kCity.State.m_kAssets.money, nGold = m_kCity.State.m_kAssets.nGoldCoin;
        Assert.True(m_kCity.Click(E + "m_kBtnOK"));
        // The first click turns the button into the take text; the second click claims the reward.
        Assert.Equal(ConstString.UI_Evaluate_Take, Label(E + "m_kBtnOK/m_kBtnLab"));
        Assert.True(m_kCity.Click(E + "m_kBtnOK"));
        // The claim is seen when reserved int 2 reads 10000. Money then rises by 50, gold by 1000,
        // and the button leaves the main screen.
        Assert.True(m_kCity.Until(() => PlayerData.Instance().GetReservedInt32Value(2) == 10000));
        Assert.Equal(nMoney + 50, SYSInfoSystem.Instance().GetMoney());
        Assert.Equal(nGold + 1000, m_kCity.State.m_kAssets.nGoldCoin);
        Assert.False(UI.IsUIOpen(FULLSCREENUI.UI_Evaluate) || SYSInfoSystem.Instance().IsShowEvaluteUI());
        Assert.True(m_kCity.Until(() => m_kCity.Find(ms_strMain + "m_kBtnEvaluate") == null));
    }

    [Fact]
    public void TappedNpcTalksWhenTheHeroReachesItAndATappedPortalLeadsToTheLevels()
    {
        Home();
        const string C = "UI_CONVERSATION_Prefab(Clone)";
        // Tapping the NPC walks the hero to it. The talk must open with the hero within
        // interaction distance, as checked below.
        Assert.True(m_kCity.Click("LVL_Jinzhou/zhangrang_prefab"));
        Assert.True(m_kCity.Until(() => m_kCity.Find(C) != null));
        Assert.Equal(CSVConversationLogic.Instance().GetItem(1).nContent, Label(C + "/m_kContent"));
        Assert.True(CityHelper.GetHorizontalDistance(m_kCity.Find("LVL_Jinzhou/Hero").transform.position, m_kCity.Find("LVL_Jinzhou/zhangrang_prefab").transform.position) < CityHelper.m_fValidNpcInteractDistance);
        Assert.True(m_kCity.Click(C));
        Assert.True(m_kCity.Until(() => m_kCity.Find(C) == null, 5));
        // The portal opens the levels screen, which is closed again so the town is left as it was.
        Assert.True(m_kCity.Click("LVL_Jinzhou/PortalFx"));
        Assert.True(m_kCity.Until(() => UI.IsUIOpen(FULLSCREENUI.UI_TUITU)));
        UI.CloseUI(FULLSCREENUI.UI_TUITU);
    }

    [Fact]
    public void FacebookShareGoesToTheSdkAndTheNewlyInvitedFriendsAreSent()
    {
        Home();
        const string F = "UI_USA_facebook_Prefab(Clone)/";
        Assert.True(m_kCity.Click(ms_strMain + "m_kBtnFacebook"));
        Assert.True(m_kCity.Until(() => UI.IsUIOpen(FULLSCREENUI.UI_USA_facebook)));
        m_kCity.Wait(0.1f);
        Assert.True(m_kCity.Click(F + "m_kPanelBase/m_kBtnTuiGuang"));
        Assert.True(m_kCity.Click(F + "m_kPanelTuiGuang/m_kBtnTuiGuangShare"));
        Assert.Contains("Calling Android method: FacebookShareLink", m_kCity.Output);
        Assert.True(m_kCity.Click(F + "m_kPanelBase/m_kBtnInvite"));
        // The invited friends are set through GAME_SDK_FRIENDS, with ids split by |. Both new ids
        // must reach the client and the server's m_kInvited.
        System.Environment.SetEnvironmentVariable("GAME_SDK_FRIENDS", "fb1|fb2");
        Assert.True(m_kCity.Click(F + "m_kPanelInvite/m_kBtnDoInvite"));
        Assert.True(m_kCity.Until(() => SYSInfoSystem.Instance().GetFacebookInviteInfo().m_strInviteId.Count == 2));
        Assert.Equal(new[] { "fb1", "fb2" }, m_kCity.m_kServer.Town(m_kCity.State).m_kInvited);
        int nSends = Sends(ProtocolType.CS_FACEBOOK_INVITED_IDS);
        // Inviting fb2 again, which was already sent, must send no new invited-ids request.
        System.Environment.SetEnvironmentVariable("GAME_SDK_FRIENDS", "fb2");
        Assert.True(m_kCity.Click(F + "m_kPanelInvite/m_kBtnDoInvite"));
        m_kCity.Wait(0.5f);
        Assert.Equal(nSends, Sends(ProtocolType.CS_FACEBOOK_INVITED_IDS));
        // Cleared so that later tests see no invited friends.
        System.Environment.SetEnvironmentVariable("GAME_SDK_FRIENDS", null);
        UI.CloseUI(FULLSCREENUI.UI_USA_facebook);
    }

    /// <summary>
    /// A new player's power passes its next CSVZhanliLevel tier (the troop lesson puts the best card of a five-card draw in the second
    /// troop): the notice of the tier's orders limit and the title's tier-up effect show.
    /// </summary>
    [Fact]
    public void ANewPowerTierShowsItsOrdersLimitAndTheTitlesEffect()
    {
        const string strGuide = "UI_GuideBudui_Prefab(Clone)/m_kGoList", strNext = "UI_FiveCards_Prefab(Clone)/m_kPanel/UI_LotteryCard_Prefab(Clone)/m_kSingleCardPanel/m_kBtnPanelGeneral";
        // A second client process under its own user, so the power tier starts from a new
        // character. It is disposed at the end of the using block.
        using (PlayerProcess kGame = new PlayerProcess(m_kCity.m_kServer, strUser: "tier"))
        {
            Assert.True(kGame.CreateCharacter("Tier"));
            Assert.True(kGame.PickFirstCard(strGuide + "0"));
            Assert.True(kGame.DrawFiveCards());
            // The five cards shown one after another, then back to the main screen, where the troop lesson waits.
            for (int i = 0; i < 20 && kGame.WaitFor(strNext, "show", 3); i++)
            {
                // Gives each card time to show before clicking on. At most 20 clicks, stopping
                // once the next button no longer shows within the limit of 3.
                System.Threading.Thread.Sleep(1500);
                kGame.Type("click " + strNext);
            }
            // Clicks the card shop's return button until the main screen's lottery button shows.
            Assert.True(kGame.ClickUntil("UI_CARD_SHOP_Prefab(Clone)/m_kAnchor/UI_Title_Prefab(Clone)/m_kRetBtnR", ms_strMain + "m_kBtnLottery"));
            for (int i = 0; i < 3; i++)
            {
                // Walks the troop lesson's steps 0 to 2, retrying each click until the next step
                // shows; step 3 is typed once below because nothing follows it.
                Assert.True(kGame.ClickUntil(strGuide + i, strGuide + (i + 1)));
            }
            kGame.Type("click " + strGuide + "3");
            // The notice must quote the order limit of power tier 2, which is the next tier for a
            // new player.
            string strLimit = string.Format(ConstString.UI_Junlin_Limit, CSVZhanliLevel.Instance().GetItem(2).nOrderLimit);
            Assert.True(kGame.WaitFor("UI_REWARD_MSG_Prefab(Clone)/m_kLabContent \"" + strLimit + "\"", "show", 20));
            // The title's level-up effect object must appear in the process's output lines.
            Assert.Contains(kGame.Lines, l => l.EndsWith("UI_Title_Prefab(Clone)/m_kFXLevelUP"));
        }
    }

    /// <summary>A second player logging in comes into town as a remote player, named over its head and set on one of the map's walking points; it goes when that player quits.</summary>
    [Fact]
    public void ASecondPlayerInTownWalksAsARemotePlayerAndLeavesWhenItLogsOut()
    {
        const string strWalker = "LVL_Jinzhou/RemotePlayers/Walker";
        // Remote players are looked for in the Jinzhou town, so that scene is loaded if another
        // test left a different one.
        if (EngineHost.SceneName != "LVL_Jinzhou")
        {
            Game.Instance().LoadScene(ELevel.LVL_Jinzhou, false, false, 0);
        }
        using (PlayerProcess kOther = new PlayerProcess(m_kCity.m_kServer, strUser: "walker"))
        {
            Assert.True(kOther.CreateCharacter("Walker"));
            // Allows up to 60 for the other client's login and for the remote player's name label
            // to appear.
            Assert.True(m_kCity.Until(() => m_kCity.Show().Contains("/m_kLabName \"Walker\""), 60));
            Vector3 kPos = m_kCity.Find(strWalker).transform.position;
            // The remote player's position must equal one of the move positions listed for this
            // map.
            Assert.Contains(CSVMovePosition.Instance().m_kItems.Values, i => i.iMapID == (int)ELevel.LVL_Jinzhou && i.fX == kPos.x && i.fZ == kPos.z);
        }
        // Once the using block has ended the other process, the remote player must be removed and
        // its name gone from the display.
        Assert.True(m_kCity.Until(() => m_kCity.Find(strWalker) == null, 20));
        Assert.DoesNotContain("\"Walker\"", m_kCity.Show());
    }
}
