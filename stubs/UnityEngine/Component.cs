// Stand-in for Unity's Component and Behaviour, and the reflection behind messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_kGameObject;

        public GameObject gameObject
        {
            get { return m_kGameObject; }
        }

        public Transform transform
        {
            get { return m_kGameObject.transform; }
        }

        public string tag
        {
            get { return m_kGameObject.tag; }
            set { m_kGameObject.tag = value; }
        }

        public Animation animation
        {
            get { return GetComponent<Animation>(); }
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public T GetComponent<T>()
        {
            return m_kGameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return m_kGameObject.GetComponent(type);
        }

        public Component GetComponent(string type)
        {
            return m_kGameObject.GetComponent(type);
        }

        public T GetComponentInChildren<T>()
        {
            return m_kGameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_kGameObject.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return m_kGameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public void SendMessage(string methodName)
        {
            m_kGameObject.SendMessage(methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            m_kGameObject.SendMessage(methodName, value);
        }

        public void SendMessageUpwards(string methodName)
        {
            m_kGameObject.SendMessageUpwards(methodName);
        }

        public void SendMessageUpwards(string methodName, object value)
        {
            m_kGameObject.SendMessageUpwards(methodName, value);
        }

        public void SendMessageUpwards(string methodName, SendMessageOptions options)
        {
            m_kGameObject.SendMessageUpwards(methodName, options);
        }
    }

    public class Behaviour : Component
    {
        internal bool m_bEnabled = true;

        public bool enabled
        {
            get { return m_bEnabled; }
            set
            {
                if (m_bEnabled == value)
                {
                    return;
                }
                m_bEnabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null && mb.m_bAwoken && !m_bDestroyed && m_kGameObject.m_bScene && m_kGameObject.activeInHierarchy)
                {
                    Messages.Call(mb, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    // Finds script methods by name (any visibility, class and bases) and calls them as Unity's messages.
    internal static class Messages
    {
        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_kCache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        internal static MethodInfo[] Find(Type t, string name)
        {
            Dictionary<string, MethodInfo[]> kByName;
            if (!s_kCache.TryGetValue(t, out kByName))
            {
                kByName = new Dictionary<string, MethodInfo[]>();
                s_kCache[t] = kByName;
            }
            MethodInfo[] kFound;
            if (!kByName.TryGetValue(name, out kFound))
            {
                List<MethodInfo> kList = new List<MethodInfo>();
                for (Type b = t; b != null && b != typeof(MonoBehaviour) && (b.Assembly != typeof(Object).Assembly || b.IsSubclassOf(typeof(MonoBehaviour))); b = b.BaseType)
                {
                    foreach (MethodInfo m in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                        {
                            kList.Add(m);
                        }
                    }
                }
                kFound = kList.ToArray();
                kByName[name] = kFound;
            }
            return kFound;
        }

        internal static bool Invoke(Component c, string name, object value, bool bHasValue)
        {
            MethodInfo kZero = null;
            MethodInfo kOne = null;
            foreach (MethodInfo m in Find(c.GetType(), name))
            {
                ParameterInfo[] p = m.GetParameters();
                if (p.Length == 0)
                {
                    kZero = kZero ?? m;
                }
                else if (kOne == null && (value == null ? !p[0].ParameterType.IsValueType || !bHasValue : p[0].ParameterType.IsInstanceOfType(value)))
                {
                    kOne = m;
                }
            }
            MethodInfo kCall = bHasValue ? kOne ?? kZero : kZero ?? kOne;
            if (kCall == null)
            {
                return false;
            }
            object[] kArgs = kCall.GetParameters().Length == 0 ? null : new object[] { value };
            try
            {
                object r = kCall.Invoke(c, kArgs);
                if (r is IEnumerator && c is MonoBehaviour)
                {
                    ((MonoBehaviour)c).StartCoroutine((IEnumerator)r);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static void Call(MonoBehaviour mb, string name)
        {
            Invoke(mb, name, null, false);
        }

        internal static bool SendTo(GameObject kGo, string name, object value, bool bHasValue)
        {
            bool bFound = false;
            if (!kGo.activeInHierarchy)
            {
                return false;
            }
            foreach (Component c in kGo.m_kComponents.ToArray())
            {
                if (c is MonoBehaviour && !c.m_bDestroyed)
                {
                    bFound |= Invoke(c, name, value, bHasValue);
                }
            }
            return bFound;
        }

        static void Report(bool bFound, string name, SendMessageOptions options)
        {
            if (!bFound && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + name + " has no receiver!");
            }
        }

        internal static void Send(GameObject kGo, string name, object value, bool bHasValue, SendMessageOptions options)
        {
            Report(SendTo(kGo, name, value, bHasValue), name, options);
        }

        internal static void Upwards(GameObject kGo, string name, object value, bool bHasValue, SendMessageOptions options)
        {
            bool bFound = false;
            for (Transform t = kGo.transform; !ReferenceEquals(t, null); t = t.m_kParent)
            {
                bFound |= SendTo(t.gameObject, name, value, bHasValue);
            }
            Report(bFound, name, options);
        }

        internal static void Broadcast(GameObject kGo, string name, object value, bool bHasValue, SendMessageOptions options)
        {
            bool bFound = false;
            foreach (GameObject g in EngineHost.Subtree(kGo))
            {
                bFound |= SendTo(g, name, value, bHasValue);
            }
            Report(bFound, name, options);
        }
    }
}
