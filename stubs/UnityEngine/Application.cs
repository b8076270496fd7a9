// Stand-in for Unity's Application, Debug, PlayerPrefs, Screen, SystemInfo and quality settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception,
    }

    public static class Application
    {
        public static void LoadLevel(string name)
        {
            EngineHost.LoadLevel(name);
        }

        // The one folder for the game's data: GAME_DATA_DIR, else PlayerData under the current directory.
        internal static string Root
        {
            get
            {
                string s = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                return string.IsNullOrEmpty(s) ? Path.Combine(Directory.GetCurrentDirectory(), "PlayerData") : s;
            }
        }

        static string Dir(string strSub)
        {
            string s = Path.Combine(Root, strSub);
            Directory.CreateDirectory(s);
            return s.Replace('\\', '/');
        }

        public static string dataPath { get { return Dir("Player/Data"); } }
        public static string persistentDataPath { get { return Dir("Persistent"); } }
        public static string temporaryCachePath { get { return Dir("Cache"); } }
        public static string streamingAssetsPath { get { return Dir("Player/Data/StreamingAssets"); } }

        public static bool isEditor { get { return false; } }

        /// <summary>
        /// This always reports a local network here. Unity reports the device's actual connection.
        /// </summary>
        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Here the address is only logged. Unity's OpenURL opens it with the system's browser or
        /// handler.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
        }

        /// <summary>
        /// This only logs, and the process keeps running. Unity's Quit shuts the player down.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Out.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Out.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.Out.WriteLine("Exception: " + exception);
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_kValues;
        static string s_strFile;

        static Dictionary<string, string> Values
        {
            get
            {
                string f = Path.Combine(Application.Root, "PlayerPrefs.txt");
                if (s_kValues == null || s_strFile != f)
                {
                    s_strFile = f;
                    s_kValues = new Dictionary<string, string>();
                    if (File.Exists(f))
                    {
                        foreach (string l in File.ReadAllLines(f))
                        {
                            int i = l.IndexOf('\t');
                            if (i > 0)
                            {
                                s_kValues[Unescape(l.Substring(0, i))] = Unescape(l.Substring(i + 1));
                            }
                        }
                    }
                }
                return s_kValues;
            }
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            System.Text.StringBuilder b = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else
                {
                    b.Append(s[i]);
                }
            }
            return b.ToString();
        }

        static string Get(string key, char cType)
        {
            string v;
            return Values.TryGetValue(key, out v) && v.Length > 0 && v[0] == cType ? v.Substring(1) : null;
        }

        /// <summary>
        /// The whole file is written out on every set here. Unity keeps changes in memory until
        /// Save is called or the application quits.
        /// </summary>
        static void Set(string key, char cType, string value)
        {
            Values[key] = cType + value;
            Save();
        }

        public static void Save()
        {
            Dictionary<string, string> kValues = Values;
            Directory.CreateDirectory(Path.GetDirectoryName(s_strFile));
            File.WriteAllLines(s_strFile, kValues.Select(k => Escape(k.Key) + "\t" + Escape(k.Value)));
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            string v = Get(key, 'i');
            return v == null ? defaultValue : int.Parse(v);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, 'i', value.ToString());
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            string v = Get(key, 'f');
            return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, 'f', value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            return Get(key, 's') ?? defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, 's', value ?? "");
        }
    }

    /// <summary>
    /// The size is fixed at 1280 by 720 here. Unity reports the real screen or window size.
    /// </summary>
    public sealed class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "PC"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceUniqueIdentifier
        {
            get
            {
                uint h = 2166136261;
                foreach (char c in Environment.MachineName)
                {
                    h = (h ^ c) * 16777619;
                }
                return h.ToString("x8");
            }
        }

        public static int graphicsMemorySize { get { return 1024; } }
        public static int graphicsPixelFillrate { get { return -1; } }
        public static int graphicsShaderLevel { get { return 30; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static string processorType { get { return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString(); } }
        public static int supportedRenderTargetCount { get { return 4; } }
        public static int systemMemorySize { get { return 4096; } }
    }

    public sealed class QualitySettings : Object
    {
        static int s_nLevel;

        public static string[] names
        {
            // The list is fixed here. Unity returns the quality levels set up in the project.
            get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; }
        }

        /// <summary>
        /// Only the index is stored here. Unity applies that level's settings.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            s_nLevel = index;
        }
    }

    public sealed class RenderSettings : Object
    {
        public static bool fog { get; set; }
    }
}
