/*
 * Checks friends, chat, player details, rankings and troop settings between the city's player and
 * other players on the test server. Server-side players are made or changed directly in the
 * server's state under its lock. The client is then driven through its screens, and results are
 * checked both in UI rows and back in the server's state. Some tests run a second game process as
 * the other player, so a message must travel between two clients through the server. Rows finds
 * list entries by their label text; Press and Notice work buttons and message boxes.
 */
using System.Collections.Generic;
using System.Linq;
using sanguoprotocol;
using UnityEngine;
using Xunit;

/// <summary>Friends, chat and character info, between the city's player and other players of the stand-in.</summary>
[Collection("City")]
public class SocialTests
{
    const string ms_strFriend = "UI_FRIEND_Prefab(Clone)/";
    const string ms_strInfo = "UI_CHAR_INFO_Prefab(Clone)/";
    /// <summary>
    /// Static, so uids keep rising across tests, each of which gets a fresh instance; players made
    /// by Other never share a uid.
    /// </summary>
    static int ms_nNextUid = 90001;
    readonly City m_kCity;

    public SocialTests(City kCity)
    {
        m_kCity = kCity;
        kCity.Home();
    }

    /// <summary>Another named player with a lead card, known to the stand-in only (call under the server's lock).</summary>
    PlayerState Other(string strName)
    {
        // Example: a first call Other("Bee") makes uid 90001 with account bee, mac90001 and player
        // name Bee90001.
        PlayerState o = new PlayerState(ms_nNextUid, strName.ToLowerInvariant(), "mac" + ms_nNextUid);
        o.m_kUser.playername = strName + ms_nNextUid;
        // Card 1 becomes troop 0's lead card, which the friend and detail screens then show.
        o.m_kTroops.troops[0].commandercardguid = o.AddCard(1).guid;
        // Registering under the uid and then advancing it keeps the next call from reusing it. The
        // server reads this dictionary from its own thread, hence the lock.
        m_kCity.m_kServer.m_kPlayers[ms_nNextUid++] = o;
        return o;
    }

    GameServer.SocialState Social(PlayerState p)
    {
        return m_kCity.m_kServer.Social(p);
    }

    void Open(string strButton, FULLSCREENUI eUI)
    {
        // Returns to the city first, then retries the click until it lands and the screen is open,
        // for up to 5 seconds.
        m_kCity.Home();
        Assert.True(m_kCity.Until(() => m_kCity.Click("UI_MAIN_Prefab(Clone)/" + strButton) && UIManager.Instance().IsUIOpen(eUI), 5));
    }

