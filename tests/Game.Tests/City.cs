using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>The program started in the test's process (stubs/Player's start), logged in as a new player, its first card picked, standing in the city; tests of the features after log-in share it.</summary>
public sealed class City : IDisposable
{
    public const string ms_strAccount = "city";
    public readonly GameServer m_kServer;
    public readonly Player m_kPlayer = new Player();
    readonly StringWriter m_kOut = new StringWriter();
    readonly TextWriter m_kOldOut = Console.Out;

    public City()
    {
        m_kServer = LoginTests.Server();
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory("city").FullName);
        Environment.SetEnvironmentVariable("GAME_HOST_URL", m_kServer.HttpBase);
        Environment.SetEnvironmentVariable("GAME_SDK_USER", ms_strAccount);
        Console.SetOut(m_kOut);
        try
        {
            LogIn();
        }
        catch
        {
            Dispose();
            File.WriteAllText(Path.Combine(Environment.GetEnvironmentVariable("GAME_DATA_DIR"), "console.txt"), Output);
            throw;
        }
    }

    void LogIn()
    {
        m_kPlayer.Start("GameCreate");
        Assert.True(Until(() => Find("LVL_Start/m_kBtns/m_kBtnLogin") != null && Output.Contains("UILoginReceiver.cs")));
        Assert.True(Until(() => { Click("LVL_Start/m_kBtns/m_kBtnLogin"); return Find("LVL_CharCreate/m_kBtnChar0") != null; }));
        Assert.True(Until(() => { Click("LVL_CharCreate/m_kBtnChar0"); return Find("LVL_CharCreate/m_kCharName") != null; }));
        Type("LVL_CharCreate/m_kCharName", "CityHero");
        Click("LVL_CharCreate/m_kBtnNameInputOK");
        // A new player picks the first card in the city (CityNetTests checks it).
        Assert.True(Until(() => EngineHost.SceneName == "LVL_Jinzhou" && Click("UI_PICK_FIRST_CARD_Prefab(Clone)/m_kBtnChar0")
            && Find("UI_PICK_FIRST_CARD_Prefab(Clone)/m_kConfirmPanel/m_kCardDummy") is GameObject kDummy && kDummy.transform.childCount > 0));
        Click("UI_PICK_FIRST_CARD_Prefab(Clone)/m_kConfirmPanel/m_kBtnCharSelectOK");
        Assert.True(Until(() => Singleton<SYSCardSystem>.Instance().GetAllCardGuid().Count == 1));
        Home();
    }

    /// <summary>Closes the message boxes and screens that earlier tests left, down to the main screen.</summary>
    public void Home()
    {
        UIManager kUI = UIManager.Instance();
        Assert.True(Until(() =>
        {
            kUI.CloseUI(kUI.GetStackTopUIType());
            Click("UI_MessageBox_Prefab(Clone)/m_Button");
            return kUI.GetStackTopUIType() == FULLSCREENUI.No_UI && kUI.IsUIOpen(FULLSCREENUI.UI_MAIN) && Find("UI_MessageBox_Prefab(Clone)") == null;
        }, 10), Show());
    }

    /// <summary>Ends a guide as its last step does (CS_FINISH_GUIDE), until the game counts it finished.</summary>
    public void FinishGuide(GUIDE_TYPE eGuide)
    {
        Game.Instance().GetNetMsgSender().Send(new sanguoprotocol.CSFinishGuide { prototype = 301, eGuideType = (int)eGuide }, ProtocolType.CS_FINISH_GUIDE);
        Assert.True(Until(() => PlayerData.Instance().IsGuideFinish((int)eGuide)));
    }

    /// <summary>Takes the player past story step 70, the main screen's lessons done, where the shop and nearby-players buttons show.</summary>
    public void PastStep70()
    {
        lock (m_kServer.m_kLock)
        {
            State.m_kTasks.finishedtaskid = Math.Max(State.m_kTasks.finishedtaskid, 80);
            foreach (GUIDE_TYPE e in new[] { GUIDE_TYPE.GT_BUDUI, GUIDE_TYPE.GT_WEAPON, GUIDE_TYPE.GT_ADVANCE, GUIDE_TYPE.GT_SiShengShi, GUIDE_TYPE.GT_UPGRADE })
            {
                State.m_kGuide.nGuideData |= 1L << (int)e;
            }
        }
        Game.Instance().GetNetMsgSender().Send(new sanguoprotocol.CSFinishGuide { prototype = 301, eGuideType = (int)GUIDE_TYPE.GT_BUDUI }, ProtocolType.CS_FINISH_GUIDE);
        Game.Instance().GetNetMsgSender().Send(new sanguoprotocol.CSTaskFinished(), ProtocolType.CS_TASK_FINISHED);
    }

    /// <summary>Clicks the main screen's unlock if one plays (the new button's copy, from the middle to its place, then once more there); the copy's name, or null.</summary>
    public string ClickUnlock()
    {
        GameObject kPanel = Find("UI_MAIN_Prefab(Clone)/m_kUnlockPanel");
        if (kPanel == null || kPanel.transform.childCount == 0)
        {
            return null;
        }
        string strCopy = kPanel.transform.GetChild(0).name;
        Click("UI_MAIN_Prefab(Clone)/m_kUnlockPanel/" + strCopy);
        return strCopy;
    }

    /// <summary>The server's state of this player.</summary>
    public PlayerState State
    {
        get
        {
            lock (m_kServer.m_kLock)
            {
                return m_kServer.m_kPlayers.Values.First(p => p.m_strAccount == ms_strAccount);
            }
        }
    }

    /// <summary>All that the program printed so far.</summary>
    public string Output
    {
        get { return m_kOut.ToString(); }
    }

    /// <summary>Runs frames (the network answers between them) until the condition holds; false after the time is up.</summary>
    public bool Until(Func<bool> kCondition, int nSeconds = 30)
    {
        DateTime kEnd = DateTime.Now.AddSeconds(nSeconds);
        while (DateTime.Now < kEnd)
        {
            m_kPlayer.RunFrames(1);
            if (kCondition())
            {
                return true;
            }
            Thread.Sleep(5);
        }
        return false;
    }

    /// <summary>Runs frames until the condition holds of this player's state on the server, read under the server's lock.</summary>
    public bool UntilServer(Func<PlayerState, bool> kCondition)
    {
        return Until(() =>
        {
            lock (m_kServer.m_kLock)
            {
                return kCondition(State);
            }
        });
    }

    /// <summary>Runs frames for a while (for answers that must not come).</summary>
    public void Wait(float fSeconds)
    {
        Until(() => false, 0);
        DateTime kEnd = DateTime.Now.AddSeconds(fSeconds);
        while (DateTime.Now < kEnd)
        {
            m_kPlayer.RunFrames(1);
            Thread.Sleep(5);
        }
    }

    /// <summary>The object at a path as `show` prints it.</summary>
    public GameObject Find(string strPath)
    {
        return Player.Find(strPath);
    }

    /// <summary>The click the player types: false when there is no such object.</summary>
    public bool Click(string strPath)
    {
        StringWriter kOut = new StringWriter();
        m_kPlayer.Execute("click " + strPath, kOut);
        m_kPlayer.RunFrames(1);
        return kOut.ToString().Length == 0;
    }

    public void Type(string strPath, string strText)
    {
        m_kPlayer.Execute("type " + strPath + " " + strText, m_kOut);
    }

    /// <summary>The active objects and labels, as `show` prints them.</summary>
    public string Show()
    {
        StringWriter kOut = new StringWriter();
        m_kPlayer.Show(kOut);
        return kOut.ToString();
    }

    public void Dispose()
    {
        if (Game.Instance() != null)
        {
            Game.Instance().Disconnect();
        }
        Console.SetOut(m_kOldOut);
        EngineHost.Reset();
    }
}

[CollectionDefinition("City")]
public class CityCollection : ICollectionFixture<City>
{
}
