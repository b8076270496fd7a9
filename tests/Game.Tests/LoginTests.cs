/*
 * Drives the game client as a separate process against one shared in-memory game server, through
 * log-in, character creation, LAN-only screens and the resume-or-drop offer for an unfinished
 * battle. Each test opens a PlayerProcess, clicks and types by object path, and waits for lines
 * the client prints. It then checks the server's player state under the server's lock, because the
 * server's sessions change that state on their own threads. Server() must come first in every
 * test, since it starts the single server all tests share. Environment variables set before a
 * process starts choose how the server presents itself to it.
 */
using System;
using System.Linq;
using System.Threading;
using Xunit;

/// <summary>The log-in path against the game-server stand-in, and what it tells a returning player.</summary>
public class LoginTests
{
    /// <summary>
    /// Starts the server only once and hands the same instance to every later caller. The port
    /// variable is set before Start so that Start reads it.
    /// </summary>
    public static GameServer Server()
    {
        if (GameServer.Instance == null)
        {
            Environment.SetEnvironmentVariable("GAME_SERVER_PORT", "0");
            GameServer.Start();
        }
        return GameServer.Instance;
    }

    static PlayerState Player(GameServer kServer, string strAccount)
    {
        // Player records are changed by the server's session threads, so reads take the same lock.
        // Returns null when no player has this account yet.
        lock (kServer.m_kLock)
        {
            return kServer.m_kPlayers.Values.FirstOrDefault(p => p.m_strAccount == strAccount);
        }
    }

    [Fact]
    public void LogInCreatesACharacterReachesTheCityAndSeesTheConnectionLost()
    {
        GameServer kServer = Server();
        using (PlayerProcess kGame = new PlayerProcess(kServer, strUser: "login1"))
        {
            Assert.True(kGame.WaitFor("UILoginReceiver.cs"));
            Assert.True(kGame.ClickUntil("LVL_Start/m_kBtns/m_kBtnLogin", "LVL_CharCreate/m_kBtnChar0"));
            // The debug button must be absent when the process was started without the LAN
            // variable.
            Assert.DoesNotContain(kGame.Lines, l => l.StartsWith("LVL_Start/m_kBtnDebug"));
            // Reaching the character screen gives the account a player with an empty name, so no
            // character exists yet.
            Assert.Equal("", Player(kServer, "login1").m_kUser.playername);

            Assert.True(kGame.ClickUntil("LVL_CharCreate/m_kBtnChar0", "LVL_CharCreate/m_kCharName"));
            kGame.Type("type LVL_CharCreate/m_kCharName x");
            kGame.Type("click LVL_CharCreate/m_kBtnNameInputOK");
            kGame.Type("type LVL_CharCreate/m_kCharName Hero One");
            kGame.Type("click LVL_CharCreate/m_kBtnNameInputOK");
            // "x" and "Hero One" must both be refused, and a refusal leaves nothing to wait for,
            // so a fixed pause stands in for it before the name is checked to be still empty.
            System.Threading.Thread.Sleep(2000);
            Assert.Equal("", Player(kServer, "login1").m_kUser.playername);
            kGame.Type("type LVL_CharCreate/m_kCharName HeroOne");
            kGame.Type("click LVL_CharCreate/m_kBtnNameInputOK");
            Assert.True(kGame.WaitFor("LVL_Jinzhou", "show"));
            Assert.Equal("HeroOne", Player(kServer, "login1").m_kUser.playername);

            // Closing every session from the server side must bring up the client's confirm box,
            // with exactly one "server closed" line, so the message is not printed twice.
            kServer.CloseSessions();
            Assert.True(kGame.WaitFor("UI_MessageBoxConfirm_Prefab", "show"));
            Assert.Single(kGame.Lines, l => l.Contains("server closed"));
        }
    }

