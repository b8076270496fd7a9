/*
 * Exercises guilds and the guild war in the shared city client against GameServer. The tests edit
 * its guild and player lists under its lock and push the changes to the client with SendTo.
 * NoGuild is the reset used before and after: it drops the player from all guilds, sets the
 * diamonds and returns to the Jinzhou city. Lead and War build a guild with the player as master;
 * War also adds a rival and a running war, which EndWar takes down again. Some tests start a
 * second player process: Master drives it to found a guild, and Show reads its screen dump.
 */
using System;
using System.Linq;
using System.Threading;
using sanguoprotocol;
using UnityEngine;
using Xunit;

/// <summary>Guilds and the guild war against the game-server stand-in.</summary>
[Collection("City")]
public class GuildTests
{
    const string ms_strMain = "UI_MAIN_Prefab(Clone)/";
    const string ms_strList = "UI_Guild_List_Prefab(Clone)/";
    const string ms_strConfirm = "UI_MessageBoxConfirm_Prefab(Clone)/m_confirmBtn";
    const string ms_strMessage = "UI_MessageBoxConfirm_Prefab(Clone)/m_message";
    readonly City m_kCity;

    public GuildTests(City kCity)
    {
        m_kCity = kCity;
        kCity.Home();
    }

    string Label(string strPath)
    {
        GameObject go = m_kCity.Find(strPath);
        return go == null ? null : go.GetComponent<UILabel>().text;
    }

    /// <summary>
    /// The guild home scenes share the LVL_Guild_ prefix; the war map, LVL_Guild_Battle, is
    /// excluded.
    /// </summary>
    bool InGuildScene()
    {
        return EngineHost.SceneName.StartsWith("LVL_Guild_") && EngineHost.SceneName != "LVL_Guild_Battle";
    }

    /// <summary>The player in no guild (a guild it led goes) with this many diamonds, in the city; the client told.</summary>
    void NoGuild(int nMoney)
    {
        PlayerState p = m_kCity.State;
        lock (m_kCity.m_kServer.m_kLock)
        {
            // A guild the player leads (title 2) is removed whole. The player is then dropped from
            // every other guild's members and applicants, so nothing is left whichever guild it
            // was in.
            m_kCity.m_kServer.m_kGuilds.RemoveAll(g => g.m_kMembers.Any(m => m.uid == p.m_nUid && m.title == 2));
            m_kCity.m_kServer.m_kGuilds.ForEach(g => g.m_kMembers.RemoveAll(m => m.uid == p.m_nUid));
            m_kCity.m_kServer.m_kGuilds.ForEach(g => g.m_kApplicants.RemoveAll(m => m.uid == p.m_nUid));
            p.m_kAssets.money = nMoney;
            // The client gets the new purse and an empty guild info. The wait below needs both:
            // money equal to nMoney and guild id 0.
            m_kCity.m_kServer.SendTo(new[] { (uint)p.m_nUid }, ProtocolType.SC_DATA_MYASSETS, p.m_kAssets);
            m_kCity.m_kServer.SendTo(new[] { (uint)p.m_nUid }, ProtocolType.SC_GUILD_BASE_INFO, new SCGuildBaseInfo());
        }
        Assert.True(m_kCity.Until(() => SYSInfoSystem.Instance().GetMoney() == nMoney && Singleton<SYSGuild>.Instance().OnGetGuildBaseInfo().guild_info.id == 0));
        // Jinzhou is loaded only when the client is elsewhere, for example in a guild scene. The
        // guild button then marks the main screen as up, and any activity or guild list left open
        // is closed.
        if (EngineHost.SceneName != "LVL_Jinzhou")
        {
            Game.Instance().LoadScene(ELevel.LVL_Jinzhou, false, false, 0);
        }
        Assert.True(m_kCity.Until(() => m_kCity.Find(ms_strMain + "m_kBtnGuild") != null));
        Singleton<UIManager>.Instance().CloseActivityOpen();
        Singleton<UIManager>.Instance().CloseGuildList();
    }

    /// <summary>Another player, in a process of its own, who creates a guild of its name and enters it; false when a screen on the way did not come.</summary>
    static bool Master(PlayerProcess o, string strName)
    {
        // Each step short-circuits: the character is created, the first card is picked with the
        // guild button showing, and the guild list's diamond option is reached. If any screen is
        // missing, false is returned.
        if (!o.CreateCharacter(strName) || !o.PickFirstCard(ms_strMain + "m_kBtnGuild") || !o.ClickUntil(ms_strMain + "m_kBtnGuild", ms_strList + "m_kUseDiamond"))
        {
            return false;
        }
        o.Type("click " + ms_strList + "m_kUseDiamond");
        o.Type("type " + ms_strList + "m_kCreatePanel/m_kGuildName " + strName);
        // After creating, the confirm is clicked until the enter prompt shows, then again until a
        // LVL_Guild_ scene is printed.
        return o.ClickUntil(ms_strList + "m_kCreateGuild", ms_strConfirm) && o.ClickUntil(ms_strConfirm, ConstString.UI_Guild_Msg_EnterConfirm) && o.ClickUntil(ms_strConfirm, "LVL_Guild_");
    }

