// Stand-in for Unity's GameObject: components, activation, lookups and messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver,
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_kComponents = new List<Component>();
        internal bool m_bActive = true;
        internal bool m_bScene;
        internal string m_strTag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool bScene)
        {
            m_strName = name;
            m_bScene = bScene;
            Transform t = new Transform();
            t.m_kGameObject = this;
            m_kComponents.Add(t);
            if (bScene)
            {
                EngineHost.AddRoot(this);
            }
        }

        public Transform transform
        {
            get { return (Transform)m_kComponents[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return m_strTag; }
            // Any string is stored here, whereas Unity throws when the tag is not defined in the
            // project's tag list.
            set { m_strTag = value; }
        }

        /// <summary>
        /// Any int is stored here, whereas Unity only accepts layers 0 to 31 and logs an error for
        /// others.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf
        {
            get { return m_bActive; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform p = transform.m_kParent;
                return m_bActive && (ReferenceEquals(p, null) || p.gameObject.activeInHierarchy);
            }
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

        public void SetActive(bool value)
        {
            if (m_bActive == value)
            {
                return;
            }
            List<KeyValuePair<GameObject, bool>> kBefore = EngineHost.ActiveStates(this);
            m_bActive = value;
            EngineHost.ApplyActiveStates(kBefore);
        }

        public void SetActiveRecursively(bool state)
        {
            List<KeyValuePair<GameObject, bool>> kBefore = EngineHost.ActiveStates(this);
            foreach (KeyValuePair<GameObject, bool> k in kBefore)
            {
                k.Key.m_bActive = state;
            }
            EngineHost.ApplyActiveStates(kBefore);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(string className)
        {
            Type t = EngineHost.FindType(className);
            if (t == null)
            {
                Debug.LogError("AddComponent: no type named " + className);
                return null;
            }
            return AddComponent(t);
        }

        public Component AddComponent(Type componentType)
        {
            // No component named by a RequireComponent attribute is added alongside, unlike Unity,
            // which adds those automatically.
            Component c = AddBare(componentType);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && m_bScene && activeInHierarchy)
            {
                EngineHost.Wake(mb);
            }
            return c;
        }

        internal Component AddBare(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_kGameObject = this;
            m_kComponents.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_kComponents)
            {
                if (c is T && !c.m_bDestroyed)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            return m_kComponents.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_bDestroyed);
        }

        public Component GetComponent(string type)
        {
            return m_kComponents.FirstOrDefault(c => c.GetType().Name == type && !c.m_bDestroyed);
        }

        public T GetComponentInChildren<T>()
        {
            T[] kAll = GetComponentsInChildren<T>();
            return kAll.Length > 0 ? kAll[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> kList = new List<T>();
            Collect(kList, includeInactive);
            return kList.ToArray();
        }

        void Collect<T>(List<T> kList, bool bInactive)
        {
            if (!bInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in m_kComponents)
            {
                if (c is T && !c.m_bDestroyed)
                {
                    kList.Add((T)(object)c);
                }
            }
            foreach (Transform t in transform.m_kChildren.ToArray())
            {
                t.gameObject.Collect(kList, bInactive);
            }
        }

        public static GameObject Find(string name)
        {
            string[] kParts = name.Split('/').Where(s => s.Length > 0).ToArray();
            if (kParts.Length == 0)
            {
                return null;
            }
            foreach (GameObject kGo in EngineHost.AllObjects())
            {
                if (kParts.Length == 1 ? kGo.m_strName == name && kGo.activeInHierarchy
                    : ReferenceEquals(kGo.transform.m_kParent, null) && kGo.m_strName == kParts[0])
                {
                    if (kParts.Length == 1)
                    {
                        return kGo;
                    }
                    Transform t = kGo.transform.Find(string.Join("/", kParts.Skip(1)));
                    if (t != null && t.gameObject.activeInHierarchy)
                    {
                        return t.gameObject;
                    }
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // An undefined tag gives an empty array in this stub, whereas Unity throws for a tag
            // that is not defined.
            return EngineHost.AllObjects().Where(g => g.m_strTag == tag && g.activeInHierarchy).ToArray();
        }

        public void SendMessage(string methodName)
        {
            Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            Messages.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Messages.Send(this, methodName, value, true, options);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            Messages.Send(this, methodName, null, false, options);
        }

        public void SendMessageUpwards(string methodName)
        {
            Messages.Upwards(this, methodName, null, false, SendMessageOptions.RequireReceiver);
        }

        public void SendMessageUpwards(string methodName, object value)
        {
            Messages.Upwards(this, methodName, value, true, SendMessageOptions.RequireReceiver);
        }

        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            Messages.Upwards(this, methodName, value, true, options);
        }

        public void SendMessageUpwards(string methodName, SendMessageOptions options)
        {
            Messages.Upwards(this, methodName, null, false, options);
        }

        public void BroadcastMessage(string methodName)
        {
            Messages.Broadcast(this, methodName, null, false, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object value)
        {
            Messages.Broadcast(this, methodName, value, true, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
        {
            Messages.Broadcast(this, methodName, value, true, options);
        }
    }
}