    /// <summary>The program started as this user against a server whose list names it a LAN server.</summary>
    static void OnLan(string strUser, Action<PlayerProcess> kPlay)
    {
        // The server is fetched before the variable is set, so a first start of the server does
        // not see it. The finally block clears the variable even when kPlay fails, so later tests
        // see a normal server.
        GameServer kServer = Server();
        Environment.SetEnvironmentVariable("GAME_SERVER_LAN", "1");
        try
        {
            using (PlayerProcess kGame = new PlayerProcess(kServer, strUser: strUser))
            {
                kPlay(kGame);
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_SERVER_LAN", null);
        }
    }

    [Fact]
    public void OnALanServerTheLoginScreenShowsDebugAndCommandAndTheCommandHelperOpens()
    {
        OnLan("lan1", kGame =>
        {
            Assert.True(kGame.WaitFor("UILoginReceiver.cs"));
            // The variable is cleared once the login screen is up, so the clicks below pass only
            // if the debug and command buttons come from what was read earlier, not from the
            // variable's current value.
            Environment.SetEnvironmentVariable("GAME_SERVER_LAN", null);
            Assert.True(kGame.ClickUntil("LVL_Start/m_kBtnDebug", "LVL_Start/m_kPanelDebug/input"));
            Assert.True(kGame.ClickUntil("LVL_Start/m_kBtnCommand", "UI_CommandHelper_Prefab(Clone)/LogLabel"));
        });
    }

    /// <summary>On a LAN server the character screen's line shows the client's data version (its version table), the data's and the server's, told at log-in.</summary>
    [Fact]
    public void OnALanServerTheCharacterScreenShowsTheDataAndServerVersions()
    {
        OnLan("lan2", kGame =>
        {
            Assert.True(kGame.CreateCharacter("LanTwo"));
            Assert.True(kGame.PickFirstCard("UI_MAIN_Prefab(Clone)/m_kBtnHead"));
            Assert.True(kGame.ClickUntil("UI_MAIN_Prefab(Clone)/m_kBtnHead", "UI_CHAR_INFO_Prefab(Clone)/m_kDebugInfo \"DebugInfo"));
            // The backreference makes the number after SRID- equal the 14 digits after CRID-. SID-
            // takes any 14 digits, and the line must end at the closing quote.
            Assert.Matches("CRID-([0-9]{14}) SRID-\\1 SID-[0-9]{14}\"$", kGame.Lines.Last(l => l.StartsWith("UI_CHAR_INFO_Prefab(Clone)/m_kDebugInfo")));
            Assert.DoesNotContain(kGame.Lines, l => l.Contains("CSVVersion file is missing"));
        });
    }

    /// <summary>
    /// The program quit in a story battle: the next log-in offers to continue it, and yes hands the battle out again; quit in it once
    /// more, the log-in after offers it again and no drops it.
    /// </summary>
    [Fact]
    public void ABattleLeftUnfinishedIsOfferedAtTheNextLogInAndContinuedOrDropped()
    {
        GameServer kServer = Server();
        const string strBox = "UI_MessageBoxConfirm_Prefab(Clone)/";
        string strDir;
        // The first process quits while the battlefield is shown, which leaves the battle
        // unfinished. Its data directory is kept so the next two processes start as the same
        // installed client.
        using (PlayerProcess kGame = new PlayerProcess(kServer, strUser: "restart1"))
        {
            Assert.True(kGame.CreateCharacter("Restart"));
            Assert.True(kGame.PickFirstCard("UI_MAIN_Prefab(Clone)/m_kBtnTroop"));
            // The new activities' prompts clicked away, one by one; the hero walks to the city's gate.
            Assert.True(kGame.ClickUntil("UI_ACTIVITY_PROMPT_Prefab(Clone)/m_kBtnBG", "no object UI_ACTIVITY_PROMPT"));
            Assert.True(kGame.ClickUntil("LVL_Jinzhou/PortalFx", "UI_TUITU_Prefab(Clone)/m_kGrid/Level_1"));
            Assert.True(kGame.ClickUntil("UI_TUITU_Prefab(Clone)/m_kGrid/Level_1", "m_kRepeatBattle/m_btnNormalBattle"));
            Assert.True(kGame.ClickUntil("UI_TUITU_Prefab(Clone)/m_kRepeatBattle/m_btnNormalBattle", "UI_BUZHEN_Prefab(Clone)/m_kFightBtn"));
            Assert.True(kGame.ClickUntil("UI_BUZHEN_Prefab(Clone)/m_kFightBtn", "UI_BUZHEN_Prefab(Clone)/m_kFriendPanel/m_kBtnOK"));
            Assert.True(kGame.ClickUntil("UI_BUZHEN_Prefab(Clone)/m_kFriendPanel/m_kBtnOK", "UI_BATTLEFIELD_prefab(Clone)"));
            strDir = kGame.m_strDataDir;
        }
        PlayerState p = Player(kServer, "restart1");
        // The battle count is read before the resume, so the check below can show that continuing
        // hands out the same battle rather than starting another.
        int nBattles = kServer.Battles(p).m_nBattles;
        using (PlayerProcess kGame = new PlayerProcess(kServer, strDir, strUser: "restart1"))
        {
            Assert.True(kGame.ClickUntil("LVL_Start/m_kBtns/m_kBtnLogin", strBox + "m_confirmBtn"));
            Assert.True(kGame.ClickUntil(strBox + "m_confirmBtn", "UI_BATTLEFIELD_prefab(Clone)"));
        }
        lock (kServer.m_kLock)
        {
            Assert.Equal(nBattles, kServer.Battles(p).m_nBattles);
            Assert.NotNull(kServer.Battles(p).m_kLast);
        }
        using (PlayerProcess kGame = new PlayerProcess(kServer, strDir, strUser: "restart1"))
        {
            Assert.True(kGame.ClickUntil("LVL_Start/m_kBtns/m_kBtnLogin", strBox + "m_cancelBtn"));
            kGame.Type("click " + strBox + "m_cancelBtn");
            Assert.True(kGame.WaitFor("UI_MAIN_Prefab(Clone)/m_kBtnTroop", "show"));
            // The server clears the pending battle on its own thread after the cancel, so the
            // check polls under the lock for up to 10000 ms.
            Assert.True(SpinWait.SpinUntil(() => { lock (kServer.m_kLock) return kServer.Battles(p).m_kLast == null; }, 10000));
        }
    }
}