    /// <summary>What the other player's `show` prints now.</summary>
    static string Show(PlayerProcess o)
    {
        // Fixed pauses: the line count is taken after one second, and only lines printed in the
        // 1.5 seconds after the show command are returned.
        Thread.Sleep(1000);
        int n = o.Lines.Length;
        o.Type("show");
        Thread.Sleep(1500);
        return string.Join("\n", o.Lines.Skip(n));
    }

    /// <summary>The active rows of the member list: "title name" each, joined by "|".</summary>
    string Members()
    {
        GameObject kGrid = m_kCity.Find("UI_Guild_Member_Prefab(Clone)/m_kMemberPanel/m_kGrid");
        string s = "";
        // A missing grid gives an empty string and inactive rows are skipped. Two rows give
        // "[FF3333]Leader[-] Wolves|Member CityHero".
        for (int i = 0; kGrid != null && i < kGrid.transform.childCount; i++)
        {
            Transform t = kGrid.transform.GetChild(i);
            if (t.gameObject.activeSelf)
            {
                s += (s.Length > 0 ? "|" : "") + t.Find("m_kLabPost").GetComponent<UILabel>().text + " " + t.Find("m_kLabName").GetComponent<UILabel>().text;
            }
        }
        return s;
    }

    [Fact]
    public void CreateRefusesAShortNameThenEntersTheNewGuildWhoseMasterDissolvesIt()
    {
        // Exactly the creation price in diamonds, so the server purse must be 0 after creating.
        NoGuild(SYSGuild.CREATE_GUILD_DIAMOND);
        Assert.True(m_kCity.Click(ms_strMain + "m_kBtnGuild"));
        Assert.True(m_kCity.Click(ms_strList + "m_kUseDiamond"));
        // A one-letter name is refused with the first name-error message, which is dismissed
        // before the valid name is typed.
        m_kCity.Type(ms_strList + "m_kCreatePanel/m_kGuildName", "x");
        m_kCity.Click(ms_strList + "m_kCreateGuild");
        Assert.True(m_kCity.Until(() => Label("UI_MessageBox_Prefab(Clone)/m_mainMessage") == UTF8String.m_kCharacterNameError[0]));
        m_kCity.Click("UI_MessageBox_Prefab(Clone)/m_Button");

        m_kCity.Type(ms_strList + "m_kCreatePanel/m_kGuildName", "Tigers");
        m_kCity.Click(ms_strList + "m_kCreateGuild");
        Assert.True(m_kCity.Click(ms_strConfirm));
        // The client must hold the new guild's name and show the enter prompt; confirming it moves
        // the client into a guild scene.
        Assert.True(m_kCity.Until(() => Singleton<SYSGuild>.Instance().OnGetGuildBaseInfo().guild_info.name == "Tigers" && Label(ms_strMessage) == ConstString.UI_Guild_Msg_EnterConfirm));
        Assert.Equal(0, m_kCity.State.m_kAssets.money);
        m_kCity.Wait(0.5f);
        m_kCity.Click(ms_strConfirm);
        Assert.True(m_kCity.Until(InGuildScene));

        m_kCity.Wait(0.5f);
        // The scene's info button leads to dissolve. After two confirms the client is back in
        // Jinzhou with guild id 0, and the server has no guild for the player.
        Assert.True(m_kCity.Click(EngineHost.SceneName + "/m_kBtnInfo"));
        Assert.True(m_kCity.Click("UI_Guild_Info_Prefab(Clone)/m_kBtnDissolve"));
        m_kCity.Click(ms_strConfirm);
        Assert.True(m_kCity.Until(() => Label(ms_strMessage) == ConstString.UI_Guild_DisConfirm02));
        m_kCity.Wait(0.5f);
        m_kCity.Click(ms_strConfirm);
        Assert.True(m_kCity.Until(() => EngineHost.SceneName == "LVL_Jinzhou" && Singleton<SYSGuild>.Instance().OnGetGuildBaseInfo().guild_info.id == 0));
        Assert.Null(m_kCity.m_kServer.GuildOf(m_kCity.State.m_nUid));
        m_kCity.Wait(0.5f);
        m_kCity.Click("UI_MessageBox_Prefab(Clone)/m_Button");
    }

