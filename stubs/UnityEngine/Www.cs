// Stand-in for Unity's WWW (file:// and local http only) and AssetBundle (a zip archive of named assets).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient s_kClient = new HttpClient();
        internal static readonly List<Task> s_kPending = new List<Task>();
        readonly Task m_kTask;
        volatile bool m_bDone;
        byte[] m_kBytes;
        string m_strError;
        AssetBundle m_kBundle;

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, byte[] postData) : this(url, postData, null)
        {
        }

        WWW(string url, byte[] postData, string strCacheFile)
        {
            this.url = url;
            m_strCacheFile = strCacheFile;
            m_kTask = Task.Run(() => Fetch(postData));
            lock (s_kPending)
            {
                s_kPending.Add(m_kTask);
            }
        }

        // Kept per address (without its query) and version, as Unity's cache does.
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            string strKey = url.Split('?')[0];
            string strFile = Path.Combine(Application.temporaryCachePath, "WWWCache", Convert.ToHexString(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(strKey))) + "_" + version);
            if (File.Exists(strFile))
            {
                return new WWW(new Uri(strFile).AbsoluteUri);
            }
            return new WWW(url, null, strFile);
        }

        readonly string m_strCacheFile;

        public string url { get; private set; }

        public bool isDone
        {
            get { return m_bDone; }
        }

        public float progress
        {
            // Jumps straight from 0 to 1, while Unity's progress climbs as the data arrives.
            get { return m_bDone ? 1f : 0f; }
        }

        public string error
        {
            get { return m_bDone ? m_strError : null; }
        }

        public byte[] bytes
        {
            get { return m_bDone ? m_kBytes ?? new byte[0] : new byte[0]; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); }
        }

        // A PNG's size comes from its header; other bytes give Unity's 8x8 question-mark image.
        public Texture2D texture
        {
            get
            {
                byte[] b = bytes;
                bool bPng = b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
                Texture2D t = bPng ? new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]) : new Texture2D(8, 8);
                t.name = Path.GetFileNameWithoutExtension(url);
                return t;
            }
        }

        public AssetBundle assetBundle
        {
            get { return m_kBundle ?? (m_kBundle = m_bDone ? AssetBundle.CreateFromMemoryImmediate(bytes) : null); }
        }

        /// <summary>
        /// The body is empty here. Unity's Dispose stops an unfinished download and frees what it
        /// holds.
        /// </summary>
        public void Dispose()
        {
        }

        async Task Fetch(byte[] kPost)
        {
            try
            {
                Uri u = new Uri(url);
                if (u.IsFile)
                {
                    m_kBytes = File.ReadAllBytes(u.LocalPath);
                }
                else if (u.Scheme == "http" && (u.Host == "127.0.0.1" || u.Host == "localhost"))
                {
                    HttpResponseMessage r;
                    if (kPost == null)
                    {
                        r = await s_kClient.GetAsync(u);
                    }
                    else
                    {
                        ByteArrayContent c = new ByteArrayContent(kPost);
                        c.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
                        r = await s_kClient.PostAsync(u, c);
                    }
                    m_kBytes = await r.Content.ReadAsByteArrayAsync();
                    if (!r.IsSuccessStatusCode)
                    {
                        m_strError = (int)r.StatusCode + " " + r.ReasonPhrase;
                    }
                }
                else
                {
                    m_strError = "Couldn't resolve host '" + u.Host + "'";
                }
            }
            catch (Exception e)
            {
                m_strError = e.Message;
            }
            if (m_strError == null && m_strCacheFile != null && AssetBundle.CreateFromMemoryImmediate(m_kBytes) == null)
            {
                m_strError = "not an asset bundle";
            }
            if (m_strError == null && m_strCacheFile != null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(m_strCacheFile));
                File.WriteAllBytes(m_strCacheFile, m_kBytes);
            }
            m_bDone = true;
        }

        // Gives the fetches started before this frame up to a few seconds to finish, so frames see them done.
        internal static void AwaitPending()
        {
            Task[] kTasks;
            lock (s_kPending)
            {
                kTasks = s_kPending.ToArray();
                s_kPending.Clear();
            }
            if (kTasks.Length > 0)
            {
                Task.WaitAll(kTasks, 5000);
            }
        }
    }

    public class AssetBundle : Object
    {
        ZipArchive m_kZip;
        readonly Dictionary<string, Object> m_kLoaded = new Dictionary<string, Object>();

        public static AssetBundle CreateFromMemoryImmediate(byte[] binary)
        {
            try
            {
                AssetBundle b = new AssetBundle();
                b.m_kZip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read);
                return b;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static AssetBundle CreateFromFile(string path)
        {
            return File.Exists(path) ? CreateFromMemoryImmediate(File.ReadAllBytes(path)) : null;
        }

        public Object mainAsset
        {
            get
            {
                ZipArchiveEntry e = m_kZip == null ? null : m_kZip.Entries.FirstOrDefault(x => x.Name.Length > 0);
                return e == null ? null : Asset(e);
            }
        }

        public Object Load(string name)
        {
            return Load(name, typeof(Object));
        }

        public Object Load(string name, Type type)
        {
            if (m_kZip == null)
            {
                return null;
            }
            ZipArchiveEntry e = m_kZip.Entries.FirstOrDefault(x => x.Name.Length > 0 && (Match(x.FullName, name) || Match(x.Name, name)));
            Object o = e == null ? null : Asset(e);
            return o != null && type.IsInstanceOfType(o) ? o : null;
        }

        static bool Match(string strEntry, string strName)
        {
            return strEntry == strName || Path.ChangeExtension(strEntry, null) == strName;
        }

        // An entry as an asset: .prefab a prefab template, pictures and sounds blank art, anything else a TextAsset.
        Object Asset(ZipArchiveEntry e)
        {
            Object o;
            if (m_kLoaded.TryGetValue(e.FullName, out o))
            {
                return o;
            }
            byte[] kBytes;
            using (Stream s = e.Open())
            {
                MemoryStream m = new MemoryStream();
                s.CopyTo(m);
                kBytes = m.ToArray();
            }
            string strName = Path.GetFileNameWithoutExtension(e.Name);
            switch (Path.GetExtension(e.Name).ToLowerInvariant())
            {
                case ".prefab":
                    o = Resources.BuildPrefab(strName, Encoding.UTF8.GetString(kBytes));
                    break;
                case ".png":
                case ".jpg":
                case ".tga":
                case ".bmp":
                    o = Resources.Placeholder(typeof(Texture2D), strName);
                    break;
                case ".wav":
                case ".mp3":
                case ".ogg":
                    o = Resources.Placeholder(typeof(AudioClip), strName);
                    break;
                case ".mat":
                    o = Resources.Placeholder(typeof(Material), strName);
                    break;
                case ".anim":
                    o = Resources.Placeholder(typeof(AnimationClip), strName);
                    break;
                default:
                    o = new TextAsset(strName, kBytes);
                    break;
            }
            m_kLoaded[e.FullName] = o;
            return o;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object o in m_kLoaded.Values)
                {
                    o.m_bDestroyed = true;
                }
            }
            m_kLoaded.Clear();
            if (m_kZip != null)
            {
                m_kZip.Dispose();
                m_kZip = null;
            }
        }
    }
}
