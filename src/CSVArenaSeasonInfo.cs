/*
 * Parses an arena season table from a text asset into m_kItems, which holds rows keyed by the
 * integer id column, and returns one column per Get* call. IsAssetPreloaded must return true
 * before the first Instance() call. The constructor parses at once through InitCSV, which then
 * unloads the static _asset and sets it to null. If Instance() runs first, InitCSV only logs an
 * error, and the singleton keeps an empty table because Instance never builds a second object.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CSVArenaSeasonInfo
{
private const string ASSET_PATH_NAME = "CSV/CSVArenaSeasonInfo";
/// <summary>
/// Built by the first Instance() call and reused afterwards, so a failed first parse is never
/// retried.
/// </summary>
static private CSVArenaSeasonInfo ms_kInstance;
/// <summary>
/// Shared by IsAssetPreloaded, which fills it, and InitCSV, which consumes it and clears it in its
/// finally block.
/// </summary>
private static AssetResource _asset;
public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();
private CSVArenaSeasonInfo()
{
    InitCSV();
}

public static CSVArenaSeasonInfo Instance()
{
    if (ms_kInstance == null)
    {
      ms_kInstance = new CSVArenaSeasonInfo();
    }
    return ms_kInstance;
}

/// <summary>
/// Loads only while _asset is null. After InitCSV has cleared it, a later call loads the asset
/// again, though the singleton never parses it a second time.
/// </summary>
public static bool IsAssetPreloaded()
{
    if (_asset == null)
    {
        _asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
        if (_asset == null)
        {
            Debug.LogError("CSVArenaSeasonInfo file is missing, since it is null when IsAssetPreloaded! ");
        }
    }
    return _asset != null && _asset.IsLoaded;
}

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
        Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVArenaSeasonInfo");
        return;
    }
    // This branch and the null-asset branch return before the try block, which leaves the table
    // empty.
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
    // Every char except 0 and 255 has its low eight bits flipped by XOR with 255. For example,
    // 0x41 becomes 0xBE and 0xBE becomes 0x41, so the step is its own inverse. 0 and 255 are
    // skipped because flipping would swap them.
    var charBuffer = Encoding.UTF8.GetChars(textAsset.bytes);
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
        // The first two lines are skipped. The third only supplies the field count that each data
        // row is checked against.
        sReader.ReadLine();
        sReader.ReadLine();
        string szLine = sReader.ReadLine();
        string[] arrFields = CSVReader.SplitCsvLine(szLine);
        var nColDefineCount = arrFields.Length;
        szLine = sReader.ReadLine();
        // Data starts on the fourth line of the file, so nLineNo matches file lines in the error
        // messages.
        var nLineNo = 4;
        while (szLine!=null)
        {
            arrFields = CSVReader.SplitCsvLine(szLine);
            // A wrong column count is only logged. Surplus fields are ignored and the row is still
            // parsed.
            if (arrFields.Length != nColDefineCount)
            {
                Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVArenaSeasonInfo: {1} != {2}", nLineNo, arrFields.Length, nColDefineCount));
            }
            Item stcItem = new Item();
            // These checks only log. If the field really is missing, the next index throws
            // IndexOutOfRangeException, and the catch ends loading with the earlier rows kept.
            if (0 >= arrFields.Length)
            {
                Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVArenaSeasonInfo", nLineNo));
            }
            // Convert.ToInt32 throws FormatException on empty or non-numeric text, which ends the
            // load at this row in the same way.
            stcItem.id = System.Convert.ToInt32 (arrFields[0]);
            if (1 >= arrFields.Length)
            {
                Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVArenaSeasonInfo", nLineNo));
            }
            stcItem.nUIndex = System.Convert.ToInt32 (arrFields[1]);
            if (2 >= arrFields.Length)
            {
                Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVArenaSeasonInfo", nLineNo));
            }
            // String columns are trimmed. Integer columns reach Convert.ToInt32 untrimmed, and it
            // accepts surrounding whitespace.
            stcItem.strOpenTime = arrFields[2].Trim();
            if (3 >= arrFields.Length)
            {
                Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVArenaSeasonInfo", nLineNo));
            }
            stcItem.iHoldTime = System.Convert.ToInt32 (arrFields[3]);
            if (4 >= arrFields.Length)
            {
                Debug.LogError(string.Format("Column is less than 5 in Line {0} CSVArenaSeasonInfo", nLineNo));
            }
            stcItem.strCloseTime = arrFields[4].Trim();
            if (5 >= arrFields.Length)
            {
                Debug.LogError(string.Format("Column is less than 6 in Line {0} CSVArenaSeasonInfo", nLineNo));
            }
            stcItem.strSeasonReward = arrFields[5].Trim();
            if (6 >= arrFields.Length)
            {
                Debug.LogError(string.Format("Column is less than 7 in Line {0} CSVArenaSeasonInfo", nLineNo));
            }
            stcItem.nSeasonRewardType = System.Convert.ToInt32 (arrFields[6]);
            if (7 >= arrFields.Length)
            {
                Debug.LogError(string.Format("Column is less than 8 in Line {0} CSVArenaSeasonInfo", nLineNo));
            }
            stcItem.nBuyChanceCount = System.Convert.ToInt32 (arrFields[7]);
            // A repeated id is logged, then Dictionary.Add throws ArgumentException. The first row
            // with that id stays and no later rows are read.
            if (m_kItems.ContainsKey(stcItem.id))
            {
                Debug.LogError(string.Format("The id {0} is duplicated in CSVArenaSeasonInfo, line {1}", stcItem.id, nLineNo));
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
        Debug.LogError("CSVArenaSeasonInfo load failed");
        Debug.LogError(e.Message);
        sReader.Close();
        sReader.Dispose();
    }
    finally
    {
        // Runs after success or failure alike and releases the asset, so IsAssetPreloaded would
        // have to load it again for any further use.
        _asset.Unload();
        _asset = null;
    }
}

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
/// Works like every getter here: an unknown id gives false with 0 or string.Empty, otherwise true
/// with the stored column.
/// </summary>
public bool GetUIndex(int csvid, out int nValue)
{
    // 按钮显示显示
    var item = GetItem(csvid);
    if (item == null)
    {
        nValue = default(int);
        return false;
    }
    nValue = item.nUIndex;
    return true;
}

public bool GetOpenTime(int csvid, out string strValue)
{
    // 赛程开启时间
    var item = GetItem(csvid);
    if (item == null)
    {
        strValue = string.Empty;
        return false;
    }
    strValue = item.strOpenTime;
    return true;
}

public bool GetHoldTime(int csvid, out int nValue)
{
    // 赛程持续时间(小时)
    var item = GetItem(csvid);
    if (item == null)
    {
        nValue = default(int);
        return false;
    }
    nValue = item.iHoldTime;
    return true;
}

public bool GetCloseTime(int csvid, out string strValue)
{
    // 赛程关闭时间
    var item = GetItem(csvid);
    if (item == null)
    {
        strValue = string.Empty;
        return false;
    }
    strValue = item.strCloseTime;
    return true;
}

public bool GetSeasonReward(int csvid, out string strValue)
{
    // 赛季奖励entryID/Num;entryID/Num
    var item = GetItem(csvid);
    if (item == null)
    {
        strValue = string.Empty;
        return false;
    }
    strValue = item.strSeasonReward;
    return true;
}

public bool GetSeasonRewardType(int csvid, out int nValue)
{
    // 赛季奖励配置类型0：没有购买1：不买也发2：买了才发
    var item = GetItem(csvid);
    if (item == null)
    {
        nValue = default(int);
        return false;
    }
    nValue = item.nSeasonRewardType;
    return true;
}

public bool GetBuyChanceCount(int csvid, out int nValue)
{
    // 每个赛程单独设置购买挑战券次数
    var item = GetItem(csvid);
    if (item == null)
    {
        nValue = default(int);
        return false;
    }
    nValue = item.nBuyChanceCount;
    return true;
}

/// <summary>
/// One data row. InitCSV fills its fields from columns 0 to 7 in declaration order.
/// </summary>
public class Item
{
    public int id;
    public int nUIndex;
    // 按钮显示显示
    public string strOpenTime;
    // 赛程开启时间
    public int iHoldTime;
    // 赛程持续时间(小时)
    public string strCloseTime;
    // 赛程关闭时间
    public string strSeasonReward;
    // 赛季奖励entryID/Num;entryID/Num
    public int nSeasonRewardType;
    // 赛季奖励配置类型0：没有购买1：不买也发2：买了才发
    public int nBuyChanceCount;
    // 每个赛程单独设置购买挑战券次数
}
}