    /// <summary>The yellow battle's guild ranking (its second title) lists the guilds by their members' kills: the player's new guild, once its member won a fight, above a guild that fought none.</summary>
    [Fact]
    public void TheYellowBattlesGuildRankingListsTheGuildsByTheirMembersKills()
    {
        NoGuild(SYSGuild.CREATE_GUILD_DIAMOND);
        // A rival guild whose one member, uid 1, fought no battle, so its ranking row must show 0
        // kills.
        GameServer.Guild kOther = new GameServer.Guild();
        kOther.m_kInfo = new GuildDetailInfo { id = 803, name = "Lynxes", level = 1 };
        kOther.m_kMembers.Add(new GuildMemberInfo { uid = 1, name = "Lynx", title = 2 });
        lock (m_kCity.m_kServer.m_kLock)
        {
            m_kCity.m_kServer.m_kGuilds.Add(kOther);
        }
        Assert.True(m_kCity.Click(ms_strMain + "m_kBtnGuild"));
        Assert.True(m_kCity.Click(ms_strList + "m_kUseDiamond"));
        m_kCity.Type(ms_strList + "m_kCreatePanel/m_kGuildName", "Hawks");
        m_kCity.Click(ms_strList + "m_kCreateGuild");
        Assert.True(m_kCity.Click(ms_strConfirm));
        Assert.True(m_kCity.Until(() => Label(ms_strMessage) == ConstString.UI_Guild_Msg_EnterConfirm));
        m_kCity.Wait(0.5f);
        m_kCity.Click(ms_strConfirm);
        Assert.True(m_kCity.Until(InGuildScene));
        Game.Instance().LoadScene(ELevel.LVL_Jinzhou, false, false, 0);
        Assert.True(m_kCity.Until(() => m_kCity.Find(ms_strMain + "m_kBtnArena") != null));
        BattleTests.ClearLevels(m_kCity, 1);

        const string Y = "UI_Activity_YellowBattle_Prefab(Clone)/";
        ArenaTests.OpenYellowBattle(m_kCity);
        // The first NPC is clicked until the formation screen's fight button shows, for up to 15
        // seconds.
        Assert.True(m_kCity.Until(() => m_kCity.Click(Y + "m_kBtnNpc0") && m_kCity.Find("UI_BUZHEN_Prefab(Clone)/m_kFightBtn") != null, 15));
        m_kCity.Wait(0.3f);
        m_kCity.Click("UI_BUZHEN_Prefab(Clone)/m_kFightBtn");
        Assert.True(m_kCity.Until(() => m_kCity.Find("UI_BATTLE_RESULT_Prefab(Clone)/m_kBtnOKWin") != null, 60));
        // The win button is clicked until a click fails because the result screen has closed, or
        // until the buy button shows.
        Assert.True(m_kCity.Until(() => !m_kCity.Click("UI_BATTLE_RESULT_Prefab(Clone)/m_kBtnOKWin") || m_kCity.Find(Y + "m_kBtnBuy") != null));
        Assert.True(m_kCity.Until(() => m_kCity.Find(Y + "m_kBtnBuy") != null, 15));
        // The server's kill count for the player is the number both ranking rows and the total
        // label are compared with.
        int nKills = m_kCity.m_kServer.Yellow(m_kCity.State).m_nKills;
        Assert.True(nKills > 0);
        // The second title tab shows the guild ranking. Within 40 seconds Hawks must lead with
        // nKills, and Lynxes must follow with 0.
        Assert.True(m_kCity.Click(Y + "m_kTitleGrid/Button_Item2"));
        Assert.True(m_kCity.Until(() => Label(Y + "m_arrRankFiller0/m_kLabels0") == "Hawks" && Label(Y + "m_arrRankFiller1/m_kLabels0") == "Lynxes", 40));
        Assert.Equal(nKills.ToString(), Label(Y + "m_arrRankFiller0/m_kLabels1"));
        Assert.Equal("0", Label(Y + "m_arrRankFiller1/m_kLabels1"));
        Assert.Equal(ConstString.YellowBattleTotalKill + nKills, Label(Y + "m_kLabPlayerKillNum"));
        Assert.True(m_kCity.Click(Y + "m_kPanelRoot/UI_Title_Prefab(Clone)/m_kRetBtnR"));
        // Lynxes is removed, so later tests see only the guilds they build.
        lock (m_kCity.m_kServer.m_kLock)
        {
            m_kCity.m_kServer.m_kGuilds.Remove(kOther);
        }
    }

