// Stand-in for Unity's Resources and TextAsset, with the plain-text prefab format of the design.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_kBytes;

        internal TextAsset(string strName, byte[] kBytes)
        {
            m_strName = strName;
            m_kBytes = kBytes;
        }

        public byte[] bytes
        {
            get { return m_kBytes; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(m_kBytes).TrimStart('\uFEFF'); }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public static class Resources
    {
        static readonly string[] s_kTextExts = { ".txt", ".bytes", ".csv", ".lua", ".xml", ".json" };
        static readonly Dictionary<string, Object> s_kCache = new Dictionary<string, Object>();

        static string Folder
        {
            get
            {
                string s = Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR");
                return string.IsNullOrEmpty(s) ? Path.Combine(AppContext.BaseDirectory, "Resources") : s;
            }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object o = LoadFile(path);
            if (o is GameObject && typeof(Component).IsAssignableFrom(systemTypeInstance))
            {
                return ((GameObject)o).GetComponent(systemTypeInstance);
            }
            if (o != null)
            {
                return systemTypeInstance.IsInstanceOfType(o) ? o : null;
            }
            // When no file exists for an art type (texture, material, clip, shader, mesh), this
            // stub returns a blank asset named after the path. Unity's Resources.Load returns null
            // whenever nothing is found at the path.
            return Placeholder(systemTypeInstance, Path.GetFileName(path));
        }

        static Object LoadFile(string path)
        {
            string strBase = Path.Combine(Folder, path);
            foreach (string e in s_kTextExts.Concat(new[] { ".prefab" }))
            {
                string f = Path.GetFullPath(strBase + e);
                if (!File.Exists(f))
                {
                    continue;
                }
                Object o;
                if (!s_kCache.TryGetValue(f, out o) || !Object.Alive(o))
                {
                    byte[] kBytes = File.ReadAllBytes(f);
                    o = e == ".prefab" ? BuildPrefab(Path.GetFileName(path), Encoding.UTF8.GetString(kBytes))
                        : new TextAsset(Path.GetFileName(path), kBytes);
                    s_kCache[f] = o;
                }
                return o;
            }
            return null;
        }

        // A blank asset of an art type that has no file here; null for any other type.
        internal static Object Placeholder(Type t, string strName)
        {
            Object o;
            if (t == typeof(Texture) || t == typeof(Texture2D))
            {
                o = new Texture2D(1, 1);
            }
            else if (t == typeof(Material))
            {
                o = new Material((Shader)null);
            }
            else if (t == typeof(AudioClip) || t == typeof(AnimationClip) || t == typeof(Shader) || t == typeof(Mesh))
            {
                o = (Object)Activator.CreateInstance(t, true);
            }
            else
            {
                return null;
            }
            o.m_strName = strName;
            return o;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (string k in s_kCache.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToList())
            {
                s_kCache.Remove(k);
            }
        }

        /// <summary>
        /// This stub does nothing and returns void. Unity's version frees loaded assets that
        /// nothing references and returns an AsyncOperation that callers can wait on.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
        }

        // Builds a prefab template (not in the scene): "Type, Type" for the root, "child/path: Type" for
        // children ("inactive" among the types starts the object inactive), "m_kField: N" for array sizes,
        // "field = resource/path" for assets, "field = child/path" for one of the prefab's own objects
        // ("." for the root); a field without a line binds the first same-named object within its
        // component's own object, or a new blank child of it.
        internal static GameObject BuildPrefab(string strName, string strText)
        {
            GameObject kRoot = new GameObject(strName, false);
            Dictionary<string, int> kCounts = new Dictionary<string, int>();
            Dictionary<string, string> kAssets = new Dictionary<string, string>();
            foreach (string strRaw in strText.Split('\n'))
            {
                string l = strRaw.Trim();
                if (l.Length == 0 || l.StartsWith("#"))
                {
                    continue;
                }
                int nEq = l.IndexOf('=');
                int nColon = l.IndexOf(':');
                if (nEq > 0 && (nColon < 0 || nEq < nColon))
                {
                    kAssets[l.Substring(0, nEq).Trim()] = l.Substring(nEq + 1).Trim();
                    continue;
                }
                GameObject kGo = kRoot;
                string strTypes = l;
                if (nColon >= 0)
                {
                    string strKey = l.Substring(0, nColon).Trim();
                    strTypes = l.Substring(nColon + 1).Trim();
                    int n;
                    if (int.TryParse(strTypes, out n))
                    {
                        kCounts[strKey] = n;
                        continue;
                    }
                    foreach (string s in strKey.Split('/'))
                    {
                        Transform t = kGo.transform.Find(s);
                        kGo = t != null ? t.gameObject : Child(kGo, s);
                    }
                }
                foreach (string s in strTypes.Split(',').Select(x => x.Trim()).Where(x => x.Length > 0))
                {
                    if (s == "inactive")
                    {
                        kGo.m_bActive = false;
                        continue;
                    }
                    Type t = EngineHost.FindType(s);
                    if (t == null)
                    {
                        Debug.LogError("Prefab " + strName + ": no component type " + s);
                    }
                    else if (t != typeof(Transform))
                    {
                        kGo.AddBare(t);
                    }
                }
            }
            // Blanks made for one component's fields get theirs filled too, a few levels deep.
            HashSet<Component> kDone = new HashSet<Component>();
            for (int nPass = 0; nPass < 4; nPass++)
            {
                foreach (Component c in EngineHost.Subtree(kRoot).SelectMany(g => g.m_kComponents).ToList())
                {
                    if (kDone.Add(c))
                    {
                        Fill(kRoot, c, kCounts, kAssets);
                    }
                }
            }
            return kRoot;
        }

        static GameObject Child(GameObject kParent, string strName)
        {
            GameObject g = new GameObject(strName, false);
            g.transform.m_kParent = kParent.transform;
            kParent.transform.m_kChildren.Add(g.transform);
            return g;
        }

        // Gives null serialized GameObject/component/array fields a blank child object (or the named one).
        static void Fill(GameObject kRoot, Component c, Dictionary<string, int> kCounts, Dictionary<string, string> kAssets)
        {
            if (c is Transform)
            {
                return;
            }
            foreach (FieldInfo f in Cloner.Fields(c.GetType()))
            {
                string strAsm = f.DeclaringType.Assembly.GetName().Name;
                if (strAsm == "UnityEngine" || (strAsm == "NGUI" && !kAssets.ContainsKey(f.Name)) || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)
                    || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                {
                    continue;
                }
                string strAsset;
                if (kAssets.TryGetValue(f.Name, out strAsset) && (f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.FieldType == typeof(string)))
                {
                    f.SetValue(c, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, strAsset) : Convert.ChangeType(strAsset, f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
                    continue;
                }
                if (kAssets.TryGetValue(f.Name, out strAsset) && typeof(Object).IsAssignableFrom(f.FieldType))
                {
                    // A path in the prefab names one of its objects ("." its root); anything else is a resource.
                    Transform kNamed = strAsset == "." ? kRoot.transform : kRoot.transform.Find(strAsset);
                    f.SetValue(c, kNamed == null ? Load(strAsset, f.FieldType) : f.FieldType == typeof(GameObject) ? kNamed.gameObject : (object)kNamed.GetComponent(f.FieldType));
                    continue;
                }
                if (kAssets.TryGetValue(f.Name, out strAsset) && f.GetValue(c) is Array && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()) && !Blankable(f.FieldType.GetElementType()))
                {
                    // An array of art (clips, textures, ...) takes the resource in each element.
                    Array a = (Array)f.GetValue(c);
                    for (int i = 0; i < a.Length; i++)
                    {
                        a.SetValue(Load(strAsset, f.FieldType.GetElementType()), i);
                    }
                    continue;
                }
                Type t = f.FieldType;
                object v = f.GetValue(c);
                int n;
                if (t.IsArray && Blankable(t.GetElementType()))
                {
                    Array a = v as Array;
                    if (a == null)
                    {
                        kCounts.TryGetValue(f.Name, out n);
                        a = Array.CreateInstance(t.GetElementType(), n);
                        f.SetValue(c, a);
                    }
                    for (int i = 0; i < a.Length; i++)
                    {
                        if (Unset(a.GetValue(i)))
                        {
                            a.SetValue(Blank(c.gameObject, f.Name + i, t.GetElementType()), i);
                        }
                    }
                }
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    // Serialized lists come as empty lists, or with N blank elements.
                    System.Collections.IList kList = v as System.Collections.IList;
                    if (kList == null)
                    {
                        kList = (System.Collections.IList)Activator.CreateInstance(t);
                        f.SetValue(c, kList);
                    }
                    Type e = t.GetGenericArguments()[0];
                    if (Blankable(e) && kList.Count == 0 && kCounts.TryGetValue(f.Name, out n))
                    {
                        for (int i = 0; i < n; i++)
                        {
                            kList.Add(Blank(c.gameObject, f.Name + i, e));
                        }
                    }
                }
                else if (Unset(v) && Blankable(t))
                {
                    // Unity leaves an unassigned GameObject or component field null after loading.
                    // Here such a field is bound to an existing object or a newly made blank child
                    // instead, so code that tests these fields for null behaves differently.
                    f.SetValue(c, Blank(c.gameObject, f.Name, t));
                }
            }
        }

        // Null, or a component made with new that no object holds.
        static bool Unset(object v)
        {
            return v == null || (v is Component && ((Component)v).gameObject == null);
        }

        static bool Blankable(Type t)
        {
            return t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
        }

        static object Blank(GameObject kOwner, string strName, Type t)
        {
            // Bound within the owner's own object, as the editor's references are.
            GameObject g = EngineHost.Subtree(kOwner).FirstOrDefault(x => x != kOwner && x.m_strName == strName);
            if (g == null && t != typeof(GameObject) && kOwner.GetComponent(t) != null)
            {
                return kOwner.GetComponent(t);
            }
            // A view of the game's own that holds a view of the kind around it refers back to that one.
            string strAsm = t.Assembly.GetName().Name;
            for (Transform p = kOwner.transform.m_kParent; g == null && strAsm != "UnityEngine" && strAsm != "NGUI" && p != null; p = p.m_kParent)
            {
                if (p.gameObject.GetComponent(t) != null)
                {
                    return p.gameObject.GetComponent(t);
                }
            }
            g = g ?? Child(kOwner, strName);
            if (t == typeof(GameObject))
            {
                return g;
            }
            return g.GetComponent(t) ?? g.AddBare(t);
        }
    }
}
