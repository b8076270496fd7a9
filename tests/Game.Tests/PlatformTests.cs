/*
 * Drives the running game through the shared City fixture to check the debug command helper, the
 * GTHttp queue, the statistics and push posts sent to the server, the LAN command input and web
 * image loading. Posts are read from the server's recorded list under its lock. The constructor
 * returns the city home because xUnit builds one instance per test. Tests that change global
 * state, the time scale or the server type, set it back before ending.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The debug console and the HTTP queue.</summary>
[Collection("City")]
public class PlatformTests
{
    const string ms_strHelper = "UI_CommandHelper_Prefab(Clone)/CmdPanel/";
    readonly City m_kCity;

    public PlatformTests(City kCity)
    {
        m_kCity = kCity;
        kCity.Home();
    }

    /// <summary>
    /// Types a line into the helper's input and presses Go; the click must find its button.
    /// </summary>
    void Command(string strLine)
    {
        m_kCity.Type(ms_strHelper + "Input", strLine);
        Assert.True(m_kCity.Click(ms_strHelper + "GoBtn"));
    }

    [Fact]
    public void TypedCommandsRunWithTheirArgumentsAndTooFewWordsRunNothing()
    {
        Game.Instance().OpenHelperLog();
        m_kCity.Wait(0.1f);
        // The swipe that opens the panel is the device's.
        Object.FindObjectOfType<CommandHelper>().CmdPanel.SetActive(true);
        Command("speed 0.5");
        Assert.Equal(0.5f, Time.timeScale);
        Command("speed");
        // Neither the bare word nor the capitalised name changes the time scale, as the later
        // check of 0.5 shows, and four arguments are too few to run the command.
        Command("Speed 3");
        Command("NoDebugInfoCmd 7 1.5 word 0");
        Assert.Equal(0.5f, Time.timeScale);
        Assert.DoesNotContain("NoDebugInfoCmd run successfully", m_kCity.Output);
        // With the fifth word the command runs, and the 0 is echoed as False.
        Command("NoDebugInfoCmd 7 1.5 word 0 1,2,3");
        Assert.Contains("NoDebugInfoCmd run successfully, the inputted parameters are: 7,1.5,word,False,", m_kCity.Output);
        // Resets the scale so later tests run at normal speed.
        Command("speed 1");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheHttpQueueServesUrgentFirstAndRetriesAFailedRequestThreeTimes()
    {
        string strBase = m_kCity.m_kServer.HttpBase;
        List<string> kDone = new List<string>();
        // Expected order: the first request finishes first and the urgent fourth overtakes the
        // second and third. The missing file reports last, after three retries, with success
        // false.
        GTHttp.Enqueue(strBase + "q.php?stat_type=1", (d, w) => kDone.Add(w.text), false);
        GTHttp.Enqueue(strBase + "missing.bin", (d, w) => kDone.Add("missing " + d.retryCount + " " + d.success), false);
        GTHttp.Enqueue(strBase + "q.php?stat_type=2", (d, w) => kDone.Add("2"), false);
        GTHttp.Enqueue(strBase + "q.php?stat_type=3", (d, w) => kDone.Add("3"), true);
        Assert.True(m_kCity.Until(() => kDone.Count == 4, 10));
        Assert.Equal(new[] { "ok", "3", "2", "missing 3 False" }, kDone);
    }
    string[] Posts(string strPart)
    {
        // The server adds posts from its own thread. The list is read under its lock and copied to
        // an array for use outside it.
        lock (m_kCity.m_kServer.m_kPosts)
        {
            return m_kCity.m_kServer.m_kPosts.Where(p => p.Contains(strPart)).ToArray();
        }
    }

    [Fact]
    public void ThePushIdTheBindAnsweredIsPostedWithThePlayerAtEnterGame()
    {
        string strId = Singleton<PushInterface>.Instance().PushData.PushUserId;
        Assert.False(string.IsNullOrEmpty(strId));
        // The trailing newline makes the user id match whole, not as the prefix of a longer id.
        Assert.Contains(Posts(GameServer.PushPath + "?device_type=0&"), p => p.Contains("&uid=" + PlayerData.Instance().GetPlayerID() + "&user_id=" + strId + "\n"));
    }

    [Fact]
    public void AServerBattleExceptionPostsTheBattleVerifyLog()
    {
        // The game event the server sends must make the client post a battle-verify log with the
        // player's uid, stat_info *R:*B: and a sign.
        m_kCity.m_kServer.SendTo(m_kCity.State, ProtocolType.SC_GAME_EVENT, new sanguoprotocol.GameEvent { eventtype = 36, intparam = { 7 } });
        string strLog = "stat_type=" + (int)EClientLogType.ECLT_BattleVerify + "&platform=";
        Assert.True(m_kCity.Until(() => Posts(strLog).Any(p => p.Contains("&uid=" + PlayerData.Instance().GetPlayerID() + "&stat_info=*R:*B:&sign=")), 10));
    }

    [Fact]
    public void TheLogInAndEachActivityPressPostTheirStatisticsInTheSession()
    {
        string[] kLogin = Posts("&TYPE=LoginSucess&");
        // The harness presses log-in until the next screen is up, so each answered press posts.
        Assert.StartsWith("statistics.php?stat_type=client&SESSN=", kLogin.Last());
        Assert.Contains("&DESC=" + PlayerData.Instance().GetPlayerID() + "&PLAT=", kLogin.Last());
        Assert.Contains("&ACNT=" + City.ms_strAccount + "&SERV=1&", kLogin.Last());
        // Split on '&', element 1 is the session pair, e.g.
        // statistics.php?stat_type=client&SESSN=42&TYPE=... gives SESSN=42.
        string strSession = kLogin.Last().Split('&')[1];
        // Counting first keeps the check independent of presses made by earlier tests. DESC
        // carries the running count, so the new post ends with nPresses + 1.
        int nPresses = Posts("&TYPE=ActivityEvent&").Length;
        Assert.True(m_kCity.Click("UI_MAIN_Prefab(Clone)/m_kActivityBtn2"));
        Assert.True(m_kCity.Until(() => Posts("&TYPE=ActivityEvent&").Length == nPresses + 1, 10));
        Assert.Contains("&" + strSession + "&", Posts("&TYPE=ActivityEvent&").Last());
        Assert.EndsWith("&DESC=" + (nPresses + 1) + "\n", Posts("&TYPE=ActivityEvent&").Last());
    }

    [Fact]
    public void OnALanServerTheMainScreensCommandInputSendsTheCommandWithThePlayerIdAfterQq()
    {
        ConnectInfo kServer = SYSServerSystem.Instance().GetSelectConnectInfo();
        // The command input is used with the selected server typed LAN; the finally block sets WAN
        // again whatever happens.
        kServer.m_iType = ConnectInfo.ms_iTypeLan;
        try
        {
            Assert.True(m_kCity.Click("UI_MAIN_Prefab(Clone)/m_kBtnCmd"));
            GameObject kInput = m_kCity.Find("UI_MAIN_Prefab(Clone)/m_kCmdInput");
            m_kCity.Type("UI_MAIN_Prefab(Clone)/m_kCmdInput", "qq additem 5");
            Assert.True(m_kCity.Click("UI_MAIN_Prefab(Clone)/m_kCmdInput/m_kConfirm"));
            uint nPlayer = PlayerData.Instance().GetPlayerID();
            // The server records the command as sender uid, qq, the player id, then the rest, e.g.
            // "<uid> qq 1234 additem 5".
            Assert.True(m_kCity.Until(() => { lock (m_kCity.m_kServer.m_kLock) { return m_kCity.m_kServer.m_kGmCommands.Contains(m_kCity.State.m_nUid + " qq " + nPlayer + " additem 5"); } }, 10));
            Assert.False(kInput.activeSelf);
        }
        finally
        {
            kServer.m_iType = ConnectInfo.ms_iTypeWan;
        }
    }

    [Fact]
    public void AWebImageLoadsIntoItsObjectsTexture()
    {
        GameObject kImage = new GameObject("WebImage");
        GetWebImage kWeb = kImage.AddComponent<GetWebImage>();
        // A 3x2 PNG.
        string strFile = System.IO.Path.Combine(System.Environment.GetEnvironmentVariable("GAME_DATA_DIR"), "web.png");
        System.IO.File.WriteAllBytes(strFile, System.Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAMAAAACCAIAAAASFvFNAAAAEElEQVR4nGP4z8AAQQxwFgBB0gX7h/C5SAAAAABJRU5ErkJggg=="));
        // The file URI lets the component load a local file the way it loads a web address. finish
        // is polled because the load completes over later frames.
        kWeb.url = new System.Uri(strFile).AbsoluteUri;
        Assert.True(m_kCity.Until(() => kWeb.finish, 10));
        Texture kTexture = kImage.GetComponent<UITexture>().material.mainTexture;
        Assert.Equal(3, kTexture.width);
        Assert.Equal(2, kTexture.height);
        Object.Destroy(kImage);
    }
}