    [Fact]
    public void ApplyWithdrawApplyAgainAndTheMasterPassesThroughTheAuditPanelAMemberWhoGreetsButCannotPromote()
    {
        // The player starts guildless with 0 diamonds, while the second process's account, wolves,
        // founds Wolves as master.
        NoGuild(0);
        using (PlayerProcess o = new PlayerProcess(m_kCity.m_kServer, strUser: "wolves"))
        {
            Assert.True(Master(o, "Wolves"));
            GameServer.Guild kGuild;
            lock (m_kCity.m_kServer.m_kLock)
            {
                // The guild is found through the wolves account's uid, read under the lock.
                kGuild = m_kCity.m_kServer.GuildOf(m_kCity.m_kServer.m_kPlayers.Values.First(x => x.m_strAccount == "wolves").m_nUid);
            }
            string strRow = ms_strList + "m_kGrid/m_kItem(Clone)/", strApply = strRow + "m_kApply";
            Assert.True(m_kCity.Click(ms_strMain + "m_kBtnGuild"));
            Assert.True(m_kCity.Until(() => (Label(strRow + "m_LabName") ?? "").EndsWith("Wolves")));
            m_kCity.Wait(0.5f);

            // Apply, withdraw, apply: the label flips between the cancel and apply texts, and the
            // server's applicant list goes 1, 0, 1.
            m_kCity.Click(strApply);
            Assert.True(m_kCity.Until(() => Label(strRow + "m_LabApply") == ConstString.UI_Guild_CancelApply));
            Assert.Single(kGuild.m_kApplicants);
            m_kCity.Click(strApply);
            Assert.True(m_kCity.Until(() => Label(strRow + "m_LabApply") == ConstString.UI_Guild_Apply));
            Assert.Empty(kGuild.m_kApplicants);
            m_kCity.Click(strApply);
            Assert.True(m_kCity.Until(() => kGuild.m_kApplicants.Count == 1));

            // The master sees the badge, opens the audit panel and passes the applicant; the row and the badge go.
            string strScene = o.Lines.Last(l => l.StartsWith("LVL_Guild_")).Split('/')[0], strAudit = "UI_Guild_Info_Prefab(Clone)/m_kPanelAudit/m_kGrid/m_kItem(Clone)/";
            Assert.True(o.WaitFor(strScene + "/m_kBtnInfo/UI_Prompt_Prefab(Clone)", "show"));
            Assert.True(o.ClickUntil(strScene + "/m_kBtnInfo", "m_kBtnAudit/UI_Prompt_Prefab(Clone)"));
            Assert.True(o.ClickUntil("UI_Guild_Info_Prefab(Clone)/m_kBtnAudit", strAudit + "m_kLabName \"CityHero\""));
            o.Type("click " + strAudit + "m_kBtnPass");
            Assert.True(m_kCity.Until(() => Singleton<SYSGuild>.Instance().OnGetGuildBaseInfo().guild_info.name == "Wolves"));
            // Polls the other process's show output until the audit grid is still shown but holds
            // no row and the audit badge is gone.
            Assert.True(m_kCity.Until(() =>
            {
                string strShow = Show(o);
                return strShow.Contains("m_kPanelAudit/m_kGrid") && !strShow.Contains(strAudit) && !strShow.Contains("m_kBtnAudit/UI_Prompt_Prefab(Clone)");
            }));

            // Both see the two members with their titles.
            o.Type("click UI_Guild_Info_Prefab(Clone)/m_kClose");
            Assert.True(o.ClickUntil(strScene + "/m_kBtnMember", "m_kLabPost \"Member\""));
            Assert.True(o.WaitFor("m_kLabPost \"[FF3333]Leader[-]\"", "show"));
            // The player closes the guild list and presses guild again, which now leads into the
            // guild scene as a member.
            Assert.True(m_kCity.Click(ms_strList + "m_kClose1"));
            Assert.True(m_kCity.Click(ms_strMain + "m_kBtnGuild"));
            Assert.True(m_kCity.Until(InGuildScene));
            m_kCity.Wait(0.5f);
            Assert.True(m_kCity.Click(EngineHost.SceneName + "/m_kBtnMember"));
            // The master is listed first, with the colour-tagged leader title.
            Assert.True(m_kCity.Until(() => Members() == "[FF3333]Leader[-] Wolves|Member CityHero"));

            // The member greets the master, and has no promote button.
            MemberAct("m_kBtn0");
            // Greeting fills the visit text with Wolves and 1.
            Assert.True(m_kCity.Until(() => Label("UI_Guild_Member_Prefab(Clone)/m_kMemberPanel/m_kLabVisitDesc") == string.Format(ConstString.UI_GuildVisitDesc, "Wolves", 1)));
            // Click returns false when the promote button is absent.
            Assert.False(m_kCity.Click("UI_Guild_Member_Prefab(Clone)/m_kMemberPanel/m_kBtn2"));
        }
        // Resets again, so the next test starts guildless.
        NoGuild(0);
    }

    /// <summary>The player, master of Red (with this many diamonds), on the war map of Red against Blue, deploying.</summary>
    GameServer.GuildWar War(int nMoney, Action<GameServer.GuildWar> kArrange = null)
    {
        // Red (801) is led by the player and Blue (802) by uid 1. Both guilds are added and the
        // war started under the lock, and kArrange may change the war before the client is told of
        // Red.
        NoGuild(nMoney);
        PlayerState p = m_kCity.State;
        GameServer.Guild kRed = new GameServer.Guild(), kBlue = new GameServer.Guild();
        kRed.m_kInfo = new GuildDetailInfo { id = 801, name = "Red", level = 1 };
        kRed.m_kMembers.Add(new GuildMemberInfo { uid = (uint)p.m_nUid, name = "Me", title = 2 });
        kBlue.m_kInfo = new GuildDetailInfo { id = 802, name = "Blue", level = 1 };
        kBlue.m_kMembers.Add(new GuildMemberInfo { uid = 1, name = "Foe", title = 2 });
        GameServer.GuildWar w;
        lock (m_kCity.m_kServer.m_kLock)
        {
            m_kCity.m_kServer.m_kGuilds.Add(kRed);
            m_kCity.m_kServer.m_kGuilds.Add(kBlue);
            w = m_kCity.m_kServer.StartGuildWar(kRed, kBlue);
            kArrange?.Invoke(w);
            m_kCity.m_kServer.SendTo(new[] { (uint)p.m_nUid }, ProtocolType.SC_GUILD_BASE_INFO, new SCGuildBaseInfo { guild_info = kRed.m_kInfo });
        }
        Assert.True(m_kCity.Until(() => Singleton<SYSGuild>.Instance().OnGetGuildBaseInfo().guild_info.id == 801));
        m_kCity.FinishGuide(GUIDE_TYPE.GT_SKILL);
        Assert.True(m_kCity.Click(ms_strMain + "m_kBtnGuild"));
        Assert.True(m_kCity.Until(InGuildScene));
        m_kCity.Wait(0.5f);
        Assert.True(m_kCity.Click(EngineHost.SceneName + "/m_kBtnActivity"));
        Assert.True(m_kCity.Click("UI_Guild_Activity_Prefab(Clone)/m_kBtnGuildWar"));
        // The war map must be loaded and the battle system must report that the player joined.
        Assert.True(m_kCity.Until(() => EngineHost.SceneName == "LVL_Guild_Battle" && Singleton<SYSGuildBattleSystem>.Instance().GetJoin()));
        m_kCity.Wait(0.5f);
        return w;
    }

