using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

/// <summary>The program started as a person starts it (stubs/Player, own process), against a game-server stand-in in the test's process.</summary>
public sealed class PlayerProcess : IDisposable
{
    readonly Process m_kProc;
    readonly List<string> m_kLines = new List<string>();
    public readonly string m_strDataDir;

    public PlayerProcess(GameServer kServer, string strDataDir = null, string strStart = null, string strUser = "testuser")
    {
        m_strDataDir = strDataDir ?? Directory.CreateTempSubdirectory("game").FullName;
        ProcessStartInfo kInfo = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll") + (strStart != null ? " " + strStart : ""));
        kInfo.RedirectStandardInput = true;
        kInfo.RedirectStandardOutput = true;
        kInfo.RedirectStandardError = true;
        kInfo.WorkingDirectory = AppContext.BaseDirectory;
        kInfo.Environment["GAME_DATA_DIR"] = m_strDataDir;
        kInfo.Environment["GAME_SERVER_PORT"] = kServer.Port.ToString();
        kInfo.Environment["GAME_HOST_URL"] = kServer.HttpBase;
        kInfo.Environment["GAME_SDK_USER"] = strUser;
        m_kProc = Process.Start(kInfo);
        m_kProc.OutputDataReceived += (s, e) => { if (e.Data != null) lock (m_kLines) m_kLines.Add(e.Data); };
        m_kProc.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (m_kLines) m_kLines.Add(e.Data); };
        m_kProc.BeginOutputReadLine();
        m_kProc.BeginErrorReadLine();
    }

    public string[] Lines
    {
        get { lock (m_kLines) return m_kLines.ToArray(); }
    }

    /// <summary>Waits until a line printed from now on contains the text, typing the poll line (such as show) each half second; false after the time is up.</summary>
    public bool WaitFor(string strText, string strPoll = null, int nSeconds = 60)
    {
        int nFrom = Lines.Length;
        DateTime kEnd = DateTime.Now.AddSeconds(nSeconds);
        while (DateTime.Now < kEnd && !m_kProc.HasExited)
        {
            if (Lines.Skip(nFrom).Any(l => l.Contains(strText)))
            {
                return true;
            }
            if (strPoll != null)
            {
                Type(strPoll);
            }
            Thread.Sleep(500);
        }
        return Lines.Skip(nFrom).Any(l => l.Contains(strText));
    }

    /// <summary>Clicks until the text shows (a view may still be coming in).</summary>
    public bool ClickUntil(string strPath, string strText)
    {
        for (int i = 0; i < 20; i++)
        {
            Type("click " + strPath);
            if (WaitFor(strText, "show", 3))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>Logs in as a new player and sends the character's name (and an invite code); false when a screen on the way did not come.</summary>
    public bool CreateCharacter(string strName, string strInvite = null)
    {
        if (!WaitFor("UILoginReceiver.cs") || !ClickUntil("LVL_Start/m_kBtns/m_kBtnLogin", "LVL_CharCreate/m_kBtnChar0")
            || !ClickUntil("LVL_CharCreate/m_kBtnChar0", "LVL_CharCreate/m_kCharName"))
        {
            return false;
        }
        Type("type LVL_CharCreate/m_kCharName " + strName);
        if (strInvite != null)
        {
            Type("type LVL_CharCreate/m_kOBJInvite/m_kInvite " + strInvite);
        }
        Type("click LVL_CharCreate/m_kBtnNameInputOK");
        return true;
    }

    /// <summary>Picks the first card in the city, until the text shows.</summary>
    public bool PickFirstCard(string strThen)
    {
        return ClickUntil("UI_PICK_FIRST_CARD_Prefab(Clone)/m_kBtnChar0", "m_kCardDummy/")
            && ClickUntil("UI_PICK_FIRST_CARD_Prefab(Clone)/m_kConfirmPanel/m_kBtnCharSelectOK", strThen);
    }

    /// <summary>Draws five cards in the main screen's card shop (its second draw, for five); true once their show starts.</summary>
    public bool DrawFiveCards()
    {
        return ClickUntil("UI_MAIN_Prefab(Clone)/m_kBtnLottery", "UI_CARD_SHOP_Prefab(Clone)/m_kRightGrid/m_kRightBtnItem(Clone)#2")
            && ClickUntil("UI_CARD_SHOP_Prefab(Clone)/m_kRightGrid/m_kRightBtnItem(Clone)#2", "UI_Lottery_Mode_Prefab(Clone)/m_kGrid/Item5")
            && ClickUntil("UI_Lottery_Mode_Prefab(Clone)/m_kGrid/Item5", "UI_MessageBoxConfirm_Prefab(Clone)/m_confirmBtn")
            && ClickUntil("UI_MessageBoxConfirm_Prefab(Clone)/m_confirmBtn", "UI_FiveCards_Prefab(Clone)/m_kPanel/UI_LotteryCard_Prefab(Clone)/m_kSingleCardPanel/m_kLabelName");
    }

    public void Type(string strLine)
    {
        m_kProc.StandardInput.WriteLine(strLine);
        m_kProc.StandardInput.Flush();
    }

    public void Dispose()
    {
        File.WriteAllLines(Path.Combine(m_strDataDir, "console.txt"), Lines);
        if (!m_kProc.HasExited)
        {
            Type("quit");
            if (!m_kProc.WaitForExit(5000))
            {
                m_kProc.Kill(true);
            }
        }
    }
}
