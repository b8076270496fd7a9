/*
 * Holds asset bundle entries keyed by name, each with a version, MD5, size, priority, date-time,
 * source MD5 and download flag. Entries come from pipe-separated lines read from a local file,
 * from a string, or from a download that the file-name constructor starts, and IsLoading and
 * IsLoaded track that download. GetUabInfo looks entries up, and Save writes them back sorted, in
 * the same hex format the readers parse.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using System;

public class UabInfoList
{
/// <summary>
/// When false, _Download skips the network and marks the list as loaded and empty.
/// </summary>
public static readonly bool UAB_ENABLED = true;

    /// <summary>
    /// Save writes here when it is called without a path.
    /// </summary>
    string _filePath;

    public bool IsLoading
    {
        get;
        private set;
    }

    /// <summary>
    /// Stays false after an unfinished download and after LoadFromMemorry.
    /// </summary>
    public bool IsLoaded
    {
        get;
        private set;
    }

    public UabInfoList()
    {
        IsLoading = false;
    }

    /// <summary>
    /// The download starts on the Game instance before the constructor returns.
    /// </summary>
    public UabInfoList(string uabListFileName)
    {
        IsLoading = true;
        Game.Instance().StartCoroutine(_Download(uabListFileName));
    }

    /// <summary>
    /// A missing file leaves the table as it was, yet the path is kept and IsLoaded becomes true.
    /// </summary>
    public void LoadFromLocal(string filePath)
    {
        if (File.Exists(filePath))
        {
            StreamReader listFile = new StreamReader(filePath);
            _ReadFile(listFile);
            listFile.Close();
        }
        _filePath = filePath;
        IsLoaded = true;
    }

    public void LoadFromMemorry(string file)
    {
        _ReadFile(file);
    }

    /// <summary>
    /// Returns null for an unknown name.
    /// </summary>
    public UabVersionInfo GetUabInfo(string uabName)
    {
        UabVersionInfo info = null;
        UABs.TryGetValue(uabName, out info);
        return info;
    }

    IEnumerator _Download(string uabListFileName)
    {
        if (UAB_ENABLED)
        {
            using(HttpDownloader hd = new HttpDownloader())
            {
                string url = Singleton<SdkInterface>.Instance().Data.AssetBundlesUrl;
                Debug.Log(url);
                url += uabListFileName;
                yield return Game.Instance().StartCoroutine(hd.Download(url, true, null, false));
                // Cleared even on failure; only IsDone decides whether the table is filled.
                IsLoading = false;
                if (hd.IsDone)
                {
                    MemoryStream ms = new MemoryStream(hd.GetDataAsBytes());
                    StreamReader listFile = new StreamReader(ms);
                    _ReadFile(listFile);
                    listFile.Close();
                    IsLoaded = true;
                }
            }
        }
        else
        {
            IsLoading = false;
            IsLoaded = true;
        }
    }

    void _ReadFile(string file)
    {
        if (file == null) return;
        // The empty entry between the two characters of a CRLF pair has one field, so it fails the
        // length check.
        string[] lines = file.Split('\n', '\r');
        foreach (string line in lines)
        {
            string[] info = line.Split('|');
            //只依赖key和version
            if (info.Length >= 3)
            {
                UabVersionInfo uvi = new UabVersionInfo();
                // Numeric fields are hex: "1f" gives 31, and a bad digit throws FormatException.
                uvi.Version = (int)Convert.ToInt32(info[1], 16);
                uvi.MD5 = info[2];
                if (info.Length >= 4)
                {
                    uvi.Size = Convert.ToInt64(info[3], 16);
                }
                // Five fields means there is no priority, so Priority is -1 and field 4 is the
                // date-time; six or more fields put the hex priority in field 4.
                if (info.Length == 5)
                {
                    uvi.Priority = -1;
                    uvi.DateTime = info[4];
                }
                else if (info.Length >= 6)
                {
					uvi.Priority = (int)Convert.ToInt32(info[4], 16);
					uvi.DateTime = info[5];
                }
                if(info.Length >= 7)
                {
                    uvi.SrcMD5 = info[6];
                }
                if (info.Length >= 8)
                {
                    uvi.isDownLoad = Convert.ToInt32(info[7], 16);
                }
                // Add throws on a key that is already loaded, whether from this list or an earlier
                // one.
                UABs.Add(info[0], uvi);
            }
        }
    }
    //key|version|md5|Size|Priority|DateTime|SrcMd5 = 

    void _ReadFile(StreamReader listFile)
    {
        // ReadLine strips line endings, and the fields follow the string overload's rules.
        while (listFile.Peek() >= 0)
        {
            string line = listFile.ReadLine();
            string[] info = line.Split('|');
            //只依赖key和version
            if (info.Length >= 3)
            {
                
                UabVersionInfo uvi = new UabVersionInfo();
                uvi.Version = (int)Convert.ToInt32(info[1], 16);
                uvi.MD5 = info[2];
                if (info.Length >= 4)
                {
                    uvi.Size = Convert.ToInt64(info[3], 16);
                }
                if (info.Length == 5)
                {
                    uvi.Priority = -1;
                    uvi.DateTime = info[4];
                }
                else if(info.Length >= 6)
                {
					uvi.Priority = (int)Convert.ToInt32(info[4], 16);
					uvi.DateTime = info[5];
                }
                if(info.Length >= 7)
                {
                    uvi.SrcMD5 = info[6];
                }
                if (info.Length >= 8)
                {
                    uvi.isDownLoad = Convert.ToInt32(info[7], 16);
                }
                UABs.Add(info[0], uvi);
            }
        }
    }

    /// <summary>
    /// Needs a nonempty argument or an earlier LoadFromLocal; otherwise _filePath is null and
    /// CreateDirectory throws.
    /// </summary>
    public void Save(string filePath = "")
    {
        Debug.Log("start save " + filePath);
        if (filePath.Length > 0)
            _filePath = filePath;
        string path = Path.GetDirectoryName(_filePath);
        if(!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        List<KeyValuePair<string, UabVersionInfo>> UABList = new List<KeyValuePair<string, UabVersionInfo>>();
        foreach (KeyValuePair<string, UabVersionInfo> kvp in UABs)
        {
            UABList.Add(kvp);
        }

        // Sorting by key writes the file in name order.
        UABList.Sort(delegate(KeyValuePair<string, UabVersionInfo> firstPair, KeyValuePair<string, UabVersionInfo> nextPair)
        {
            return firstPair.Key.CompareTo(nextPair.Key);
        });

        StreamWriter file = new StreamWriter(_filePath);
        foreach (KeyValuePair<string, UabVersionInfo> uabInfo in UABList)
        {
            // A Priority of -1 is written as ffffffff, which Convert.ToInt32 with base 16 reads
            // back as -1.
            file.WriteLine("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}", uabInfo.Key, uabInfo.Value.Version.ToString("x"), uabInfo.Value.MD5,
                uabInfo.Value.Size.ToString("x"), uabInfo.Value.Priority.ToString("x"), uabInfo.Value.DateTime, uabInfo.Value.SrcMD5, uabInfo.Value.isDownLoad.ToString("x"));
        }
        file.Close();
        Debug.Log("end save " + filePath);
    }

    /// <summary>
    /// Nothing clears it, so successive loads add up their entries.
    /// </summary>
    public Dictionary<string, UabVersionInfo> UABs = new Dictionary<string, UabVersionInfo>();
}
