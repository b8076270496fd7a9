/*
 * Checks the game's data path in three ways. A fresh start downloads the bundles listed in a
 * temporary copy of the server's bundle directory into the WWWCache, a second start reuses them,
 * and a changed bundle the host cannot serve raises a retry box. Other tests read a table, a
 * string and an ini value through the game's singletons, and check a power-tier limit on the troop
 * screen. The last one loads a hand-built table through the table class's non-public constructor,
 * with the resource directory pointed at a temporary folder. All tests share the "City"
 * collection, so xUnit runs them one after another with the other city tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

/// <summary>The bundle update at start, and the tables, strings and ini read through the game's getters and screens (issues 3 and 25).</summary>
[Collection("City")]
public class DataTests
{
    /// <summary>
    /// Counts the files in the data directory's Cache/WWWCache folder, the measure of what the game
    /// has saved. A missing folder counts as 0, so it can be called before any start.
    /// </summary>
    static int Cached(string strDataDir)
    {
        string strDir = Path.Combine(strDataDir, "Cache", "WWWCache");
        return Directory.Exists(strDir) ? Directory.GetFiles(strDir).Length : 0;
    }

    /// <summary>Raises a bundle's version in its list, so that a start fetches it again.</summary>
    static void Bump(string strBundles, string strList, string strKey)
    {
        string strPath = Path.Combine(strBundles, strList);
        string[] kLines = File.ReadAllLines(strPath);
        for (int i = 0; i < kLines.Length; ++i)
        {
            string[] kParts = kLines[i].Split('|');
            if (kParts[0] == strKey)
            {
                // The second field is read as hexadecimal, raised by one and written back in
                // lowercase hex: "a" becomes "b", "ff" becomes "100". Every line whose first field
                // equals the key is changed.
                kParts[1] = (Convert.ToInt32(kParts[1], 16) + 1).ToString("x");
                kLines[i] = string.Join("|", kParts);
            }
        }
        File.WriteAllLines(strPath, kLines);
    }

    [Fact]
    public void FirstStartDownloadsTheBundlesASecondNoneAndOneMissingOnTheHostIsRetriedFromItsBox()
    {
        GameServer kServer = LoginTests.Server();
        // The bundles are copied into a fresh temp directory and GAME_BUNDLES_DIR points there, so
        // the version bump and the folder move below only touch the copy.
        string strBundles = Directory.CreateTempSubdirectory("bundles").FullName;
        foreach (string f in Directory.GetFiles(GameServer.BundlesDir, "*", SearchOption.AllDirectories))
        {
            // Relative paths are kept, so subfolders such as CSV come through the copy in place.
            string strTo = Path.Combine(strBundles, Path.GetRelativePath(GameServer.BundlesDir, f));
            Directory.CreateDirectory(Path.GetDirectoryName(strTo));
            File.Copy(f, strTo);
        }
        Environment.SetEnvironmentVariable("GAME_BUNDLES_DIR", strBundles);
        try
        {
            string strDataDir;
            using (PlayerProcess kGame = new PlayerProcess(kServer))
            {
                // The list read after the string table shows its downloads' progress.
                int nAfter = File.ReadAllLines(Path.Combine(strBundles, "U.lst")).Count(l => l.Trim().Length > 0);
                // Waits for the game's show output to contain "/N (", where N is U.lst's count of
                // non-blank lines; twelve listed bundles give "/12 (".
                Assert.True(kGame.WaitFor("/" + nAfter + " (", "show"));
                // Only the format text before its first '{' is compared, since the rest is filled
                // with counts.
                Assert.Contains(kGame.Lines, l => l.Contains("m_kProgressLabel \"" + ConstString.InitializationDescUpdatingUab.Split('{')[0]));
                // UILoginReceiver.cs in the output marks that the start reached login. The data
                // directory is kept so the next two processes reuse the same cache.
                Assert.True(kGame.WaitFor("UILoginReceiver.cs"));
                strDataDir = kGame.m_strDataDir;
            }
            // The first start must cache at least one file; nFirst is the baseline for both later
            // counts.
            int nFirst = Cached(strDataDir);
            Assert.True(nFirst > 0);
            using (PlayerProcess kGame = new PlayerProcess(kServer, strDataDir))
            {
                Assert.True(kGame.WaitFor("UILoginReceiver.cs"));
                // Same data directory and unchanged versions: no _SyncDownload line may appear,
                // and the cache count must stay at nFirst.
                Assert.DoesNotContain(kGame.Lines, l => l.Contains("_SyncDownload"));
            }
            Assert.Equal(nFirst, Cached(strDataDir));

            // A table loaded after the string table changes, and the host has lost it until its retry box is up.
            string strTable = Path.Combine(strBundles, "CSV/CSVZhanliLevel"), strLost = strTable + ".lost";
            // Raising the version makes the game want the table again, while renaming its folder
            // to .lost leaves the host unable to serve it.
            Bump(strBundles, "U.lst", "CSV/CSVZhanliLevel");
            Directory.Move(strTable, strLost);
            using (PlayerProcess kGame = new PlayerProcess(kServer, strDataDir))
            {
                // Up to 90 seconds for the message box's retry button. By then the progress label
                // must show the failed-update format with 1 and 1, and login must not have been
                // reached.
                Assert.True(kGame.WaitFor("m_kExternMsgBtn", "show", 90));
                Assert.Contains(kGame.Lines, l => l.Contains("m_kProgressLabel \"" + string.Format(ConstString.InitializationDescUpdateUabFailed, 1, 1)));
                Assert.DoesNotContain(kGame.Lines, l => l.Contains("UILoginReceiver.cs"));
                // The folder is restored before the click, so the retry finds the table and the
                // start goes on to login, logging _DownloadUabsInList for that table.
                Directory.Move(strLost, strTable);
                kGame.Type("click UI_MessageBox_Prefab(Clone)/m_kExternMsgBtn");
                Assert.True(kGame.WaitFor("UILoginReceiver.cs"));
                Assert.Contains(kGame.Lines, l => l.Contains("_DownloadUabsInList CSV/CSVZhanliLevel!"));
            }
            // The retried table adds exactly one file to the cache.
            Assert.Equal(nFirst + 1, Cached(strDataDir));
        }
        finally
        {
            // Runs even when an assertion fails; a null value removes the variable, so later tests
            // fall back to the default bundle directory.
            Environment.SetEnvironmentVariable("GAME_BUNDLES_DIR", null);
        }
    }

    [Fact]
    public void ATableAStringAndAnIniValueAnswerThroughTheGamesGetters()
    {
        string strName;
        Assert.True(CSVCard.Instance().GetName(1, out strName));
        Assert.Equal("Spear Captain", strName);
        // An unknown id returns false and leaves the out name empty, not null.
        Assert.False(CSVCard.Instance().GetName(987654, out strName));
        Assert.Equal(string.Empty, strName);
        Assert.Equal("Checking for updates...", ConstString.Lan("InitializationDescUpdatingUabList"));
        string strCycle;
        // The ini returns the value as the string "50", and the database singleton's
        // m_urlReportCycle holds the same 50 as a number.
        Assert.True(Singleton<UT_IniConfigSystem>.Instance().Get("Database", "ReportCycle", out strCycle));
        Assert.Equal("50", strCycle);
        Assert.Equal(50, Singleton<BS_DataBase>.Instance().m_urlReportCycle);
    }

    /// <summary>A new player's main screen shows the title of its power tier (CSVZhanliLevel), whose troop limits keep plan 2 locked below the next tier.</summary>
    [Fact]
    public void TheMainScreenShowsThePowerTitleAndPlanTwoStaysLockedBelowItsTier()
    {
        // A new account, "tieruser", so the main screen shows the lowest tier's title, "Recruit".
        using (PlayerProcess kGame = new PlayerProcess(LoginTests.Server(), null, null, "tieruser"))
        {
            Assert.True(kGame.CreateCharacter("Tiered"));
            Assert.True(kGame.PickFirstCard("UI_MAIN_Prefab(Clone)/m_kPlayerName \"Recruit\""));
            kGame.Type("click UI_MAIN_Prefab(Clone)/m_kBtnTroop");
            // ClickUntil keeps clicking the second troop plan's tab until the message shows the
            // troop-limit format filled with 2 and 1500.
            Assert.True(kGame.ClickUntil("UI_BUDUI_Prefab(Clone)/m_kChangeTroopList1", "m_mainMessage \"" + string.Format(ConstString.UI_Budui_TroopLimit, 2, 1500) + "\""));
        }
    }

    [Fact]
    public void ABadRowEndsTheTablesLoadWithTheEarlierRowsKept()
    {
        string strDir = Directory.CreateTempSubdirectory("res").FullName;
        Directory.CreateDirectory(Path.Combine(strDir, "CSV"));
        // Three header lines, then four rows. The third row's id is "three", and the test expects
        // the load to stop there, keeping ids 1 and 2 and dropping 4.
        string strText = "head\ntypes\nid,nType,strCardGroupName,n1,n2,n3,n4,n5,strDesc\n"
            + "1,1,a,0,0,0,0,0,d\n2,1,b,0,0,0,0,0,d\nthree,1,c,0,0,0,0,0,d\n4,1,e,0,0,0,0,0,d\n";
        // The text is stored in CSV/CSVLoading.bytes with every character XORed with 0xFF.
        File.WriteAllText(Path.Combine(strDir, "CSV", "CSVLoading.bytes"), new string(strText.Select(c => (char)(c ^ 0xFF)).ToArray()));
        Environment.SetEnvironmentVariable("GAME_RESOURCES_DIR", strDir);
        try
        {
            // The private static _asset is set by reflection to an AssetResource for
            // CSV/CSVLoading, so the instance built next reads the file in the temp folder that
            // GAME_RESOURCES_DIR points to.
            typeof(CSVLoading).GetField("_asset", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new AssetResource("CSV/CSVLoading"));
            // Passing true lets Activator call the non-public constructor; its m_kItems is checked
            // right after, so the constructor is what fills the table.
            CSVLoading kTable = (CSVLoading)Activator.CreateInstance(typeof(CSVLoading), true);
            Assert.Equal(new[] { 1, 2 }, kTable.m_kItems.Keys.OrderBy(k => k).ToArray());
        }
        finally
        {
            // Removes the variable, even on failure, so other tests read the normal resources.
            Environment.SetEnvironmentVariable("GAME_RESOURCES_DIR", null);
        }
    }
}
