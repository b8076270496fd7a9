using System.IO;
using Xunit;

/// <summary>The bundle update at start (issue 3).</summary>
public class DataTests
{
    static int Cached(string strDataDir)
    {
        string strDir = Path.Combine(strDataDir, "Cache", "WWWCache");
        return Directory.Exists(strDir) ? Directory.GetFiles(strDir).Length : 0;
    }

    [Fact]
    public void FirstStartDownloadsTheBundlesAndASecondStartNone()
    {
        GameServer kServer = LoginTests.Server();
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
    }
}
