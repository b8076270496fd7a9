/*
 * Loads a ten-column client arena season table from a text asset into rows keyed by id and exposes
 * one lookup per column. The required order starts with IsAssetPreloaded, which fills the static
 * _asset. Next comes the first Instance() call, whose constructor runs InitCSV. Once parsing
 * starts, InitCSV unloads the asset and nulls _asset whatever the outcome. InitCSV XORs the
 * characters with 255, splits each line with CSVReader.SplitCsvLine and stores one Item per data
 * line. Lookups read only m_kItems, never the asset.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CSVArenaSeasonRewardClient
{
private const string ASSET_PATH_NAME = "CSV/CSVArenaSeasonRewardClient";
/// <summary>
/// Holds the single instance. Instance() creates it on first use and never rebuilds it.
/// </summary>
static private CSVArenaSeasonRewardClient ms_kInstance;
/// <summary>
/// Static so that IsAssetPreloaded can load it before any instance exists.
/// </summary>
private static AssetResource _asset;
/// <summary>
/// Entries are added only by InitCSV within this class.
/// </summary>
public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();
private CSVArenaSeasonRewardClient()
{
    InitCSV();
}

public static CSVArenaSeasonRewardClient Instance()
{
    if (ms_kInstance == null)
    {
      ms_kInstance = new CSVArenaSeasonRewardClient();
    }
    return ms_kInstance;
}

/// <summary>
/// Returns false when the loader gives no resource, after logging, and also when the resource is
/// not yet loaded.
/// </summary>
public static bool IsAssetPreloaded()
{
    if (_asset == null)
    {
        _asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
        if (_asset == null)
        {
            Debug.LogError("CSVArenaSeasonRewardClient file is missing, since it is null when IsAssetPreloaded! ");
        }
    }
    return _asset != null && _asset.IsLoaded;
}

/// <summary>
/// One dictionary probe shared by every Get* method; null signals an unknown id.
/// </summary>
public Item GetItem(int nIndex)
{
    Item item;
    if (m_kItems.TryGetValue(nIndex, out item))
    {
        return item;
    }
    return null;
}

private void InitCSV()
{
    if (_asset == null)
    {
        Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVArenaSeasonRewardClient");
        return;
    }
    // A resource that exists but is not loaded is only logged, and the singleton then stays empty.
    if (!_asset.IsLoaded)
    {
        Debug.LogError(" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
        return;
    }
    var textAsset = _asset.Asset as TextAsset;
    if (textAsset == null)
    {
        return;
    }
    var charBuffer = Encoding.UTF8.GetChars(textAsset.bytes);
    // Flips the low eight bits of each char except 0 and 255, which are left alone so they do not
    // swap into each other. For example, 0x20 becomes 0xDF.
    for (int i = 0; i < charBuffer.Length; ++i)
    {
        if (charBuffer[i] == 255 || charBuffer[i] == 0)
        {
            continue;
        }
        charBuffer[i] ^= (char)255;
    }
    var text = new string(charBuffer);
    var by = Encoding.UTF8.GetBytes(text);
    var bStream = new System.IO.MemoryStream(by);
    System.IO.StreamReader sReader = null;
    try
    {
        sReader = new System.IO.StreamReader(bStream, Encoding.UTF8);
        sReader.ReadLine();
        sReader.ReadLine();
        // The field count of the third line becomes the width that every data row is compared to.
        string szLine = sReader.ReadLine();
        string[] arrFields = CSVReader.SplitCsvLine(szLine);
        var nColDefineCount = arrFields.Length;
        szLine = sReader.ReadLine();
        // The first data line is the fourth line of the file, after two skipped lines and the
        // header.
        var nLineNo = 4;
        while (szLine!=null)
        {
            arrFields = CSVReader.SplitCsvLine(szLine);
            // A width mismatch is logged, but the row is still parsed. Missing trailing fields
            // then throw on indexing.
            if (arrFields.Length != nColDefineCount)
            {
                Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVArenaSeasonRewardClient: {1} != {2}", nLineNo, arrFields.Length, nColDefineCount));
            }
            Item stcItem = new Item();
            if (0 >= arrFields.Length)
            {
                Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVArenaSeasonRewardClient", nLineNo));
            }
            stcItem.id = System.Convert.ToInt32 (arrFields[0]);
            if (1 >= arrFields.Length)
            {
                Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVArenaSeasonRewardClient", nLineNo));
            }
            // Integer columns are parsed with Convert.ToInt32, so blank or non-numeric cells throw
            // FormatException and stop the load.
            stcItem.nSeasonNum = System.Convert.ToInt32 (arrFields[1]);
            if (2 >= arrFields.Length)
            {
                Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVArenaSeasonRewardClient", nLineNo));
            }
            // Start and end times stay as trimmed strings; no date parsing happens in this class.
            stcItem.strStartTime = arrFields[2].Trim();
            if (3 >= arrFields.Length)
            {
                Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVArenaSeasonRewardClient", nLineNo));
            }
            stcItem.strEndTime = arrFields[3].Trim();
            if (4 >= arrFields.Length)
            {
                Debug.LogError(string.Format("Column is less than 5 in Line {0} CSVArenaSeasonRewardClient", nLineNo));
            }
            stcItem.nArenaCount = System.Convert.ToInt32 (arrFields[4]);
            if (5 >= arrFields.Length)
            {
                Debug.LogError(string.Format("Column is less than 6 in Line {0} CSVArenaSeasonRewardClient", nLineNo));
            }
            stcItem.strLevelName = arrFields[5].Trim();
            if (6 >= arrFields.Length)
            {
                Debug.LogError(string.Format("Column is less than 7 in Line {0} CSVArenaSeasonRewardClient", nLineNo));
            }
            stcItem.strSeasonReward = arrFields[6].Trim();
            if (7 >= arrFields.Length)
            {
                Debug.LogError(string.Format("Column is less than 8 in Line {0} CSVArenaSeasonRewardClient", nLineNo));
            }
            stcItem.strLoserDetails = arrFields[7].Trim();
            if (8 >= arrFields.Length)
            {
                Debug.LogError(string.Format("Column is less than 9 in Line {0} CSVArenaSeasonRewardClient", nLineNo));
            }
            stcItem.strWinnerDetails = arrFields[8].Trim();
            if (9 >= arrFields.Length)
            {
                Debug.LogError(string.Format("Column is less than 10 in Line {0} CSVArenaSeasonRewardClient", nLineNo));
            }
            // Column 9 is the last one read, so a row needs at least ten fields to load.
            stcItem.strSeasonTex = arrFields[9].Trim();
            // After logging, Add throws on the repeated id and the catch reports it. Rows from
            // this line on are dropped.
            if (m_kItems.ContainsKey(stcItem.id))
            {
                Debug.LogError(string.Format("The id {0} is duplicated in CSVArenaSeasonRewardClient, line {1}", stcItem.id, nLineNo));
            }
            m_kItems.Add(stcItem.id, stcItem);
            szLine = sReader.ReadLine();
            nLineNo++;
        }
        sReader.Close();
        sReader.Dispose();
    }
    catch (Exception e)
    {
        // Only the exception message is logged. Rows parsed before the failure remain in m_kItems.
        Debug.LogError("CSVArenaSeasonRewardClient load failed");
        Debug.LogError(e.Message);
        sReader.Close();
        sReader.Dispose();
    }
    finally
    {
        // Runs whether the parse finished or threw, so the asset is released once the try block
        // has been entered.
        _asset.Unload();
        _asset = null;
    }
}

/// <summary>
/// Returns the id unchanged, so a true result just confirms that the row exists.
/// </summary>
public bool Getd(int csvid, out int nValue)
{
    var item = GetItem(csvid);
    if (item == null)
    {
        nValue = default(int);
        return false;
    }
    nValue = item.id;
    return true;
}

/// <summary>
/// An unknown id gives 0 and false. Only the bool separates a missing row from a stored 0.
/// </summary>
public bool GetSeasonNum(int csvid, out int nValue)
{
    // 第几赛季
    var item = GetItem(csvid);
    if (item == null)
    {
        nValue = default(int);
        return false;
    }
    nValue = item.nSeasonNum;
    return true;
}

public bool GetStartTime(int csvid, out string strValue)
{
    // 赛季开始时间
    var item = GetItem(csvid);
    if (item == null)
    {
        strValue = string.Empty;
        return false;
    }
    strValue = item.strStartTime;
    return true;
}

public bool GetEndTime(int csvid, out string strValue)
{
    // 赛季结束时间
    var item = GetItem(csvid);
    if (item == null)
    {
        strValue = string.Empty;
        return false;
    }
    strValue = item.strEndTime;
    return true;
}

public bool GetArenaCount(int csvid, out int nValue)
{
    // 参赛场数
    var item = GetItem(csvid);
    if (item == null)
    {
        nValue = default(int);
        return false;
    }
    nValue = item.nArenaCount;
    return true;
}

public bool GetLevelName(int csvid, out string strValue)
{
    // 称号id
    var item = GetItem(csvid);
    if (item == null)
    {
        strValue = string.Empty;
        return false;
    }
    strValue = item.strLevelName;
    return true;
}

/// <summary>
/// Strings come back trimmed as read. An unknown id gives string.Empty and false.
/// </summary>
public bool GetSeasonReward(int csvid, out string strValue)
{
    // 赛季奖励字符串
    var item = GetItem(csvid);
    if (item == null)
    {
        strValue = string.Empty;
        return false;
    }
    strValue = item.strSeasonReward;
    return true;
}

public bool GetLoserDetails(int csvid, out string strValue)
{
    // 战败详细描述
    var item = GetItem(csvid);
    if (item == null)
    {
        strValue = string.Empty;
        return false;
    }
    strValue = item.strLoserDetails;
    return true;
}

public bool GetWinnerDetails(int csvid, out string strValue)
{
    // 战胜详细描述
    var item = GetItem(csvid);
    if (item == null)
    {
        strValue = string.Empty;
        return false;
    }
    strValue = item.strWinnerDetails;
    return true;
}

public bool GetSeasonTex(int csvid, out string strValue)
{
    // 赛季图片
    var item = GetItem(csvid);
    if (item == null)
    {
        strValue = string.Empty;
        return false;
    }
    strValue = item.strSeasonTex;
    return true;
}

/// <summary>
/// One data row; the fields follow columns 0 to 9 in declaration order.
/// </summary>
public class Item
{
    public int id;
    public int nSeasonNum;
    // 第几赛季
    public string strStartTime;
    // 赛季开始时间
    public string strEndTime;
    // 赛季结束时间
    public int nArenaCount;
    // 参赛场数
    public string strLevelName;
    // 称号id
    public string strSeasonReward;
    // 赛季奖励字符串
    public string strLoserDetails;
    // 战败详细描述
    public string strWinnerDetails;
    // 战胜详细描述
    public string strSeasonTex;
    // 赛季图片
}
}
