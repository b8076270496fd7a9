using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using Xunit;

/// <summary>The bundle update at start, and the tables, strings and ini read through the game's getters (issue 3).</summary>
[Collection("City")]
public class DataTests
{
    static int Cached(string strDataDir)
    {
        string strDir = Path.Combine(strDataDir, "Cache", "WWWCache");
        return Directory.Exists(strDir) ? Directory.GetFiles(strDir).Length : 0;
    }

    /// <summary>Raises a bundle's version in the list; its md5 and size become those of what the server now serves, unless bKeepMd5.</summary>
    static void Bump(string strBundles, string strKey, bool bKeepMd5)
    {
        string strList = Path.Combine(strBundles, strKey.StartsWith("Critical") ? "U.lst" : "Uab.lst");
        string[] kLines = File.ReadAllLines(strList);
        for (int i = 0; i < kLines.Length; ++i)
        {
            string[] kParts = kLines[i].Split('|');
            if (kParts[0] == strKey)
            {
                kParts[1] = (Convert.ToInt32(kParts[1], 16) + 1).ToString("x");
                if (!bKeepMd5)
                {
                    byte[] kZip = GameServer.Bundle(Path.Combine(strBundles, strKey));
                    kParts[2] = Convert.ToHexString(MD5.HashData(kZip)).ToLowerInvariant();
                    kParts[3] = kZip.Length.ToString("x");
                }
                kLines[i] = string.Join("|", kParts);
            }
        }
        File.WriteAllLines(strList, kLines);
    }

    [Fact]
    public void FirstStartDownloadsTheBundlesASecondNoneAndABadBundleIsRetriedFromItsBox()
    {
        GameServer kServer = LoginTests.Server();
        string strBundles = Directory.CreateTempSubdirectory("bundles").FullName;
        foreach (string f in Directory.GetFiles(GameServer.BundlesDir, "*", SearchOption.AllDirectories))
        {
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
                Assert.True(kGame.WaitFor("UILoginReceiver.cs"));
                strDataDir = kGame.m_strDataDir;
            }
            int nFirst = Cached(strDataDir);
            Assert.True(nFirst > 0);
            using (PlayerProcess kGame = new PlayerProcess(kServer, strDataDir))
            {
                Assert.True(kGame.WaitFor("UILoginReceiver.cs"));
                Assert.DoesNotContain(kGame.Lines, l => l.Contains("_SyncDownload"));
            }
            Assert.Equal(nFirst, Cached(strDataDir));

            // One bundle changed; one new in the list read after the strings, served broken until its retry box is up.
            File.AppendAllText(Path.Combine(strBundles, "INI/config/config.ini"), "TempURL=\n");
            Bump(strBundles, "INI/config", false);
            string strBad = Path.Combine(strBundles, "Critical/Extra.uab");
            Directory.CreateDirectory(Path.Combine(strBundles, "Critical/Extra"));
            File.WriteAllText(Path.Combine(strBundles, "Critical/Extra/extra.txt"), "extra");
            File.WriteAllText(Path.Combine(strBundles, "U.lst"), File.ReadAllLines(Path.Combine(strBundles, "Uab.lst"))[0].Replace("CSV/UTF8Strings", "Critical/Extra") + "\n");
            Bump(strBundles, "Critical/Extra", false);
            File.WriteAllText(strBad, "not a bundle");
            using (PlayerProcess kGame = new PlayerProcess(kServer, strDataDir))
            {
                Assert.True(kGame.WaitFor("m_kExternMsgBtn", "show", 90));
                Assert.DoesNotContain(kGame.Lines, l => l.Contains("UILoginReceiver.cs"));
                File.Delete(strBad);
                kGame.Type("click UI_MessageBox_Prefab(Clone)/m_kExternMsgBtn");
                Assert.True(kGame.WaitFor("UILoginReceiver.cs"));
                Assert.Contains(kGame.Lines, l => l.Contains("_DownloadUabsInList INI/config!"));
                Assert.Contains(kGame.Lines, l => l.Contains("_DownloadUabsInList Critical/Extra!"));
            }
            Assert.Equal(nFirst + 2, Cached(strDataDir));
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_BUNDLES_DIR", null);
        }
    }

    [Fact]
    public void ATableAStringAndAnIniValueAnswerThroughTheGamesGetters()
    {
        string strName;
        Assert.True(CSVCard.Instance().GetName(1, out strName));
        Assert.Equal("Spear Captain", strName);
        Assert.False(CSVCard.Instance().GetName(987654, out strName));
        Assert.Equal(string.Empty, strName);
        Assert.Equal("Checking for updates...", ConstString.Lan("InitializationDescUpdatingUabList"));
        string strCycle;
        Assert.True(Singleton<UT_IniConfigSystem>.Instance().Get("Database", "ReportCycle", out strCycle));
        Assert.Equal("50", strCycle);
        Assert.Equal(50, Singleton<BS_DataBase>.Instance().m_urlReportCycle);
    }

    [Fact]
    public void ABadRowEndsTheTablesLoadWithTheEarlierRowsKept()
    {
        string strDir = Directory.CreateTempSubdirectory("res").FullName;
        Directory.CreateDirectory(Path.Combine(strDir, "CSV"));
        string strText = "head\ntypes\nid,nType,strCardGroupName,n1,n2,n3,n4,n5,strDesc\n"
            + "1,1,a,0,0,0,0,0,d\n2,1,b,0,0,0,0,0,d\nthree,1,c,0,0,0,0,0,d\n4,1,e,0,0,0,0,0,d\n";
        File.WriteAllText(Path.Combine(strDir, "CSV", "CSVLoading.bytes"), new string(strText.Select(c => (char)(c ^ 0xFF)).ToArray()));
        Environment.SetEnvironmentVariable("GAME_RESOURCES_DIR", strDir);
        try
        {
            typeof(CSVLoading).GetField("_asset", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new AssetResource("CSV/CSVLoading"));
            CSVLoading kTable = (CSVLoading)Activator.CreateInstance(typeof(CSVLoading), true);
            Assert.Equal(new[] { 1, 2 }, kTable.m_kItems.Keys.OrderBy(k => k).ToArray());
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_RESOURCES_DIR", null);
        }
    }
}
