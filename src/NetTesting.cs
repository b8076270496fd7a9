/*
 * An on-screen test panel that repeatedly downloads a URL. OnGUI edits the URL and limits; the
 * Testing button resets state and calls Run, which starts handleLimit concurrent Visit downloads
 * and counts the round. When every download of a round succeeds, the next round starts, until
 * round reaches roundLimit and the run finishes. Failures are recorded in progressState and listed
 * under the status label.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NetTesting : MonoBehaviour
{
    [SerializeField]
    private int handleLimit = 2;
    [SerializeField]
    private String url = "http://www.baidu.com";
    [SerializeField]
    private int roundLimit = 10;
    private string strHandleLimit = "10";
    private string strRoundLimit = "10";
    private int round = 0;
    private int currentSuccessHandle = 0;
    private bool bRunning = false;
    private List<string> progressState = new List<string>(); 

	public NetTesting()
	{
	}

    private void Run()
    {
        Debug.LogWarning(String.Format("Run. Round: {0}", round));
        currentSuccessHandle = 0;
        // round increments after the downloads start, so it is 1 during the first round.
        for (int i = 0; i < handleLimit; i++)
        {
            StartCoroutine(Visit(i));    
        }
        ++round;
    }

    private IEnumerator Visit(int idx)
    {
        WWW handle = new WWW(this.url);
        yield return handle;
        if (String.IsNullOrEmpty(handle.error))
        {
            Debug.Log(String.Format("Download Success. idx: {0}", idx));
            ++currentSuccessHandle;
            // A failed download never counts, so the next round starts only when all handleLimit
            // downloads succeed. With roundLimit 10, rounds 1 to 10 run, and completing the tenth
            // marks Finished.
            if (round < roundLimit)
            {
                if (handleLimit == currentSuccessHandle)
                {
                    Run();
                }
            }
            else if (round == roundLimit)
            {
                if (handleLimit == currentSuccessHandle)
                {
                    string state = "Finished.";
                    Debug.LogError(state);
                    progressState.Add(state);
                    bRunning = false;
                }
            }
        }
        else
        {
            string state = String.Format("Download failure. Round: {0}, idx: {1}, Content: {2}", round, idx, handle.error);
            Debug.LogError(state);
            progressState.Add(state);
        }
    }

    private void OnGUI()
    {
        GUILayout.Label("-----------------------------------------------");
        GUILayout.Label("URL");
        this.url = GUILayout.TextField(url);

        GUILayout.Label("-----------------------------------------------");
        GUILayout.Label("Handle Limit");
        this.strHandleLimit = GUILayout.TextField(this.strHandleLimit);

        GUILayout.Label("-----------------------------------------------");
        GUILayout.Label("Round Limit");
        this.strRoundLimit = GUILayout.TextField(strRoundLimit);

        GUILayout.Label("-----------------------------------------------");

        int nValue;
        // Parsed text overwrites the serialized limits every frame, so the inspector values of
        // handleLimit and roundLimit are replaced once OnGUI runs. Unparsable text keeps the last
        // value.
        if (int.TryParse(strHandleLimit, out nValue))
            handleLimit = nValue;
        if (int.TryParse(strRoundLimit, out nValue))
            roundLimit = nValue;

        if (GUILayout.Button("Testing"))
        {
            bRunning = true;
            progressState.Clear();
            currentSuccessHandle = 0;
            round = 0;
            Run();   
        }

        GUILayout.Label(bRunning? "Running..." : "Waiting");

        foreach(string state in progressState)
        {
            GUILayout.Label(state);
        }
    }
}
