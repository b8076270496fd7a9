// Stand-in for Unity's player loop and Time; EngineHost is the host's hook (not Unity API) that runs frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        internal static int s_nFrame;
        internal static float s_fDelta;

        public static float time
        {
            get { return (float)EngineHost.s_dTime; }
        }

        public static float deltaTime
        {
            get { return s_fDelta; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)EngineHost.s_dReal; }
        }

        public static int frameCount
        {
            get { return s_nFrame; }
        }

        /// <summary>
        /// Any value is accepted here, including negatives, unlike Unity, which only allows a time
        /// scale from 0 to 100.
        /// </summary>
        public static float timeScale { get; set; } = 1f;
    }

    public static class EngineHost
    {
        internal static readonly List<GameObject> s_kRoots = new List<GameObject>();
        internal static readonly HashSet<GameObject> s_kKeep = new HashSet<GameObject>();
        internal static readonly List<Object> s_kPendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> s_kRoutines = new List<Coroutine>();
        internal static readonly List<MonoBehaviour> s_kInvokers = new List<MonoBehaviour>();
        static readonly Dictionary<string, Type> s_kTypes = new Dictionary<string, Type>();
        internal static double s_dTime;
        internal static double s_dReal;

        public static string SceneName { get; set; } = "";

        public static void RunFrame(float fDeltaTime)
        {
            WWW.AwaitPending();
            Time.s_nFrame++;
            Time.s_fDelta = fDeltaTime * Time.timeScale;
            s_dTime += Time.s_fDelta;
            s_dReal += fDeltaTime;
            for (int i = 0; i < 50; i++)
            {
                List<MonoBehaviour> kNew = Live().Where(mb => !mb.m_bStarted).ToList();
                if (kNew.Count == 0)
                {
                    break;
                }
                foreach (MonoBehaviour mb in kNew)
                {
                    if (Runs(mb) && !mb.m_bStarted)
                    {
                        mb.m_bStarted = true;
                        Messages.Call(mb, "Start");
                    }
                }
            }
            // No FixedUpdate is ever sent in this frame loop, unlike Unity's player loop, which
            // calls FixedUpdate on its fixed time step before Update.
            Send("Update");
            foreach (MonoBehaviour mb in s_kInvokers.ToArray())
            {
                if (!mb.RunInvokes())
                {
                    s_kInvokers.Remove(mb);
                }
            }
            StepRoutines(false);
            Send("LateUpdate");
            // OnGUI goes out only once per frame here, whereas Unity calls it several times a
            // frame, once for each GUI event such as layout and repaint.
            Send("OnGUI");
            StepRoutines(true);
            while (s_kPendingDestroy.Count > 0)
            {
                Object[] kDue = s_kPendingDestroy.ToArray();
                s_kPendingDestroy.Clear();
                foreach (Object o in kDue)
                {
                    DestroyNow(o);
                }
            }
        }

        public static void Reset()
        {
            foreach (GameObject kGo in s_kRoots.ToArray())
            {
                DestroyNow(kGo);
            }
            s_kRoots.Clear();
            s_kKeep.Clear();
            s_kPendingDestroy.Clear();
            s_kRoutines.Clear();
            s_kInvokers.Clear();
            s_dTime = 0;
            s_dReal = 0;
            Time.s_nFrame = 0;
            Time.s_fDelta = 0f;
            Time.timeScale = 1f;
            SceneName = "";
        }

        // Loading a level: the scene's name changes and what is not DontDestroyOnLoad goes.
        internal static void LoadLevel(string strName)
        {
            SceneName = strName;
            foreach (GameObject kGo in s_kRoots.ToArray())
            {
                if (!s_kKeep.Contains(kGo))
                {
                    Object.Destroy(kGo);
                }
            }
        }

        public static List<GameObject> AllObjects()
        {
            List<GameObject> kList = s_kRoots.Where(g => !g.m_bDestroyed).ToList();
            for (int i = 0; i < kList.Count; i++)
            {
                foreach (Transform t in kList[i].transform.m_kChildren)
                {
                    kList.Add(t.gameObject);
                }
            }
            return kList;
        }

        static bool Runs(MonoBehaviour mb)
        {
            return !mb.m_bDestroyed && mb.m_bEnabled && mb.m_bAwoken && mb.gameObject.activeInHierarchy;
        }

        static List<MonoBehaviour> Live()
        {
            List<MonoBehaviour> kList = new List<MonoBehaviour>();
            Stack<GameObject> kStack = new Stack<GameObject>(s_kRoots.AsEnumerable().Reverse());
            while (kStack.Count > 0)
            {
                GameObject g = kStack.Pop();
                if (!g.m_bActive || g.m_bDestroyed)
                {
                    continue;
                }
                foreach (Component c in g.m_kComponents)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && mb.m_bEnabled && mb.m_bAwoken)
                    {
                        kList.Add(mb);
                    }
                }
                for (int i = g.transform.m_kChildren.Count - 1; i >= 0; i--)
                {
                    kStack.Push(g.transform.m_kChildren[i].gameObject);
                }
            }
            return kList;
        }

        static void Send(string strMessage)
        {
            foreach (MonoBehaviour mb in Live())
            {
                if (mb.m_bStarted && Runs(mb))
                {
                    Messages.Call(mb, strMessage);
                }
            }
        }

        static void StepRoutines(bool bEndOfFrame)
        {
            foreach (Coroutine c in s_kRoutines.ToArray())
            {
                if (c.m_bDone)
                {
                    continue;
                }
                if (c.m_kOwner.m_bDestroyed || !c.m_kOwner.gameObject.activeInHierarchy)
                {
                    c.m_bDone = true;
                    s_kRoutines.Remove(c);
                }
                else if (c.Ready(bEndOfFrame))
                {
                    c.Step();
                }
            }
        }

        internal static void AddRoot(GameObject kGo)
        {
            if (kGo.m_bScene)
            {
                s_kRoots.Add(kGo);
            }
        }

        internal static List<GameObject> Subtree(GameObject kGo)
        {
            List<GameObject> kList = new List<GameObject>();
            AddSubtree(kGo, kList);
            return kList;
        }

        static void AddSubtree(GameObject kGo, List<GameObject> kList)
        {
            kList.Add(kGo);
            foreach (Transform t in kGo.transform.m_kChildren.ToArray())
            {
                AddSubtree(t.gameObject, kList);
            }
        }

        internal static List<KeyValuePair<GameObject, bool>> ActiveStates(GameObject kGo)
        {
            return Subtree(kGo).Select(g => new KeyValuePair<GameObject, bool>(g, g.activeInHierarchy)).ToList();
        }

        // Sends Awake/OnEnable or OnDisable to the objects whose activeInHierarchy changed.
        internal static void ApplyActiveStates(List<KeyValuePair<GameObject, bool>> kBefore)
        {
            foreach (KeyValuePair<GameObject, bool> k in kBefore)
            {
                GameObject g = k.Key;
                if (!g.m_bScene || g.m_bDestroyed || g.activeInHierarchy == k.Value)
                {
                    continue;
                }
                foreach (MonoBehaviour mb in g.m_kComponents.OfType<MonoBehaviour>().ToArray())
                {
                    if (k.Value)
                    {
                        if (mb.m_bAwoken && mb.m_bEnabled)
                        {
                            Messages.Call(mb, "OnDisable");
                        }
                        mb.StopAllCoroutines();
                    }
                    else
                    {
                        Wake(mb);
                    }
                }
            }
        }

        internal static void Activate(GameObject kGo)
        {
            ApplyActiveStates(Subtree(kGo).Select(g => new KeyValuePair<GameObject, bool>(g, false)).ToList());
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_bAwoken)
            {
                mb.m_bAwoken = true;
                Messages.Call(mb, "Awake");
            }
            if (mb.m_bEnabled && !mb.m_bDestroyed && mb.gameObject.activeInHierarchy)
            {
                Messages.Call(mb, "OnEnable");
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (!Object.Alive(o))
            {
                return;
            }
            GameObject kGo = o as GameObject;
            if (kGo != null)
            {
                List<KeyValuePair<GameObject, bool>> kNodes = ActiveStates(kGo);
                foreach (KeyValuePair<GameObject, bool> k in kNodes)
                {
                    foreach (MonoBehaviour mb in k.Key.m_kComponents.OfType<MonoBehaviour>().ToArray())
                    {
                        if (k.Value && k.Key.m_bScene && mb.m_bAwoken && mb.m_bEnabled)
                        {
                            Messages.Call(mb, "OnDisable");
                        }
                    }
                }
                foreach (KeyValuePair<GameObject, bool> k in kNodes)
                {
                    foreach (MonoBehaviour mb in k.Key.m_kComponents.OfType<MonoBehaviour>().ToArray())
                    {
                        if (k.Key.m_bScene && mb.m_bAwoken)
                        {
                            Messages.Call(mb, "OnDestroy");
                        }
                    }
                }
                Transform p = kGo.transform.m_kParent;
                if (ReferenceEquals(p, null))
                {
                    s_kRoots.Remove(kGo);
                    s_kKeep.Remove(kGo);
                }
                else
                {
                    p.m_kChildren.Remove(kGo.transform);
                    kGo.transform.m_kParent = null;
                }
                foreach (KeyValuePair<GameObject, bool> k in kNodes)
                {
                    k.Key.m_bDestroyed = true;
                    foreach (Component c in k.Key.m_kComponents)
                    {
                        Kill(c);
                    }
                }
                return;
            }
            Component kComp = o as Component;
            if (kComp is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
                return;
            }
            MonoBehaviour kMb = o as MonoBehaviour;
            if (kMb != null && kMb.m_bAwoken && kMb.gameObject.m_bScene)
            {
                if (kMb.m_bEnabled && kMb.gameObject.activeInHierarchy)
                {
                    Messages.Call(kMb, "OnDisable");
                }
                Messages.Call(kMb, "OnDestroy");
            }
            if (kComp != null)
            {
                kComp.gameObject.m_kComponents.Remove(kComp);
                Kill(kComp);
            }
            o.m_bDestroyed = true;
        }

        static void Kill(Component c)
        {
            c.m_bDestroyed = true;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                mb.StopAllCoroutines();
                mb.m_kInvokes.Clear();
            }
        }

        internal static Type FindType(string strName)
        {
            Type t;
            if (s_kTypes.TryGetValue(strName, out t))
            {
                return t;
            }
            foreach (Assembly kLoaded in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (AssemblyName n in kLoaded.GetReferencedAssemblies())
                {
                    try
                    {
                        Assembly.Load(n);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] kTypes;
                try
                {
                    kTypes = a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    kTypes = e.Types.Where(x => x != null).ToArray();
                }
                t = kTypes.FirstOrDefault(x => (x.Name == strName || x.FullName == strName) && typeof(Component).IsAssignableFrom(x));
                if (t != null)
                {
                    s_kTypes[strName] = t;
                    return t;
                }
            }
            return null;
        }
    }
}