    /// <summary>Ends the war and drops Blue and its master.</summary>
    void EndWar(GameServer.GuildWar w)
    {
        lock (m_kCity.m_kServer.m_kLock)
        {
            // Stage 0 is set first, then Blue and uid 1 are removed. NoGuild afterwards removes
            // Red, since the player leads it.
            m_kCity.m_kServer.SetWarStage(w, 0);
            m_kCity.m_kServer.m_kGuilds.Remove(w.m_kBlue);
            m_kCity.m_kServer.m_kPlayers.Remove(1);
        }
        NoGuild(0);
    }

    [Fact]
    public void TheWarScreenOpensDeployingWithNoActionShownAndNoErrorLogged()
    {
        // The output length is noted before War, so only text logged from here on is scanned for
        // exceptions and errors.
        int nFrom = m_kCity.Output.Length;
        GameServer.GuildWar w = War(0);
        string strNormal = "LVL_Guild_Battle/m_kGuildWar/m_kNormal/";
        // While deploying, none of these controls exist. The battle count reads 5, and the clock
        // reads between 09:50 and 10:00.
        foreach (string strHidden in new[] { "m_kNum", "m_kPanelConfirm", "m_kBtnConfirm", "m_kBtnMove", "m_kBtnFight", "m_kBtnDefend", "m_kBtnAdd", "m_kBtnGlobal", "m_kBtnFocus", "m_kBtnDetail" })
        {
            Assert.Null(m_kCity.Find(strNormal + strHidden));
        }
        Assert.Equal(ConstString.UI_Guild_War_Battle_Num + "5", Label(strNormal + "m_kLabBattleCount"));
        Assert.Matches("^(09:5[0-9]|10:00)$", Label(strNormal + "m_kLabTime"));
        string strOut = m_kCity.Output.Substring(nFrom);
        Assert.DoesNotContain("Exception:", strOut);
        Assert.DoesNotContain("Error:", strOut);
        EndWar(w);
    }

