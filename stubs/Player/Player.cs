// Stand-in for Unity's player: makes the first scene (GameCreate, or a named start component), runs the frame loop and takes typed lines.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
            // Every frame is given the fixed 1/30 s, however much time really passed, where
            // Unity's player measures each frame's time.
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
                // A click here is only these three messages sent to the one object, whereas NGUI's
                // UICamera also sends events such as OnHover and OnSelect.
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
                // The whole text is set at once, with no key events or submit, unlike typing into
                // a live NGUI input.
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

    public void Show(TextWriter kOut)
    {
        List<GameObject> kRoots = Siblings(null);
        foreach (GameObject kObj in EngineHost.AllObjects())
        {
            if (!Shown(kObj))
            {
                continue;
            }
            string strLine = PathOf(kObj, kRoots);
            UILabel kLabel = kObj.GetComponent<UILabel>();
            if (kLabel != null)
            {
                strLine += " \"" + kLabel.text + "\"";
            }
            kOut.WriteLine(strLine);
        }
    }

    /// <summary>The object at a path as `show` prints it: names from a root down, the n-th (from 2) of
    /// same-named shown siblings written NAME#n. The game's own GameObject.Find keeps the engine's way.</summary>
    public static GameObject Find(string strPath)
    {
        List<GameObject> kLevel = Siblings(null);
        GameObject kFound = null;
        foreach (string strPart in strPath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
        {
            string strName = strPart;
            int nHash = strPart.LastIndexOf('#');
            int nNth;
            if (nHash > 0 && int.TryParse(strPart.Substring(nHash + 1), out nNth) && nNth > 1)
            {
                strName = strPart.Substring(0, nHash);
            }
            else
            {
                nNth = 1;
            }
            kFound = kLevel.Where(g => g.name == strName).Skip(nNth - 1).FirstOrDefault();
            if (kFound == null)
            {
                return null;
            }
            kLevel = Siblings(kFound.transform);
        }
        return kFound;
    }

    static bool Shown(GameObject kObj)
    {
        return kObj != null && kObj.activeInHierarchy;
    }

    /// <summary>The shown children of a parent, or the shown roots.</summary>
    static List<GameObject> Siblings(Transform kParent)
    {
        List<GameObject> kList = new List<GameObject>();
        if (kParent == null)
        {
            kList.AddRange(EngineHost.AllObjects().Where(g => g.transform.parent == null && Shown(g)));
            return kList;
        }
        foreach (Transform t in kParent)
        {
            if (Shown(t.gameObject))
            {
                kList.Add(t.gameObject);
            }
        }
        return kList;
    }

    static string PathOf(GameObject kObj, List<GameObject> kRoots)
    {
        Transform kParent = kObj.transform.parent;
        List<GameObject> kSiblings = kParent == null ? kRoots : Siblings(kParent);
        int nNth = kSiblings.Where(g => g.name == kObj.name).ToList().IndexOf(kObj) + 1;
        string strName = nNth > 1 ? kObj.name + "#" + nNth : kObj.name;
        return kParent == null ? strName : PathOf(kParent.gameObject, kRoots) + "/" + strName;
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
