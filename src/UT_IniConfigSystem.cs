using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ini settings ("[Section]" lines, then "key=value" lines; ';' and '#' start comments), loaded
/// from their bundle: Load starts it, Update reads it once it has arrived.
/// </summary>
public class UT_IniConfigSystem
{
    private Dictionary<string, Dictionary<string, string>> m_kSections = new Dictionary<string, Dictionary<string, string>>();
    private AssetResource m_kAsset = null;
    private string m_strPath = string.Empty;

    public bool IsLoaded
    {
        get;
        private set;
    }

    public void Load(string strPath)
    {
        m_strPath = strPath;
        IsLoaded = false;
        m_kAsset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(strPath);
        if (m_kAsset == null)
        {
            Debug.LogError("UT_IniConfigSystem: no bundle for " + strPath);
        }
    }

    /// <summary>True once the loaded ini is read (or its load has failed, which is logged).</summary>
    public bool Update()
    {
        if (m_kAsset == null || m_kAsset.IsLoading)
        {
            return m_kAsset == null;
        }
        TextAsset kText = m_kAsset.Asset as TextAsset;
        if (kText == null)
        {
            Debug.LogError("UT_IniConfigSystem: " + m_strPath + " is not a text");
        }
        else
        {
            Parse(kText.text);
            IsLoaded = true;
        }
        m_kAsset.Unload();
        m_kAsset = null;
        return true;
    }

    void Parse(string strText)
    {
        m_kSections.Clear();
        Dictionary<string, string> kSection = null;
        foreach (string strRaw in strText.Split('\n'))
        {
            string strLine = strRaw.Trim();
            if (strLine.Length == 0 || strLine[0] == ';' || strLine[0] == '#')
            {
                continue;
            }
            if (strLine[0] == '[' && strLine[strLine.Length - 1] == ']')
            {
                string strName = strLine.Substring(1, strLine.Length - 2).Trim();
                if (!m_kSections.TryGetValue(strName, out kSection))
                {
                    kSection = new Dictionary<string, string>();
                    m_kSections[strName] = kSection;
                }
                continue;
            }
            int nEq = strLine.IndexOf('=');
            if (kSection == null || nEq <= 0)
            {
                Debug.LogError("UT_IniConfigSystem: bad line in " + m_strPath + ": " + strLine);
                continue;
            }
            kSection[strLine.Substring(0, nEq).Trim()] = strLine.Substring(nEq + 1).Trim();
        }
    }

    /// <summary>The value of key in section; false (and an empty value) when there is none.</summary>
    public bool Get(string strSection, string strKey, out string strValue)
    {
        Dictionary<string, string> kSection;
        if (m_kSections.TryGetValue(strSection, out kSection) && kSection.TryGetValue(strKey, out strValue))
        {
            return true;
        }
        strValue = string.Empty;
        return false;
    }
}