    /// <summary>The battle stage starts by itself when the deploying stage's time has run out (the clock moved on to its end).</summary>
    [Fact]
    public void AWarMoveIsNotOfferedWhileDeployingThenTakesAFreeBuildingAndFightsForAHeldOne()
    {
        GameServer.GuildWar w = War(0);
        string strWar = "LVL_Guild_Battle/m_kGuildWar/", strNormal = strWar + "m_kNormal/";
        // While deploying, picking m_kBuildings1 offers neither fight nor move.
        Assert.True(m_kCity.Click(strWar + "m_kBuildings1"));
        Assert.False(m_kCity.Click(strNormal + "m_kBtnFight"));
        Assert.False(m_kCity.Click(strNormal + "m_kBtnMove"));
        lock (m_kCity.m_kServer.m_kLock)
        {
            // Setting the stage end to now makes the war move to battle, after which the clock
            // must read between 29:50 and 30:00.
            w.m_kStage.stage_end_time = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
        Assert.True(m_kCity.Until(() => Singleton<SYSGuildBattleSystem>.Instance().m_iMyState == (int)EGuildWarStage.EGWS_BATTLE
            && System.Text.RegularExpressions.Regex.IsMatch(Label(strNormal + "m_kLabTime") ?? "", "^(29:5[0-9]|30:00)$"), 5));
        // m_kBuildings1 is checked as building 2. After the fight, both the client and the
        // server's m_kOwner give it to guild 801.
        Assert.True(m_kCity.Until(() => m_kCity.Click(strWar + "m_kBuildings1") && m_kCity.Click(strNormal + "m_kBtnFight")));
        Assert.True(m_kCity.Until(() => Singleton<SYSGuildBattleSystem>.Instance().GetBuildingData(2).m_iOwnerID == 801));
        Assert.Equal(801, w.m_kOwner[2]);

        lock (m_kCity.m_kServer.m_kLock)
        {
            // A foe, uid 1, with a troop led by card 1 is added. Blue takes building 4 and warrior
            // 1 is placed there, so fighting at m_kBuildings3 leads to a battle that ends on the
            // win screen.
            PlayerState f = new PlayerState(1, "foe", "foe");
            f.m_kTroops.troops[0].commandercardguid = f.AddCard(1).guid;
            m_kCity.m_kServer.m_kPlayers[1] = f;
            w.m_kOwner[4] = 802;
            w.m_kWarriors[1].from_building = w.m_kWarriors[1].to_building = 4;
        }
        m_kCity.Wait(0.5f);
        Assert.True(m_kCity.Until(() => m_kCity.Click(strWar + "m_kBuildings3") && m_kCity.Click(strNormal + "m_kBtnFight")));
        Assert.True(m_kCity.Until(() => m_kCity.Find("UI_BATTLE_RESULT_Prefab(Clone)/m_kBtnOKWin") != null, 60));
        // The server must log exactly one feed with op_type 0 and hold no open battle.
        Assert.True(m_kCity.Until(() => w.m_kFeeds.Count(x => x.op_type == 0) == 1 && w.m_kBattles.Count == 0));
        EndWar(w);
    }

    [Fact]
    public void TheMasterCommandsHisGuildToABuildingInBattle()
    {
        GameServer.GuildWar w = War(0, x => m_kCity.m_kServer.SetWarStage(x, (uint)EGuildWarStage.EGWS_BATTLE));
        Singleton<SYSGuildBattleSystem>.Instance().m_fCmdTime = Time.time - 20;
        string strWar = "LVL_Guild_Battle/m_kGuildWar/";
        // Focusing m_kBuildings0 must leave the master command set with building_id 1.
        Assert.True(m_kCity.Until(() => m_kCity.Click(strWar + "m_kBuildings0") && m_kCity.Click(strWar + "m_kNormal/m_kBtnFocus")));
        Assert.True(m_kCity.Until(() => Singleton<SYSGuildBattleSystem>.Instance().m_kMasterCmd != null && Singleton<SYSGuildBattleSystem>.Instance().m_kMasterCmd.building_id == 1));
        EndWar(w);
    }

    [Fact]
    public void TheBattleFeedShowsTheWarsEventsInTheInfoView()
    {
        // One feed of op_type 1, Foe of guild 802 against Me. Its time of 0 is printed through
        // CTimeToDate(0) as hours, minutes and seconds, and the names carry their colour tags.
        GameServer.GuildWar w = War(0, x => x.m_kFeeds.Add(new GuildWarBattleFeed { op_type = 1, guild_id_1 = 802, name_1 = "Foe", name_2 = "Me" }));
        string strWar = "LVL_Guild_Battle/m_kGuildWar/";
        Assert.True(m_kCity.Click(strWar + "m_kNormal/m_kBtnInfo"));
        DateTime t = UT_TimeSystem.CTimeToDate(0);
        string strFeed = string.Format("【{0:D2}:{1:D2}:{2:D2}】", t.Hour, t.Minute, t.Second) + string.Format(ConstString.UI_GuildWar_Info_2, "[7a96ff]Foe[-]", "[ff0000]Me[-]", "[ff0000]Me[-]") + "\n";
        Assert.True(m_kCity.Until(() => Label(strWar + "m_kInfo/m_kContent") == strFeed));
        EndWar(w);
    }

    [Fact]
    public void AFighterWhoUsedFiveBattlesBuysOneMoreForDiamonds()
    {
        // Ten diamonds and five battles used. Buying one must raise the buy count to 1 and the
        // maximum to 6 and leave 0 diamonds, so one purchase costs 10.
        GameServer.GuildWar w = War(10, x => { m_kCity.m_kServer.SetWarStage(x, (uint)EGuildWarStage.EGWS_BATTLE); x.m_kWarriors[m_kCity.State.m_nUid].battle_count = 5; });
        Assert.True(m_kCity.Until(() => Singleton<SYSGuildBattleSystem>.Instance().m_iMyBattleCount == 5));
        Assert.True(m_kCity.Click("LVL_Guild_Battle/m_kGuildWar/m_kNormal/m_kBtnAdd"));
        Assert.True(m_kCity.Click(ms_strConfirm));
        Assert.True(m_kCity.Until(() => Singleton<SYSGuildBattleSystem>.Instance().m_iBuyCount == 1 && Singleton<SYSGuildBattleSystem>.Instance().m_iMaxBattleCount == 6));
        Assert.Equal(0, m_kCity.State.m_kAssets.money);
        EndWar(w);
    }

    /// <summary>Clicks a member's row, then an action button, then the confirm.</summary>
    void MemberAct(string strButton)
    {
        // Always the first row. The tests put the other member first, so the action never falls on
        // the player.
        string strPanel = "UI_Guild_Member_Prefab(Clone)/m_kMemberPanel/";
        Assert.True(m_kCity.Until(() => m_kCity.Find(strPanel + "m_kGrid/m_kItem(Clone)") != null));
        m_kCity.Wait(0.3f);
        Assert.True(m_kCity.Click(strPanel + "m_kGrid/m_kItem(Clone)"));
        Assert.True(m_kCity.Click(strPanel + strButton));
        Assert.True(m_kCity.Until(() => m_kCity.Find(ms_strConfirm) != null));
        m_kCity.Wait(0.3f);
        Assert.True(m_kCity.Click(ms_strConfirm));
    }

    [Fact]
    public void AMasterVisitsPromotesDemotesAndExilesAMember()
    {
        NoGuild(0);
        PlayerState p = m_kCity.State;
        GameServer.Guild g = new GameServer.Guild();
        g.m_kInfo = new GuildDetailInfo { id = 700, name = "Bears", level = 1 };
        // Pal (uid 2, title 0 by default) is listed before Me, the master with title 2; the member
        // info tells the client its own rank.
        GuildMemberInfo kPal = new GuildMemberInfo { uid = 2, name = "Pal" }, kMe = new GuildMemberInfo { uid = (uint)p.m_nUid, name = "Me", title = 2 };
        g.m_kMembers.Add(kPal);
        g.m_kMembers.Add(kMe);
        int nOrders = p.m_kAssets.nMilitaryOrder;
        lock (m_kCity.m_kServer.m_kLock)
        {
            m_kCity.m_kServer.m_kGuilds.Add(g);
            m_kCity.m_kServer.SendTo(new[] { (uint)p.m_nUid }, ProtocolType.SC_GUILD_MEMBER_INFO, new SCGuildMemberInfo { member_self = kMe });
            m_kCity.m_kServer.SendTo(new[] { (uint)p.m_nUid }, ProtocolType.SC_GUILD_BASE_INFO, new SCGuildBaseInfo { guild_info = g.m_kInfo });
        }
        Assert.True(m_kCity.Until(() => Singleton<SYSGuild>.Instance().OnGetGuildBaseInfo().guild_info.id == 700));
        Assert.True(m_kCity.Click(ms_strMain + "m_kBtnGuild"));
        Assert.True(m_kCity.Until(InGuildScene));
        m_kCity.Wait(0.5f);
        Assert.True(m_kCity.Click(EngineHost.SceneName + "/m_kBtnMember"));

        MemberAct("m_kBtn0");
        Assert.True(m_kCity.Until(() => m_kCity.Find("UI_Guild_Member_Prefab(Clone)/m_kMemberPanel/m_kPanelVisit") != null && (Singleton<SYSGuild>.Instance().GetVisit() ?? new SCVisitGuildMember()).visited_name == "Pal"));
        // Visiting Pal must give the server player exactly one more military order.
        Assert.Equal(nOrders + 1, p.m_kAssets.nMilitaryOrder);
        // Buttons 2, 3 and 1 promote Pal to title 1, demote Pal back to 0, and exile Pal, leaving
        // one member.
        MemberAct("m_kBtn2");
        Assert.True(m_kCity.Until(() => kPal.title == 1));
        MemberAct("m_kBtn3");
        Assert.True(m_kCity.Until(() => kPal.title == 0));
        MemberAct("m_kBtn1");
        Assert.True(m_kCity.Until(() => g.m_kMembers.Count == 1));
        NoGuild(0);
    }

    /// <summary>A member's profile, from the member view's detail button: the member's name and the card that leads its troop.</summary>
    [Fact]
    public void AMembersProfileOpensFromTheMemberViewWithItsCards()
    {
        // Owl, uid 1, becomes a server player with a troop led by card 1 and is put first in guild
        // 704's member list.
        GameServer.Guild g = Lead(704, 1);
        PlayerState o = new PlayerState(1, "owl", "owl");
        o.m_kUser.playername = "Owl";
        o.m_kTroops.troops[0].commandercardguid = o.AddCard(1).guid;
        lock (m_kCity.m_kServer.m_kLock)
        {
            m_kCity.m_kServer.m_kPlayers[1] = o;
            g.m_kMembers.Insert(0, new GuildMemberInfo { uid = 1, name = "Owl" });
        }
        Assert.True(m_kCity.Click(EngineHost.SceneName + "/m_kBtnMember"));
        string strPanel = "UI_Guild_Member_Prefab(Clone)/m_kMemberPanel/", strInfo = strPanel + "m_kAddFriend_Detail/m_kUIGlobalPlayerInfo/";
        Assert.True(m_kCity.Until(() => m_kCity.Click(strPanel + "m_kGrid/m_kItem(Clone)")));
        Assert.True(m_kCity.Click(strPanel + "m_kAddFriend_Detail/m_kBtnDetail"));
        // The profile shows the name with the uid in brackets, Owl(1), and the first warrior is
        // csv card 1's name.
        Assert.True(m_kCity.Until(() => Label(strInfo + "m_labPlayerName") == "Owl(1)"));
        Assert.Equal(CSVCard.Instance().GetItem(1).strName, Label(strInfo + "m_kWarriorName0"));
        lock (m_kCity.m_kServer.m_kLock)
        {
            m_kCity.m_kServer.m_kPlayers.Remove(1);
        }
        NoGuild(0);
    }

    /// <summary>The player, master of a guild of this id and level (bEnter: in the guild scene); the client told.</summary>
    GameServer.Guild Lead(uint nId, uint nLevel, string strDesc = "", bool bEnter = true)
    {
        NoGuild(0);
        PlayerState p = m_kCity.State;
        GameServer.Guild g = new GameServer.Guild();
        // The name is "G" plus the id, for example G701.
        g.m_kInfo = new GuildDetailInfo { id = nId, name = "G" + nId, level = nLevel, desc = strDesc };
        g.m_kMembers.Add(new GuildMemberInfo { uid = (uint)p.m_nUid, name = "Me", title = 2 });
        lock (m_kCity.m_kServer.m_kLock)
        {
            m_kCity.m_kServer.m_kGuilds.Add(g);
            m_kCity.m_kServer.SendTo(new[] { (uint)p.m_nUid }, ProtocolType.SC_GUILD_BASE_INFO, new SCGuildBaseInfo { guild_info = g.m_kInfo });
        }
        Assert.True(m_kCity.Until(() => Singleton<SYSGuild>.Instance().OnGetGuildBaseInfo().guild_info.id == nId));
        // With bEnter false the player stays on the main screen, which the tech test needs to
        // reach the card screen.
        if (bEnter)
        {
            Assert.True(m_kCity.Click(ms_strMain + "m_kBtnGuild"));
            Assert.True(m_kCity.Until(InGuildScene));
            m_kCity.Wait(0.5f);
        }
        return g;
    }

    [Fact]
    public void TheGuildShopOpensTheStoreAtItsCardSoulGoodsAndReturnsToTheGuild()
    {
        Lead(701, 1);
        Assert.True(m_kCity.Click(EngineHost.SceneName + "/m_kBtnShop"));
        string strShop = "UI_SHOP_Prefab(Clone)/";
        // The shop must open on the card soul tab without the control-token panel; its back button
        // returns to the guild scene.
        Assert.True(m_kCity.Until(() => m_kCity.Find(strShop + "m_kTabCardsoul") != null));
        Assert.Null(m_kCity.Find(strShop + "m_kPanelControlToken"));
        Assert.True(m_kCity.Click(strShop + "m_kRootPanel/UI_Title_Prefab(Clone)/m_kRetBtnR"));
        Assert.True(m_kCity.Until(() => m_kCity.Find("UI_SHOP_Prefab(Clone)") == null && m_kCity.Find(EngineHost.SceneName + "/m_kBtnShop") != null));
        NoGuild(0);
    }

    [Fact]
    public void TheMasterEditsTheGuildsDescriptionOneWithASensitiveWordRefused()
    {
        GameServer.Guild g = Lead(702, 1, "Old");
        string strInfo = "UI_Guild_Info_Prefab(Clone)/", strPanel = strInfo + "m_kPanelDesc/";
        Assert.True(m_kCity.Click(EngineHost.SceneName + "/m_kBtnInfo"));
        Assert.True(m_kCity.Click(strInfo + "m_kBtnDesc"));
        Assert.Equal("Old", Label(strPanel + "m_kInput/m_kLabDesc"));
        // A description with a sensitive word is refused with the third name-error message. A
        // plain one is saved on client and server, and the panel closes.
        m_kCity.Type(strPanel + "m_kInput", "you admin");
        Assert.True(m_kCity.Click(strPanel + "m_kDescConfirm"));
        Assert.True(m_kCity.Until(() => Label("UI_MessageBox_Prefab(Clone)/m_mainMessage") == UTF8String.m_kCharacterNameError[2]));
        m_kCity.Click("UI_MessageBox_Prefab(Clone)/m_Button");
        m_kCity.Type(strPanel + "m_kInput", "Brave and kind");
        Assert.True(m_kCity.Click(strPanel + "m_kDescConfirm"));
        Assert.True(m_kCity.Until(() => Singleton<SYSGuild>.Instance().OnGetGuildBaseInfo().guild_info.desc == "Brave and kind"));
        Assert.Equal("Brave and kind", g.m_kInfo.desc);
        Assert.Null(m_kCity.Find(strPanel + "m_kInput"));
        // Reopening the panel shows the saved text.
        Assert.True(m_kCity.Click(strInfo + "m_kBtnDesc"));
        Assert.Equal("Brave and kind", Label(strPanel + "m_kInput/m_kLabDesc"));
        NoGuild(0);
    }

    [Fact]
    public void TheGuildTechAddsItsPercentToTheSoulOfDecomposedCards()
    {
        // A level 3 guild, not entered, so the decompose screen shows the level 3 tech.
        Lead(703, 3, "", false);
        int[] g;
        lock (m_kCity.m_kServer.m_kLock)
        {
            PlayerState p = m_kCity.State;
            p.m_kCards.cards.Clear();
            p.m_kAssets.cardsoul = 10000;
            // Three cards and 10000 soul; the csv 5 card is then made the first troop's chief, so
            // it is in use.
            g = new[] { p.AddCard(1).guid, p.AddCard(3).guid, p.AddCard(5).guid };
        }
        Game.Instance().GetNetMsgSender().Send(new CSCardDecompose(), ProtocolType.CS_CARD_DECOMPOSE);
        Assert.True(m_kCity.Until(() => Singleton<SYSCardSystem>.Instance().GetAllCardGuid().Count == 3 && SYSInfoSystem.Instance().GetCardSoul() == 10000));
        SYSBuduiSystem.SaveAndSend_TroopsRoleChanged(0, ETroopRoles.TR_Chief, g[2]);
        Assert.True(m_kCity.Until(() => Singleton<SYSCardSystem>.Instance().CardUsingState(g[2], false) != ECardUsingState.CUS_Free));
        string strBrowse = "UI_CARD_BROWSE_Prefab(Clone)/";
        Assert.True(m_kCity.Until(() => m_kCity.Click(ms_strMain + "m_kBtnCard") && m_kCity.Click(strBrowse + "m_kDecomposeBtn")));
        m_kCity.Wait(0.3f);
        // Two items of the first row are picked. With the level 3 tech at 6%, the screen must show
        // 265 soul to gain, and confirming raises soul from 10000 to 10265.
        m_kCity.Click(strBrowse + "Camera/Anchor/Window Root/Panel_Drag/UIGrid/Item0/m_kItems0");
        m_kCity.Click(strBrowse + "Camera/Anchor/Window Root/Panel_Drag/UIGrid/Item0/m_kItems1");
        Assert.True(m_kCity.Until(() => Label(strBrowse + "m_kGetSoul") == "265" && Label(strBrowse + "m_kLabTechDesc") == ConstString.UI_GuildTechName03 + " Lv 3( + 6%)"));
        m_kCity.Click(strBrowse + "m_kDecConfirmBtn");
        Assert.True(m_kCity.Until(() => m_kCity.Click(ms_strConfirm)));
        Assert.True(m_kCity.Until(() => SYSInfoSystem.Instance().GetCardSoul() == 10265));
        UIManager.Instance().CloseUI(FULLSCREENUI.UI_CARD_BROWSE);
        NoGuild(0);
    }
}
