using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The debug console and the HTTP queue (issue 18).</summary>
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
        Command("Speed 3");
        Command("NoDebugInfoCmd 7 1.5 word 0");
        Assert.Equal(0.5f, Time.timeScale);
        Assert.DoesNotContain("NoDebugInfoCmd run successfully", m_kCity.Output);
        Command("NoDebugInfoCmd 7 1.5 word 0 1,2,3");
        Assert.Contains("NoDebugInfoCmd run successfully, the inputted parameters are: 7,1.5,word,False,", m_kCity.Output);
        Command("speed 1");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheHttpQueueServesUrgentFirstAndRetriesAFailedRequestThreeTimes()
    {
        string strBase = m_kCity.m_kServer.HttpBase;
        List<string> kDone = new List<string>();
        GTHttp.Enqueue(strBase + "q.php?stat_type=1", (d, w) => kDone.Add(w.text), false);
        GTHttp.Enqueue(strBase + "missing.bin", (d, w) => kDone.Add("missing " + d.retryCount + " " + d.success), false);
        GTHttp.Enqueue(strBase + "q.php?stat_type=2", (d, w) => kDone.Add("2"), false);
        GTHttp.Enqueue(strBase + "q.php?stat_type=3", (d, w) => kDone.Add("3"), true);
        Assert.True(m_kCity.Until(() => kDone.Count == 4, 10));
        Assert.Equal(new[] { "ok", "3", "2", "missing 3 False" }, kDone);
    }
}
