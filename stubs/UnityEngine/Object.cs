// Stand-in for Unity's Object: name, Instantiate, Destroy, lookups, and null checks that see destroyed objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_bDestroyed;
        internal string m_strName = "";

        public string name
        {
            get { return this is Component && !ReferenceEquals(((Component)this).m_kGameObject, null) ? ((Component)this).m_kGameObject.m_strName : m_strName; }
            set
            {
                if (this is Component && !ReferenceEquals(((Component)this).m_kGameObject, null))
                {
                    ((Component)this).gameObject.m_strName = value;
                }
                else
                {
                    m_strName = value;
                }
            }
        }

        internal static bool Alive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.m_bDestroyed && !(o is Component && ((Component)o).m_kGameObject == null);
        }

        public static implicit operator bool(Object o)
        {
            return Alive(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool bA = Alive(a);
            bool bB = Alive(b);
            if (!bA || !bB)
            {
                return bA == bB;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object o)
        {
            return o is Object ? this == (Object)o : (o == null && !Alive(this));
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static Object Instantiate(Object original)
        {
            if (original is GameObject)
            {
                return Cloner.CloneTree((GameObject)original);
            }
            if (original is Component)
            {
                Component c = (Component)original;
                GameObject kGo = c.gameObject;
                int nIndex = kGo.m_kComponents.IndexOf(c);
                return Cloner.CloneTree(kGo).m_kComponents[nIndex];
            }
            // Assets that are not GameObjects or components are shallow copies here, so their
            // arrays and other reference fields stay shared with the original, while Unity gives
            // the copy its own data. A null original fails here with a NullReferenceException,
            // while Unity throws an ArgumentException.
            Object kCopy = original is Material ? new Material((Material)original) : (Object)original.MemberwiseClone();
            kCopy.m_strName = original.m_strName + "(Clone)";
            return kCopy;
        }

        public static void Destroy(Object obj)
        {
            if (Alive(obj))
            {
                EngineHost.s_kPendingDestroy.Add(obj);
            }
        }

        public static void DestroyObject(Object obj)
        {
            Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject kGo = target is Component ? ((Component)target).gameObject : target as GameObject;
            if (kGo != null)
            {
                // For an object under a parent, this keeps its whole root hierarchy. Unity keeps
                // only root objects (or components on them) and logs a warning for any other
                // object.
                EngineHost.s_kKeep.Add(kGo.transform.root.gameObject);
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        // The array's element type is the asked type, so callers can cast it to T[].
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> kList = new List<Object>();
            foreach (GameObject kGo in EngineHost.AllObjects())
            {
                if (!kGo.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(kGo))
                {
                    kList.Add(kGo);
                }
                foreach (Component c in kGo.m_kComponents)
                {
                    if (type.IsInstanceOfType(c) && (!(c is Behaviour) || ((Behaviour)c).enabled))
                    {
                        kList.Add(c);
                    }
                }
            }
            Array a = Array.CreateInstance(type, kList.Count);
            for (int i = 0; i < kList.Count; i++)
            {
                a.SetValue(kList[i], i);
            }
            return (Object[])a;
        }
    }

    // Clones a GameObject tree: shallow field copies, then references into the tree re-pointed to the clones.
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> s_kFields = new Dictionary<Type, FieldInfo[]>();

        // The fields that Instantiate copies: all of the engine and NGUI stand-ins' own fields (but the listeners' delegates,
        // which Unity does not serialize), and the serialized ones (public or [SerializeField], of a type Unity serializes)
        // of the game's classes.
        internal static FieldInfo[] Fields(Type t)
        {
            FieldInfo[] kFields;
            if (!s_kFields.TryGetValue(t, out kFields))
            {
                List<FieldInfo> kList = new List<FieldInfo>();
                for (Type b = t; b != null && b != typeof(Behaviour) && b != typeof(Component); b = b.BaseType)
                {
                    if (b == typeof(MonoBehaviour))
                    {
                        continue;
                    }
                    string strAsm = b.Assembly.GetName().Name;
                    foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (strAsm == "UnityEngine" || (strAsm == "NGUI" && !typeof(Delegate).IsAssignableFrom(f.FieldType)) || ((f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                            && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && Serialized(f.FieldType)))
                        {
                            kList.Add(f);
                        }
                    }
                }
                kFields = kList.ToArray();
                s_kFields[t] = kFields;
            }
            return kFields;
        }

        static bool Serialized(Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serialized(t.GetElementType());
            }
            if (t.IsGenericType)
            {
                return t.GetGenericTypeDefinition() == typeof(List<>) && Serialized(t.GetGenericArguments()[0]);
            }
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && t.Assembly == typeof(Object).Assembly)
                || (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly);
        }

        internal static GameObject CloneTree(GameObject kSrc)
        {
            Dictionary<Object, Object> kMap = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject kCopy = CopyNode(kSrc, null, kMap);
            kCopy.m_strName = kSrc.m_strName + "(Clone)";
            foreach (KeyValuePair<Object, Object> kPair in kMap.ToList())
            {
                if (kPair.Key is Component && !(kPair.Key is Transform))
                {
                    foreach (FieldInfo f in Fields(kPair.Key.GetType()))
                    {
                        f.SetValue(kPair.Value, Remap(f.GetValue(kPair.Key), kMap));
                    }
                }
            }
            EngineHost.AddRoot(kCopy);
            EngineHost.Activate(kCopy);
            return kCopy;
        }

        static GameObject CopyNode(GameObject kSrc, GameObject kParent, Dictionary<Object, Object> kMap)
        {
            GameObject kGo = new GameObject(kSrc.m_strName, false);
            kGo.m_bScene = true;
            kGo.m_bActive = kSrc.m_bActive;
            kGo.m_strTag = kSrc.m_strTag;
            kGo.layer = kSrc.layer;
            kMap[kSrc] = kGo;
            Transform s = kSrc.transform;
            Transform d = kGo.transform;
            kMap[s] = d;
            d.m_vPos = s.m_vPos;
            d.m_qRot = s.m_qRot;
            d.m_vScale = s.m_vScale;
            if (kParent != null)
            {
                d.m_kParent = kParent.transform;
                kParent.transform.m_kChildren.Add(d);
            }
            foreach (Component c in kSrc.m_kComponents)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_kGameObject = kGo;
                if (c is Behaviour)
                {
                    ((Behaviour)n).m_bEnabled = ((Behaviour)c).m_bEnabled;
                }
                kGo.m_kComponents.Add(n);
                kMap[c] = n;
            }
            foreach (Transform t in s.m_kChildren)
            {
                CopyNode(t.gameObject, kGo, kMap);
            }
            return kGo;
        }

        static object Remap(object v, Dictionary<Object, Object> kMap)
        {
            Object o = v as Object;
            if (!ReferenceEquals(o, null))
            {
                Object r;
                return kMap.TryGetValue(o, out r) ? r : o;
            }
            if (v is Array)
            {
                Array a = (Array)((Array)v).Clone();
                for (int i = 0; i < a.Length; i++)
                {
                    a.SetValue(Remap(a.GetValue(i), kMap), i);
                }
                return a;
            }
            if (v is IList && v.GetType().IsGenericType)
            {
                IList l = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in (IList)v)
                {
                    l.Add(Remap(e, kMap));
                }
                return l;
            }
            // Instances of a [Serializable] class, in a field or as array or list elements, come
            // back as the same reference, so the clone shares them with the original. Unity's
            // Instantiate gives the clone its own copies of such values.
            return v;
        }
    }
}