    /// <summary>The active rows under the grid, by the text of their label.</summary>
    Dictionary<string, GameObject> Rows(string strGrid, string strLabel)
    {
        Transform t = m_kCity.Find(strGrid).transform;
        // Inactive children are skipped. ToDictionary throws if two active rows show the same
        // text, and a row without the label throws on the lookup.
        return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).gameObject).Where(g => g.activeInHierarchy)
            .ToDictionary(g => g.transform.Find(strLabel).GetComponent<UILabel>().text);
    }

    static void Press(GameObject kRow, string strButton)
    {
        // SendMessage calls OnClick on the button object's components directly, as a press would.
        kRow.transform.Find(strButton).gameObject.SendMessage("OnClick");
    }

    /// <summary>True once a message box shows the text (the boxes shown before it are closed).</summary>
    bool Notice(string strText)
    {
        // The matching box is pressed closed as well. The result is false if no box with the text
        // shows within 10 seconds.
        return m_kCity.Until(() =>
        {
            GameObject go = m_kCity.Find("UI_MessageBox_Prefab(Clone)");
            bool b = go != null && go.GetComponent<UIMessageBox>().m_mainMessage.text == strText;
            m_kCity.Click("UI_MessageBox_Prefab(Clone)/m_Button");
            return b;
        }, 10);
    }

    [Fact]
    public void AFriendRequestIsAcceptedAnotherRefusedAndTheFriendGivenAGiftAndDeleted()
    {
        // Bee and Cat both ask to be friends, with no friends yet and a friend value of 300.
        PlayerState kBee, kCat, p = m_kCity.State;
        lock (m_kCity.m_kServer.m_kLock)
        {
            kBee = Other("Bee");
            kCat = Other("Cat");
            Social(p).m_kFriends.Clear();
            Social(p).m_nFriendValue = 300;
            Social(p).m_kRequests.AddRange(new[] { kBee.m_nUid, kCat.m_nUid });
        }
        Open("m_kBtnFriend", FULLSCREENUI.UI_FRIEND);
        string strReqs = ms_strFriend + "m_kPanelReqFriend/m_kSelectPanel/m_kGirdBase";
        Assert.True(m_kCity.Until(() => Rows(strReqs, "m_kLabPlayerName").Count == 2));
        m_kCity.Wait(0.2f);
        Press(Rows(strReqs, "m_kLabPlayerName")[kBee.m_kUser.playername], "m_kBtnAdd");
        Press(Rows(strReqs, "m_kLabPlayerName")[kCat.m_kUser.playername], "m_kBtnRefuse");

        Assert.True(m_kCity.Until(() => Rows(strReqs, "m_kLabPlayerName").Count == 0));
        Assert.True(m_kCity.Until(() => Rows(ms_strFriend + "m_kGirdBase", "m_kLabPlayerName").Keys.SequenceEqual(new[] { kBee.m_kUser.playername })));
        // Bee's row must name the normal skill of card 1, the lead card Other gave him.
        Assert.Contains(SYSBattleSystem.Instance().GetCSVSkill(CSVCard.Instance().GetItem(1).nNormalSkill).strName,
            Rows(ms_strFriend + "m_kGirdBase", "m_kLabPlayerName")[kBee.m_kUser.playername].transform.Find("m_kLabSkillDes").GetComponent<UILabel>().text);
        lock (m_kCity.m_kServer.m_kLock)
        {
            // The friendship is recorded on both sides, Cat gets nothing, and no request is left.
            Assert.Equal(new[] { kBee.m_nUid }, Social(p).m_kFriends);
            Assert.Equal(new[] { p.m_nUid }, Social(kBee).m_kFriends);
            Assert.Empty(Social(kCat).m_kFriends);
            Assert.Empty(Social(p).m_kRequests);
        }

        Rows(ms_strFriend + "m_kGirdBase", "m_kLabPlayerName")[kBee.m_kUser.playername].SendMessage("OnClick");
        Assert.True(m_kCity.Click(ms_strFriend + "m_kBtnGift"));
        // The gift lowers the friend value from 300 to 150 in this run.
        Assert.True(m_kCity.Until(() => m_kCity.Find(ms_strFriend + "m_kLabFriendValueText").GetComponent<UILabel>().text == "150"));
        Assert.True(m_kCity.Click(ms_strFriend + "m_kBtnDeleteFriend"));
        // The confirm box appears later, so the click is retried until it lands.
        Assert.True(m_kCity.Until(() => m_kCity.Click("UI_MessageBoxConfirm_Prefab(Clone)/m_confirmBtn"), 5));
        Assert.True(m_kCity.Until(() => Rows(ms_strFriend + "m_kGirdBase", "m_kLabPlayerName").Count == 0));
        lock (m_kCity.m_kServer.m_kLock)
        {
            Assert.Equal(1, Social(kBee).m_nGifts);
            // Deleting removes the friendship from Bee's side too, and his gift count shows the
            // one gift.
            Assert.Empty(Social(kBee).m_kFriends);
        }
    }

    [Fact]
    public void AddingByIdAsksThatPlayerAndAnUnknownIdIsRefusedWithTheGamesMessage()
    {
        PlayerState kDee;
        lock (m_kCity.m_kServer.m_kLock)
        {
            kDee = Other("Dee");
        }
        Open("m_kBtnFriend", FULLSCREENUI.UI_FRIEND);
        m_kCity.Type(ms_strFriend + "m_kPanelAddFriend/m_kBtnAddFriendInput", kDee.m_nUid.ToString());
        Assert.True(m_kCity.Click(ms_strFriend + "m_kPanelAddFriend/m_kBtnAddFriendConfirm"));
        // Dee must hold exactly one request, from the uid of the player the predicate is given.
        Assert.True(m_kCity.UntilServer(p => Social(kDee).m_kRequests.SequenceEqual(new[] { p.m_nUid })));

        Assert.True(m_kCity.Click(ms_strFriend + "m_kBtnAddFriend"));
        // 89999 is below the uids Other hands out, so no player made here has it.
        m_kCity.Type(ms_strFriend + "m_kPanelAddFriend/m_kBtnAddFriendInput", "89999");
        Assert.True(m_kCity.Click(ms_strFriend + "m_kPanelAddFriend/m_kBtnAddFriendConfirm"));
        Assert.True(Notice(ConstString.UI_Add_Detail_NotSelected));
    }

    [Fact]
    public void RenamingCostsMoneyAndAnEmptyOrSensitiveNameOrAShortPurseIsRefused()
    {
        Money(40);
        Open("m_kBtnHead", FULLSCREENUI.UI_CHAR_INFO);
        Assert.True(m_kCity.Click(ms_strInfo + "m_kBtnChangeName"));
        string[] kErrors = UTF8String.m_kCharacterNameError;
        // The empty name must bring the first error text and a name containing Admin the third.
        foreach (var k in new[] { new { Name = "", Error = kErrors[0] }, new { Name = "xAdmin", Error = kErrors[2] } })
        {
            m_kCity.Type(ms_strInfo + "m_kChangeNewName/m_kCharName", k.Name);
            Assert.True(m_kCity.Click(ms_strInfo + "m_kChangeNewName/m_kConfirm"));
            Assert.True(Notice(k.Error));
            // No confirm box follows a refused name, so the cost question never comes up.
            Assert.Null(m_kCity.Find("UI_MessageBoxConfirm_Prefab(Clone)"));
        }

        // With 40 the rename is asked and then refused for money. With 500 it goes through and
        // leaves 450, so it costs 50 and 40 is short.
        foreach (int nMoney in new[] { 40, 500 })
        {
            Money(nMoney);
            m_kCity.Type(ms_strInfo + "m_kChangeNewName/m_kCharName", "Renamed");
            Assert.True(m_kCity.Click(ms_strInfo + "m_kChangeNewName/m_kConfirm"));
            Assert.True(m_kCity.Until(() => m_kCity.Click("UI_MessageBoxConfirm_Prefab(Clone)/m_confirmBtn"), 5));
        }
        // The money refusal from the first try may sit behind other boxes; Notice dismisses them
        // until it finds it.
        Assert.True(Notice(ConstString.MoneyNotEnough));
        Assert.True(m_kCity.Until(() => PlayerData.Instance().GetPlayerName() == "Renamed" && SYSInfoSystem.Instance().GetMoney() == 450));
        // The new name must also reach the server's copy of the user.
        Assert.Equal("Renamed", m_kCity.State.m_kUser.playername);
    }

    /// <summary>The player's money, on the server and, through the cards reply, on the client.</summary>
    void Money(int nMoney)
    {
        lock (m_kCity.m_kServer.m_kLock)
        {
            m_kCity.State.m_kAssets.money = nMoney;
        }
        // The empty decompose request is sent for its reply, which carries the money to the
        // client. Waiting for it lets later steps see the new amount.
        Game.Instance().GetNetMsgSender().Send(new CSCardDecompose(), ProtocolType.CS_CARD_DECOMPOSE);
        Assert.True(m_kCity.Until(() => SYSInfoSystem.Instance().GetMoney() == nMoney));
    }

    [Fact]
    public void AChatMessageReachesAnotherPlayerOnTheWorldChannelAndPrivately()
    {
        using (PlayerProcess kOther = new PlayerProcess(m_kCity.m_kServer, strUser: "talker"))
        {
            Assert.True(kOther.CreateCharacter("Talker"));
            Assert.True(kOther.PickFirstCard("UI_MAIN_Prefab(Clone)/m_kBtnChat"));
            Assert.True(kOther.ClickUntil("UI_MAIN_Prefab(Clone)/m_kBtnChat", "UI_CHAT_Prefab(Clone)/m_kInput"));
            // Type sends command lines to that process: type the text into the input, then click
            // send; #02 is a face code.
            kOther.Type("type UI_CHAT_Prefab(Clone)/m_kInput hi #02 all");
            kOther.Type("click UI_CHAT_Prefab(Clone)/m_kBtnSend");

            Open("m_kBtnChat", FULLSCREENUI.UI_CHAT);
            string strItems = "UI_CHAT_Prefab(Clone)/m_kPanelParent/m_kGrid";
            // The face code shows as blank space: "hi #02 all" becomes "hi     all", the three
            // characters of #02 turned into spaces, and the row shows a face icon.
            Assert.True(m_kCity.Until(() => Rows(strItems, "m_kLabContent").ContainsKey("hi     all")));
            GameObject kItem = Rows(strItems, "m_kLabContent")["hi     all"];
            // The name label carries colour markup and the sender's tier.
            Assert.Equal("[fedc6f]Talker[-][Recruit]", kItem.transform.Find("m_kLabName").GetComponent<UILabel>().text);
            Assert.True(kItem.transform.Find("m_kTexFaceIcon").gameObject.activeSelf);
            // The stored world-channel message keeps the raw face code after the channel tag and
            // the sender's name.
            Assert.Contains(SYSChat.Instance().GetMainChatMsg(), m => SYSChat.Instance().FormatMsg(m.m_extraInfo) == "[" + ConstString.UI_Chat_world + "]Talker:hi #02 all");

            PlayerState p = m_kCity.State, o;
            lock (m_kCity.m_kServer.m_kLock)
            {
                // The talker's server state is found by account, given a lead card and made the
                // city player's only friend, on both sides.
                o = m_kCity.m_kServer.m_kPlayers.Values.First(x => x.m_strAccount == "talker");
                o.m_kTroops.troops[0].commandercardguid = o.AddCard(1).guid;
                Social(p).m_kFriends.Clear();
                Social(p).m_kFriends.Add(o.m_nUid);
                Social(o).m_kFriends.Add(p.m_nUid);
            }
            Open("m_kBtnFriend", FULLSCREENUI.UI_FRIEND);
            // Waiting for Talker in the friend list makes sure the client has the friendship
            // before the private chat looks for him.
            Assert.True(m_kCity.Until(() => Rows(ms_strFriend + "m_kGirdBase", "m_kLabPlayerName").ContainsKey("Talker")));
            Open("m_kBtnChat", FULLSCREENUI.UI_CHAT);
            Assert.True(m_kCity.Click("UI_CHAT_Prefab(Clone)/m_kBtnFriend"));
            // The friend item is spawned after the tab opens, so its talk button is clicked until
            // it exists.
            Assert.True(m_kCity.Until(() => m_kCity.Click("UI_CHAT_Prefab(Clone)/m_kFriendPanel/m_kGrid/m_kFriendItem(Clone)/m_kBtnTalk"), 5));
            m_kCity.Type("UI_CHAT_Prefab(Clone)/m_kInput", "just for you");
            Assert.True(m_kCity.Click("UI_CHAT_Prefab(Clone)/m_kBtnFace"));
            Assert.True(m_kCity.Until(() => m_kCity.Click("UI_FaceSelect_Prefab(Clone)/m_kMainPanel/m_kGrid/m_kItem(Clone)"), 5));
            Assert.True(m_kCity.Click("UI_FaceSelect_Prefab(Clone)/m_kMainPanel/m_kBtnConfirm"));
            // Confirming the first face appends its code #01 to the typed text.
            Assert.Equal("just for you#01", m_kCity.Find("UI_CHAT_Prefab(Clone)/m_kInput").GetComponent<UIInput>().value);
            Assert.True(m_kCity.Click("UI_CHAT_Prefab(Clone)/m_kBtnSend"));
            // The private message shows with #01 as three trailing spaces.
            Assert.True(m_kCity.Until(() => Rows(strItems, "m_kLabContent").ContainsKey("just for you   ")));
            m_kCity.Type("UI_CHAT_Prefab(Clone)/m_kInput", "you admin");
            Assert.True(m_kCity.Click("UI_CHAT_Prefab(Clone)/m_kBtnSend"));
            // A message containing admin is refused with the same text as a name with a sensitive
            // word.
            Assert.True(Notice(UTF8String.m_kCharacterNameError[2]));
            kOther.Type("click UI_CHAT_Prefab(Clone)/m_kBtnClose");
            // The other process leaves chat and opens the toolbar. The private message must show
            // there with the city player's name within 20 seconds, and the refused one must never
            // appear in its log.
            kOther.Type("click UI_MAIN_Prefab(Clone)/m_kBtnToolbarExpand");
            Assert.True(kOther.WaitFor(p.m_kUser.playername + ":just for you", "show", 20));
            Assert.DoesNotContain(kOther.Lines, l => l.Contains("you admin"));
        }
    }

    [Fact]
    public void AFriendsProfileShowsFromTheFriendList()
    {
        PlayerState kBee, p = m_kCity.State;
        lock (m_kCity.m_kServer.m_kLock)
        {
            // Bee is made the city player's only friend, on both sides.
            kBee = Other("Bee");
            Social(p).m_kFriends.Clear();
            Social(p).m_kFriends.Add(kBee.m_nUid);
            Social(kBee).m_kFriends.Add(p.m_nUid);
        }
        Open("m_kBtnFriend", FULLSCREENUI.UI_FRIEND);
        Assert.True(m_kCity.Until(() => Rows(ms_strFriend + "m_kGirdBase", "m_kLabPlayerName").ContainsKey(kBee.m_kUser.playername)));
        m_kCity.Wait(0.2f);
        Rows(ms_strFriend + "m_kGirdBase", "m_kLabPlayerName")[kBee.m_kUser.playername].SendMessage("OnClick");
        Assert.True(m_kCity.Click(ms_strFriend + "m_kAddFriend_Detail/m_kBtnDetail"));

        string strInfo = ms_strFriend + "m_kAddFriend_Detail/m_kUIGlobalPlayerInfo/";
        // The details label shows the name followed by the uid in brackets, e.g. Bee90005(90005)
        // for uid 90005.
        Assert.True(m_kCity.Until(() => m_kCity.Find(strInfo + "m_labPlayerName").GetComponent<UILabel>().text == kBee.m_kUser.playername + "(" + kBee.m_nUid + ")"));
        // Spear Captain is the expected first warrior name for the lead card Other gave Bee.
        Assert.Equal("Spear Captain", m_kCity.Find(strInfo + "m_kWarriorName0").GetComponent<UILabel>().text);
    }

    /// <summary>
    /// The nearby-players button (past story step 70) lists a player in view with his power tier and the lead card he picked once in
    /// view; his details show the power that his own main screen shows.
    /// </summary>
    [Fact]
    public void TheNearbyPlayersListAndAPlayersDetails()
    {
        using (PlayerProcess kOther = new PlayerProcess(m_kCity.m_kServer, strUser: "walker"))
        {
            CSVCard.Item kCard = CSVCard.Instance().GetItem(1);
            // Power is twice the sum of card 1's force, intelligence and troops, e.g. 10, 20 and
            // 30 give 120. The other process's main screen must show that value.
            int nPower = 2 * (kCard.fForce + kCard.fIntelligence + kCard.fTroops);
            Assert.True(kOther.CreateCharacter("Walker"));
            Assert.True(kOther.PickFirstCard("m_kZhanliLabel \"" + ConstString.FightingCapacity + nPower + "\""));
            // The city may take up to 60 seconds to see Walker nearby.
            Assert.True(m_kCity.Until(() => Singleton<SYSRemotePlayerSystem>.Instance().GetRemotePlayerInfo().Values.Any(r => r.playername == "Walker"), 60));

            // Any open list is closed before story step 70 is passed and the button is pressed.
            UIManager.Instance().CloseRemotePlayerUI();
            m_kCity.PastStep70();
            Assert.True(m_kCity.Until(() => m_kCity.Click("UI_MAIN_Prefab(Clone)/m_kBtnRemotePlayers") && UIManager.Instance().IsUIOpen(FULLSCREENUI.UI_REMOTE_PLAYER), 10));
            string strList = "UI_REMOTE_PLAYER_Prefab(Clone)/m_kGridBase";
            Assert.True(m_kCity.Until(() => Rows(strList, "m_kLabPlayerName").ContainsKey("Walker")));
            Transform kRow = Rows(strList, "m_kLabPlayerName")["Walker"].transform;
            // The row shows the Recruit tier and the lead card's name after its label prefix.
            Assert.Equal(new[] { "Recruit", ConstString.CharInfContent24 + kCard.strName }, new[] { "m_kLabZhanliLevel", "m_kLabCardName" }.Select(n => kRow.Find(n).GetComponent<UILabel>().text));
            m_kCity.Wait(0.2f);
            Assert.Null(m_kCity.Find("UI_REMOTE_PLAYER_Prefab(Clone)/m_kRemotePlayerDetailedInfo"));
            // The details are absent until the row's button is pressed.
            Press(Rows(strList, "m_kLabPlayerName")["Walker"], "m_kBtnChick");
            uint nUid = Singleton<SYSRemotePlayerSystem>.Instance().GetRemotePlayerInfo().Values.First(r => r.playername == "Walker").playerid;
            Assert.True(m_kCity.Until(() => m_kCity.Find("UI_REMOTE_PLAYER_Prefab(Clone)/m_kRemotePlayerDetailedInfo/m_labPlayerName").GetComponent<UILabel>().text == "Walker(" + nUid + ")"));
            // The details must show the same power as Walker's own main screen.
            Assert.Equal(ConstString.CharInfContent15 + nPower, m_kCity.Find("UI_REMOTE_PLAYER_Prefab(Clone)/m_kRemotePlayerDetailedInfo/m_labZhanValue").GetComponent<UILabel>().text);
            // While the details are open the list is hidden; returning brings it back and removes
            // the details.
            Assert.Null(m_kCity.Find(strList));
            Assert.True(m_kCity.Click("UI_REMOTE_PLAYER_Prefab(Clone)/m_kRemotePlayerDetailedInfo/m_btnReturn"));
            Assert.True(m_kCity.Until(() => m_kCity.Find(strList) != null && m_kCity.Find("UI_REMOTE_PLAYER_Prefab(Clone)/m_kRemotePlayerDetailedInfo") == null, 5));
        }
    }

    [Fact]
    public void TheRankListsShow()
    {
        // Closes any ranking left open before it is shown again.
        UIManager.Instance().CloseRanking();
        // The main screen's ranking button (shown in Kakao builds) opens it so.
        UIManager.Instance().ShowKakaoRank();
        string strList = "UI_Ranking_Prefab(Clone)/m_kItem/m_kContentGrid";
        Assert.True(m_kCity.Until(() => Rows(strList, "m_kFiller/m_kLabels0").ContainsKey(m_kCity.State.m_kUser.playername)));
        int nRank;
        lock (m_kCity.m_kServer.m_kLock)
        {
            // The expected rank is one plus the player's index among named players ordered by card
            // count, most first, e.g. two players with more cards give rank 3.
            nRank = m_kCity.m_kServer.m_kPlayers.Values.Where(o => !string.IsNullOrEmpty(o.m_kUser.playername)).OrderByDescending(o => o.m_kCards.cards.Count).ToList().IndexOf(m_kCity.State) + 1;
        }
        Assert.Equal(nRank.ToString(), Rows(strList, "m_kFiller/m_kLabels0")[m_kCity.State.m_kUser.playername].transform.Find("m_kLabRank").GetComponent<UILabel>().text);
        Assert.Equal(nRank.ToString(), m_kCity.Find("UI_Ranking_Prefab(Clone)/m_kItem/m_kMyRank").GetComponent<UILabel>().text);

        string strTitle = "UI_Ranking_Prefab(Clone)/m_kItem/m_kTitle/m_kLabels3";
        Assert.Equal("Cards", m_kCity.Find(strTitle).GetComponent<UILabel>().text);
        // Pressing the first title tab switches the column title from Cards to Power.
        Assert.True(m_kCity.Click("UI_Ranking_Prefab(Clone)/m_kDragPanelTitle/m_kSp/m_kGrid/m_kTitle(Clone)"));
        Assert.True(m_kCity.Until(() => m_kCity.Find(strTitle).GetComponent<UILabel>().text == "Power", 5));
    }

    [Fact]
    public void TheChallengeToggleAndTheDefaultSkillOrderReachTheServer()
    {
        PlayerState p = m_kCity.State;
        lock (m_kCity.m_kServer.m_kLock)
        {
            // Clearing the reserved values leaves the challenge toggle reading Open. Only troops 0
            // and 2 get lead cards, troop 0 with priority 3.
            m_kCity.m_kServer.Town(p).m_kReserved.Int32Data.Clear();
            foreach (SCDataTroops.OneTroop t in p.m_kTroops.troops)
            {
                t.commandercardguid = 0;
                t.SkillPriority = 0;
            }
            p.m_kTroops.troops[0].commandercardguid = p.AddCard(1).guid;
            p.m_kTroops.troops[0].SkillPriority = 3;
            p.m_kTroops.troops[2].commandercardguid = p.AddCard(2).guid;
        }
        // Setting troop 4's priority to 5 brings the troop data to the client; the wait checks
        // that troop 2's card has arrived.
        Game.Instance().GetNetMsgSender().Send(new CSTroopsSetSkillPriority { troopindex = 4, Priority = 5 }, ProtocolType.CS_REQ_SET_SKILL_PRIORITY);
        Assert.True(m_kCity.Until(() => PlayerData.Instance().GetDataObject<SCDataTroops>(DataTypeIndex.DTI_Troops).troops[2].commandercardguid != 0));
        Open("m_kBtnHead", FULLSCREENUI.UI_CHAR_INFO);
        Assert.Equal(ConstString.Open, m_kCity.Find(ms_strInfo + "m_kChallengeDisableToggleLabel").GetComponent<UILabel>().text);

        Assert.True(m_kCity.Click(ms_strInfo + "m_kChallengeDisableToggle"));
        Assert.Equal(ConstString.Close, m_kCity.Find(ms_strInfo + "m_kChallengeDisableToggleLabel").GetComponent<UILabel>().text);
        Assert.True(m_kCity.Click(ms_strInfo + "m_kSkillPanel/m_kBtnAutoFight"));
        // After the toggle and the default order, reserved value 4 is 1. The priorities become 1
        // and 3 for the two troops with cards, troop 4 keeps 5 and the rest stay 0.
        Assert.True(m_kCity.Until(() => PlayerData.Instance().GetReservedInt32Value(4) == 1));
        Assert.True(m_kCity.Until(() => PlayerData.Instance().GetDataObject<SCDataTroops>(DataTypeIndex.DTI_Troops).troops.Select(t => t.SkillPriority).SequenceEqual(new[] { 1, 0, 3, 0, 5 })));
    }
}
