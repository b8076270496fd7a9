// Stand-in for Unity's player: makes the first scene (GameCreate, or a named start component), runs the frame loop and takes typed lines.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

public class Player
{
    public const float ms_fFrameTime = 1.0f / 30.0f;

    public GameObject m_kFirst;

    public static Type FindType(string strName)
    {
        foreach (var kAssembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            Type kType = kAssembly.GetType(strName);
            if (kType != null)
            {
                return kType;
            }
        }
        return null;
    }

    /// <summary>Makes the first scene: a start component's prefab under Resources/ if there is one, else an object holding that component.</summary>
    public void Start(string strComponent)
    {
        EngineHost.Reset();
        PlatformSdk.Install();
        GameObject kPrefab = Resources.Load(strComponent, typeof(GameObject)) as GameObject;
        if (kPrefab != null)
        {
            m_kFirst = (GameObject)UnityEngine.Object.Instantiate(kPrefab);
            m_kFirst.name = strComponent;
            return;
        }
        Type kType = FindType(strComponent) ?? typeof(GameCreate);
        m_kFirst = new GameObject(kType.Name);
        m_kFirst.AddComponent(kType);
    }

    public void RunFrames(int nFrames)
    {
        for (int i = 0; i < nFrames; ++i)
        {
            EngineHost.RunFrame(ms_fFrameTime);
        }
    }

    /// <summary>One typed line; false for quit.</summary>
    public bool Execute(string strLine, TextWriter kOut)
    {
        string[] kParts = strLine.Trim().Split(new[] { ' ' }, 3);
        switch (kParts[0])
        {
            case "quit":
                return false;
            case "click":
                // The path is the rest of the line: an object's name may hold a space.
                string strPath = kParts.Length > 1 ? strLine.Trim().Substring(kParts[0].Length).Trim() : "";
                GameObject kTarget = strPath.Length > 0 ? Find(strPath) : null;
                if (kTarget == null)
                {
                    kOut.WriteLine("no object " + strPath);
                    break;
                }
                kTarget.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
                kTarget.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
                kTarget.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                break;
            case "type":
                GameObject kInputObj = kParts.Length > 1 ? Find(kParts[1]) : null;
                UIInput kInput = kInputObj != null ? kInputObj.GetComponent<UIInput>() : null;
                if (kInput == null)
                {
                    kOut.WriteLine("no input " + (kParts.Length > 1 ? kParts[1] : ""));
                    break;
                }
                kInput.value = kParts.Length > 2 ? kParts[2] : string.Empty;
                break;
            case "show":
                Show(kOut);
                break;
            case "":
                break;
            default:
                kOut.WriteLine("commands: click PATH, type PATH TEXT, show, quit");
                break;
        }
        return true;
    }

    /// <summary>GameObject.Find, where one name in the path may end in #N: the N-th (from 0) active child of that name, for rows that share a name.</summary>
    static GameObject Find(string strPath)
    {
        int nHash = strPath.IndexOf('#');
        int nSlash = nHash < 0 ? -1 : strPath.LastIndexOf('/', nHash);
        int nEnd = nHash < 0 ? -1 : strPath.IndexOf('/', nHash);
        int nIndex;
        if (nSlash < 0 || !int.TryParse(strPath.Substring(nHash + 1, (nEnd < 0 ? strPath.Length : nEnd) - nHash - 1), out nIndex))
        {
            return GameObject.Find(strPath);
        }
        GameObject kParent = GameObject.Find(strPath.Substring(0, nSlash));
        string strName = strPath.Substring(nSlash + 1, nHash - nSlash - 1);
        for (int i = 0; kParent != null && i < kParent.transform.childCount; i++)
        {
            Transform t = kParent.transform.GetChild(i);
            if (t.name == strName && t.gameObject.activeInHierarchy && nIndex-- == 0)
            {
                Transform r = nEnd < 0 ? t : t.Find(strPath.Substring(nEnd + 1));
                return r != null && r.gameObject.activeInHierarchy ? r.gameObject : null;
            }
        }
        return null;
    }

    public void Show(TextWriter kOut)
    {
        foreach (GameObject kObj in EngineHost.AllObjects())
        {
            if (!kObj.activeInHierarchy)
            {
                continue;
            }
            string strLine = PathOf(kObj.transform);
            UILabel kLabel = kObj.GetComponent<UILabel>();
            if (kLabel != null)
            {
                strLine += " \"" + kLabel.text + "\"";
            }
            kOut.WriteLine(strLine);
        }
    }

    static string PathOf(Transform kTrans)
    {
        return kTrans.parent == null ? kTrans.name : PathOf(kTrans.parent) + "/" + kTrans.name;
    }

    public static int Main(string[] args)
    {
        GameServer.Start();
        Player kPlayer = new Player();
        kPlayer.Start(args.Length > 0 ? args[0] : "GameCreate");

        var kLines = new ConcurrentQueue<string>();
        var kReader = new Thread(() =>
        {
            string strLine;
            while ((strLine = Console.In.ReadLine()) != null)
            {
                kLines.Enqueue(strLine);
            }
        });
        kReader.IsBackground = true;
        kReader.Start();

        while (true)
        {
            kPlayer.RunFrames(1);
            string strCmd;
            while (kLines.TryDequeue(out strCmd))
            {
                if (!kPlayer.Execute(strCmd, Console.Out))
                {
                    return 0;
                }
            }
            Thread.Sleep((int)(ms_fFrameTime * 1000));
        }
    }
}
