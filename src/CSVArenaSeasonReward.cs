/*
 * Parses an arena season reward table from a text asset into rows keyed by integer id, with one
 * lookup method per column. IsAssetPreloaded must succeed before the first Instance() call, since
 * the constructor parses immediately and InitCSV then unloads and clears the static _asset. Rows
 * are read by fixed position: four integer columns, then two trimmed strings. The header line only
 * fixes the expected column count.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CSVArenaSeasonReward
{
private const string ASSET_PATH_NAME = "CSV/CSVArenaSeasonReward";
/// <summary>
/// Set by the first Instance() call and never replaced, so the table is parsed at most once.
/// </summary>
static private CSVArenaSeasonReward ms_kInstance;
private static AssetResource _asset;
public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();
private CSVArenaSeasonReward()
{
    InitCSV();
}

public static CSVArenaSeasonReward Instance()
{
    if (ms_kInstance == null)
    {
      ms_kInstance = new CSVArenaSeasonReward();
    }
    return ms_kInstance;
}

/// <summary>
/// Repeated calls reuse the held resource instead of loading again, until InitCSV releases it.
/// </summary>
public static bool IsAssetPreloaded()
{
    if (_asset == null)
    {
        _asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
        if (_asset == null)
        {
            Debug.LogError("CSVArenaSeasonReward file is missing, since it is null when IsAssetPreloaded! ");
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

/// <summary>
/// Restores the chars by XOR, re-encodes them as UTF-8, and skips two lines. It then takes the
/// column count from the third line and builds one Item per remaining line until ReadLine returns
/// null.
/// </summary>
private void InitCSV()
{
    if (_asset == null)
    {
        Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVArenaSeasonReward");
        return;
    }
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
    // For example, a char 0x30 becomes 0xCF and 0xCF becomes 0x30. Chars 0 and 255 pass through
    // unchanged.
    for (int i = 0; i < charBuffer.Length; ++i)
    {
        if (charBuffer[i] == 255 || charBuffer[i] == 0)
        {
            continue;
        }
        charBuffer[i] ^= (char)255;
    }
    var text = new string(charBuffer);
    // The restored string is turned back into UTF-8 bytes only so that StreamReader can split it
    // into lines.
    var by = Encoding.UTF8.GetBytes(text);
    var bStream = new System.IO.MemoryStream(by);
    System.IO.StreamReader sReader = null;
    try
    {
        sReader = new System.IO.StreamReader(bStream, Encoding.UTF8);
        sReader.ReadLine();
        sReader.ReadLine();
        string szLine = sReader.ReadLine();
        string[] arrFields = CSVReader.SplitCsvLine(szLine);
        var nColDefineCount = arrFields.Length;
        szLine = sReader.ReadLine();
        // Counts file lines, including the two skipped lines and the header, for the error
        // messages.
        var nLineNo = 4;
        while (szLine!=null)
        {
            arrFields = CSVReader.SplitCsvLine(szLine);
            if (arrFields.Length != nColDefineCount)
            {
                Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVArenaSeasonReward: {1} != {2}", nLineNo, arrFields.Length, nColDefineCount));
            }
            Item stcItem = new Item();
            if (0 >= arrFields.Length)
            {
                Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVArenaSeasonReward", nLineNo));
            }
            // A missing field or non-numeric text throws here. The catch logs it and loading
            // stops, keeping the rows already added.
            stcItem.id = System.Convert.ToInt32 (arrFields[0]);
            if (1 >= arrFields.Length)
            {
                Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVArenaSeasonReward", nLineNo));
            }
            stcItem.nType = System.Convert.ToInt32 (arrFields[1]);
            if (2 >= arrFields.Length)
            {
                Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVArenaSeasonReward", nLineNo));
            }
            // Stored raw; this class does not interpret the level type or parameter.
            stcItem.nLevelType = System.Convert.ToInt32 (arrFields[2]);
            if (3 >= arrFields.Length)
            {
                Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVArenaSeasonReward", nLineNo));
            }
            stcItem.nLevelParam = System.Convert.ToInt32 (arrFields[3]);
            if (4 >= arrFields.Length)
            {
                Debug.LogError(string.Format("Column is less than 5 in Line {0} CSVArenaSeasonReward", nLineNo));
            }
            stcItem.strNormalReward = arrFields[4].Trim();
            if (5 >= arrFields.Length)
            {
                Debug.LogError(string.Format("Column is less than 6 in Line {0} CSVArenaSeasonReward", nLineNo));
            }
            stcItem.strStoneReward = arrFields[5].Trim();
            // Only logged. The Add below then throws for the duplicate and ends the load in the
            // catch block.
            if (m_kItems.ContainsKey(stcItem.id))
            {
                Debug.LogError(string.Format("The id {0} is duplicated in CSVArenaSeasonReward, line {1}", stcItem.id, nLineNo));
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
        Debug.LogError("CSVArenaSeasonReward load failed");
        Debug.LogError(e.Message);
        sReader.Close();
        sReader.Dispose();
    }
    finally
    {
        // Releases the asset on every path through the try, whether parsing finished or failed.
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
/// An overload that takes an id and an out parameter; object.GetType(), which has no parameters, is
/// unaffected.
/// </summary>
public bool GetType(int csvid, out int nValue)
{
    var item = GetItem(csvid);
    if (item == null)
    {
        nValue = default(int);
        return false;
    }
    nValue = item.nType;
    return true;
}

public bool GetLevelType(int csvid, out int nValue)
{
    // 类型0：全部，1：3星，2：2星
    var item = GetItem(csvid);
    if (item == null)
    {
        nValue = default(int);
        return false;
    }
    nValue = item.nLevelType;
    return true;
}

public bool GetLevelParam(int csvid, out int nValue)
{
    // 据类型不同意义不同
    var item = GetItem(csvid);
    if (item == null)
    {
        nValue = default(int);
        return false;
    }
    nValue = item.nLevelParam;
    return true;
}

/// <summary>
/// Reward strings come back as stored after trimming, or string.Empty with false for an unknown id.
/// </summary>
public bool GetNormalReward(int csvid, out string strValue)
{
    // 普通奖励
    var item = GetItem(csvid);
    if (item == null)
    {
        strValue = string.Empty;
        return false;
    }
    strValue = item.strNormalReward;
    return true;
}

public bool GetStoneReward(int csvid, out string strValue)
{
    // 精锐奖励
    var item = GetItem(csvid);
    if (item == null)
    {
        strValue = string.Empty;
        return false;
    }
    strValue = item.strStoneReward;
    return true;
}

/// <summary>
/// One row; the fields map to columns 0 to 5 in declaration order.
/// </summary>
public class Item
{
    public int id;
    public int nType;
    public int nLevelType;
    // 类型0：全部，1：3星，2：2星
    public int nLevelParam;
    // 据类型不同意义不同
    public string strNormalReward;
    // 普通奖励
    public string strStoneReward;
    // 精锐奖励
}
}
