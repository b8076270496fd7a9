/*
 * Runs each sample start script in a fresh Player with console output captured, and checks what it
 * prints or creates. A second class checks that the shared game from the City fixture stays single
 * when another GameCreate is added. Run swaps Console.Out for a StringWriter, starts the named
 * entry and steps the frames. It then lets an optional callback step more frames or inspect
 * objects while output is still captured, and restores the old writer in finally. Tests in the
 * assembly run one at a time, since Console.Out and the game's singletons are process-wide.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
    /// <summary>
    /// Returns everything written to the console from the start to the end of kAfter. kAfter gets
    /// the same writer, so it can read output mid-run, as the coroutine test does after 32 more
    /// frames.
    /// </summary>
    static string Run(string strStart, int nFrames, Action<Player, StringWriter> kAfter = null)
    {
        TextWriter kOld = Console.Out;
        StringWriter kOut = new StringWriter();
        Console.SetOut(kOut);
        try
        {
            Player kPlayer = new Player();
            kPlayer.Start(strStart);
            kPlayer.RunFrames(nFrames);
            if (kAfter != null)
            {
                kAfter(kPlayer, kOut);
            }
        }
        finally
        {
            // Restored in finally so that a failing assertion inside kAfter does not leave later
            // tests writing into this writer.
            Console.SetOut(kOld);
        }
        return kOut.ToString();
    }

    [Fact]
    public void HelloWorldPrints()
    {
        Assert.Contains("hello world 世界", Run("HelloWorld", 1));
    }

    [Fact]
    public void CallLuaFunctionPrintsItsMessageThenTheAnswer()
    {
        string[] kLines = Lines(Run("CallLuaFunction", 1));
        // Finds the message line, then expects the answer on the very next line, so anything
        // printed between the two fails the test.
        int nMsg = Array.IndexOf(kLines, "I called a lua function!");
        Assert.True(nMsg >= 0);
        Assert.Equal("42", kLines[nMsg + 1]);
    }

    [Fact]
    public void ScriptsFromFileRunsItsTextAsset()
    {
        Assert.Contains("script from file", Run("ScriptsFromFile", 1));
    }

    [Fact]
    public void LuaCoroutinesPrintsFibonacciASecondApartAndExitsOnce()
    {
        string[] kLines = null;
        int nAfterOneSecond = 0;
        Run("LuaCoroutines", 1, (kPlayer, kOut) =>
        {
            kPlayer.RunFrames(32);
            // After 1 + 32 frames exactly two numbers must be out (0 and 1). Non-numeric lines
            // such as the exit text do not parse and are not counted.
            nAfterOneSecond = Lines(kOut.ToString()).Count(l => int.TryParse(l, out _));
            // 400 more frames give the whole sequence time to finish; the exit text must then
            // appear exactly once.
            kPlayer.RunFrames(400);
            kLines = Lines(kOut.ToString());
        });
        Assert.Equal(2, nAfterOneSecond);
        Assert.Equal(new[] { 0, 1, 1, 2, 3, 5, 8, 13, 21, 34, 55 },
            kLines.Where(l => int.TryParse(l, out _)).Select(int.Parse).ToArray());
        Assert.Single(kLines.Where(l => l == "Coroutine has exited."));
    }

    [Fact]
    public void CreateGameObjectMakesTheScriptsObject()
    {
        Run("CreateGameObject", 1, (kPlayer, kOut) =>
        {
            GameObject kObj = GameObject.Find("NewObj");
            Assert.NotNull(kObj);
            Assert.NotNull(kObj.GetComponent<ParticleSystem>());
        });
    }

    static string[] Lines(string strText)
    {
        // Splits on \n and strips a trailing \r, so Windows and Unix line ends compare the same.
        return strText.Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
    }
}

/// <summary>The game's start, on the one game of the test process (singletons live as long as the process).</summary>
[Collection("City")]
public class GameStartTests
{
    readonly City m_kCity;

    public GameStartTests(City kCity)
    {
        m_kCity = kCity;
        // The City fixture and its game are shared by the classes of the City collection, so each
        // test first returns to the home screen.
        kCity.Home();
    }

    [Fact]
    public void StartMakesOneGameThatSurvivesASecondGameCreate()
    {
        Game kGame = Game.Instance();
        Assert.NotNull(kGame);
        // A second GameCreate in the scene must not replace the running Game. After three frames
        // the instance must be the same, and only one engine object may carry a Game component.
        new GameObject("second").AddComponent<GameCreate>();
        m_kCity.m_kPlayer.RunFrames(3);
        Assert.Same(kGame, Game.Instance());
        Assert.Single(EngineHost.AllObjects(), o => o.GetComponent<Game>() != null);
    }
}
