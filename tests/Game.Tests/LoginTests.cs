using System;
using System.Linq;
using Xunit;

/// <summary>The log-in path against the game-server stand-in (issue 4).</summary>
public class LoginTests
{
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
            Assert.DoesNotContain(kGame.Lines, l => l.StartsWith("LVL_Start/m_kBtnDebug"));
            Assert.Equal("", Player(kServer, "login1").m_kUser.playername);

            Assert.True(kGame.ClickUntil("LVL_CharCreate/m_kBtnChar0", "LVL_CharCreate/m_kCharName"));
            kGame.Type("type LVL_CharCreate/m_kCharName x");
            kGame.Type("click LVL_CharCreate/m_kBtnNameInputOK");
            kGame.Type("type LVL_CharCreate/m_kCharName Hero One");
            kGame.Type("click LVL_CharCreate/m_kBtnNameInputOK");
            System.Threading.Thread.Sleep(2000);
            Assert.Equal("", Player(kServer, "login1").m_kUser.playername);
            kGame.Type("type LVL_CharCreate/m_kCharName HeroOne");
            kGame.Type("click LVL_CharCreate/m_kBtnNameInputOK");
            Assert.True(kGame.WaitFor("LVL_Jinzhou", "show"));
            Assert.Equal("HeroOne", Player(kServer, "login1").m_kUser.playername);

            kServer.CloseSessions();
            Assert.True(kGame.WaitFor("UI_MessageBoxConfirm_Prefab", "show"));
            Assert.Single(kGame.Lines, l => l.Contains("server closed"));
        }
    }

    [Fact]
    public void OnALanServerTheLoginScreenShowsDebugAndCommandAndTheCommandHelperOpens()
    {
        GameServer kServer = Server();
        Environment.SetEnvironmentVariable("GAME_SERVER_LAN", "1");
        try
        {
            using (PlayerProcess kGame = new PlayerProcess(kServer, strUser: "lan1"))
            {
                Assert.True(kGame.WaitFor("UILoginReceiver.cs"));
                Environment.SetEnvironmentVariable("GAME_SERVER_LAN", null);
                Assert.True(kGame.ClickUntil("LVL_Start/m_kBtnDebug", "LVL_Start/m_kPanelDebug/input"));
                Assert.True(kGame.ClickUntil("LVL_Start/m_kBtnCommand", "UI_CommandHelper_Prefab(Clone)/LogLabel"));
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_SERVER_LAN", null);
        }
    }
}
