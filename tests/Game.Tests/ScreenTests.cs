/*
 * Checks UIManager's screen stack through the shared City fixture: full screens and overlays, the
 * confirm dialog, and settings that a second game process reads back. Each test first empties the
 * stack with Home, so screens left by earlier tests do not change the results.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The screens: UIManager's stack, the main city screen, dialogs, settings and guides.</summary>
[Collection("City")]
public class ScreenTests
{
    const string ms_strMain = "UI_MAIN_Prefab(Clone)";
    readonly City m_kCity;

    public ScreenTests(City kCity)
    {
        m_kCity = kCity;
        kCity.Home();
    }

    static UIManager UI
    {
        get { return UIManager.Instance(); }
    }

    /// <summary>Closes what other tests or the log-in left open, down to the main screen.</summary>
    void Home()
    {
        // One screen is closed per poll, so a stack of several unwinds over several polls within
        // the 10 seconds.
        Assert.True(m_kCity.Until(() =>
        {
            UI.CloseUI(UI.GetStackTopUIType());
            return UI.GetStackTopUIType() == FULLSCREENUI.No_UI && UI.IsUIOpen(FULLSCREENUI.UI_MAIN);
        }, 10));
    }

    [Fact]
    public void SettingsButtonOpensItsScreenOverTheCityAndItsExitClosesIt()
    {
        Home();
        Assert.True(m_kCity.Click(ms_strMain + "/m_kConfigBtn"));
        Assert.Equal(FULLSCREENUI.UI_CONFIG, UI.GetStackTopUIType());
        // A full screen replaces the main screen's object rather than covering it.
        Assert.Null(m_kCity.Find(ms_strMain));
        Assert.True(m_kCity.Click("UI_CONFIG_Prefab(Clone)/m_kExitBtn"));
        Assert.True(m_kCity.Until(() => m_kCity.Find(ms_strMain) != null, 5));
        Assert.False(UI.IsUIOpen(FULLSCREENUI.UI_CONFIG));
    }

    [Fact]
    public void ScreensStackOverTheMainScreenAndOverlaysKeepWhatIsBelowShown()
    {
        Home();
        GameObject kInfo = UI.ShowUI(FULLSCREENUI.UI_CHAR_INFO);
        // The true argument opens the prompt as an overlay, so the character screen under it stays
        // active.
        GameObject kPrompt = UI.ShowUI(FULLSCREENUI.UI_ACTIVITY_PROMPT, true);
        Assert.True(kInfo.activeSelf && kPrompt.activeSelf);
        Assert.False(UI.IsUIOpen(FULLSCREENUI.UI_MAIN));
        GameObject kConfig = UI.ShowConfigUI();
        // Showing an open screen again returns the existing object, not a second copy.
        Assert.Same(kConfig, UI.ShowUI(FULLSCREENUI.UI_CONFIG));
        Assert.Same(kConfig, UI.GetStackTopUIObj());
        Assert.False(kInfo.activeSelf || kPrompt.activeSelf);
        UI.CloseConfigUI();
        Assert.True(kInfo.activeSelf && kPrompt.activeSelf);
        UI.CloseUI(FULLSCREENUI.UI_CHAR_INFO);
        UI.CloseActivityOpen();
        // Closing finishes over frames, hence the wait before checking the stack.
        m_kCity.Wait(0.2f);
        Assert.Equal(FULLSCREENUI.No_UI, UI.GetStackTopUIType());
        Assert.True(UI.IsUIOpen(FULLSCREENUI.UI_MAIN));
    }

    [Fact]
    public void ConfirmDialogRunsItsConfirmOrItsCancelAndCloses()
    {
        Home();
        string strRan = "";
        // Each callback appends a word, so "yesno" shows that confirm and then cancel each ran
        // once.
        UI.ShowConfirmAskUI("sure?", () => strRan += "yes", () => strRan += "no");
        m_kCity.Wait(0.1f);
        Assert.Contains("\"sure?\"", m_kCity.Show());
        Assert.True(m_kCity.Click("UI_MessageBoxConfirm_Prefab(Clone)/m_confirmBtn"));
        UI.ShowConfirmAskUI("sure?", () => strRan += "yes", () => strRan += "no");
        m_kCity.Wait(0.1f);
        Assert.True(m_kCity.Click("UI_MessageBoxConfirm_Prefab(Clone)/m_cancelBtn"));
        m_kCity.Wait(0.1f);
        Assert.Equal("yesno", strRan);
        Assert.Null(m_kCity.Find("UI_MessageBoxConfirm_Prefab(Clone)"));
    }

    [Fact]
    public void SettingsAreReadBackAfterARestartAndLogOutReturnsToTheStart()
    {
        Home();
        Assert.True(m_kCity.Click(ms_strMain + "/m_kConfigBtn"));
        m_kCity.Wait(0.1f);
        // The sprite names below show the chosen states: low effect picked and the music switch
        // turned.
        Assert.True(m_kCity.Click("UI_CONFIG_Prefab(Clone)/m_kGameEffectLow"));
        Assert.True(m_kCity.Click("UI_CONFIG_Prefab(Clone)/m_kGameMusic"));
        Assert.Equal("ChooseButton01_Atlas", m_kCity.Find("UI_CONFIG_Prefab(Clone)/m_kEffectLowSprite").GetComponent<UISprite>().spriteName);
        Assert.Equal("SwitchButton02_Atlas", m_kCity.Find("UI_CONFIG_Prefab(Clone)/m_kGameMusicSprite").GetComponent<UISprite>().spriteName);
        UI.CloseConfigUI();

        // A second game process starts under its own user from a copy of PlayerPrefs.txt in a
        // fresh directory. Its closed-music label and the Quality: 1 line in its log must match
        // the settings chosen above.
        string strDir = Directory.CreateTempSubdirectory("screens").FullName;
        File.Copy(Path.Combine(Environment.GetEnvironmentVariable("GAME_DATA_DIR"), "PlayerPrefs.txt"), Path.Combine(strDir, "PlayerPrefs.txt"));
        using (PlayerProcess kGame = new PlayerProcess(m_kCity.m_kServer, strDir, strUser: "screens"))
        {
            Assert.True(kGame.CreateCharacter("Screens"));
            Assert.True(kGame.PickFirstCard(ms_strMain + "/m_kConfigBtn"));
            Assert.True(kGame.ClickUntil(ms_strMain + "/m_kConfigBtn", "UI_CONFIG_Prefab(Clone)/_musicConfig \"" + ConstString.Close + "\""));
            Assert.Contains(kGame.Lines, l => l.EndsWith(" Quality: 1"));
            // Logging out must bring that process back to the start screen's log-in button.
            Assert.True(kGame.ClickUntil("UI_CONFIG_Prefab(Clone)/m_kLogout", "LVL_Start/m_kBtns/m_kBtnLogin"));
            // A local disconnect is no lost connection: no notice.
            Assert.False(kGame.WaitFor("UI_MessageBoxConfirm_Prefab", "show", 2));
        }
    }
}
