/*
 * Loads arena text rows from a text asset into m_kItems keyed by id. Each row holds an id, a type,
 * a parameter and a text string, and Get* methods return single columns. IsAssetPreloaded must
 * return true before the first Instance() call, because the constructor parses once and InitCSV
 * releases the asset afterwards.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CSVArenaTextInfo
{
private const string ASSET_PATH_NAME = "CSV/CSVArenaTextInfo";
static private CSVArenaTextInfo ms_kInstance;
private static AssetResource _asset;
public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();
/// <summary>
/// Private; the only way to construct it is Instance(), which parses the table immediately.
/// </summary>
private CSVArenaTextInfo()
{
    InitCSV();
}

public static CSVArenaTextInfo Instance()
{
    if (ms_kInstance == null)
    {
      ms_kInstance = new CSVArenaTextInfo();
    }
    return ms_kInstance;
}

/// <summary>
/// Logs an error when the loader returns no resource. The result stays false until a loaded
/// resource is held.
/// </summary>
public static bool IsAssetPreloaded()
{
    if (_asset == null)
    {
        _asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
        if (_asset == null)
        {
            Debug.LogError("CSVArenaTextInfo file is missing, since it is null when IsAssetPreloaded! ");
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
        Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVArenaTextInfo");
        return;
    }
    if (!_asset.IsLoaded)
    {
        Debug.LogError(" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
        return;
    }
    // A non-text asset ends the parse silently, leaving the table empty.
    var textAsset = _asset.Asset as TextAsset;
    if (textAsset == null)
    {
        return;
    }
    var charBuffer = Encoding.UTF8.GetChars(textAsset.bytes);
    // XOR with 255 flips the low eight bits of each char, so 0x61 becomes 0x9E. Chars 0 and 255
    // are skipped.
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
        string szLine = sReader.ReadLine();
        string[] arrFields = CSVReader.SplitCsvLine(szLine);
        // Only the field count of the header is used; columns are read by position.
        var nColDefineCount = arrFields.Length;
        szLine = sReader.ReadLine();
        // Starts at 4 because two lines are skipped and the header is the third.
        var nLineNo = 4;
        while (szLine!=null)
        {
            arrFields = CSVReader.SplitCsvLine(szLine);
            if (arrFields.Length != nColDefineCount)
            {
                Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVArenaTextInfo: {1} != {2}", nLineNo, arrFields.Length, nColDefineCount));
            }
            Item stcItem = new Item();
            if (0 >= arrFields.Length)
            {
                Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVArenaTextInfo", nLineNo));
            }
            // Rows need four fields. A missing field or a non-numeric integer cell throws, and the
            // catch stops the load with earlier rows kept.
            stcItem.id = System.Convert.ToInt32 (arrFields[0]);
            if (1 >= arrFields.Length)
            {
                Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVArenaTextInfo", nLineNo));
            }
            stcItem.nType = System.Convert.ToInt32 (arrFields[1]);
            if (2 >= arrFields.Length)
            {
                Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVArenaTextInfo", nLineNo));
            }
            stcItem.nParam = System.Convert.ToInt32 (arrFields[2]);
            if (3 >= arrFields.Length)
            {
                Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVArenaTextInfo", nLineNo));
            }
            // Trimming also removes leading and trailing spaces from the text itself.
            stcItem.strText = arrFields[3].Trim();
            // Logged first, then Add throws for the repeated id and ends the load.
            if (m_kItems.ContainsKey(stcItem.id))
            {
                Debug.LogError(string.Format("The id {0} is duplicated in CSVArenaTextInfo, line {1}", stcItem.id, nLineNo));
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
        Debug.LogError("CSVArenaTextInfo load failed");
        Debug.LogError(e.Message);
        sReader.Close();
        sReader.Dispose();
    }
    finally
    {
        // Runs after success or failure and unloads the asset, then nulls _asset.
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
/// An overload with an id and an out parameter that sits beside object.GetType() rather than
/// replacing it.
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

/// <summary>
/// Returns the parameter unchanged; nothing here checks it against nType.
/// </summary>
public bool GetParam(int csvid, out int nValue)
{
    // 称号类型为：0 代表称号ID
    var item = GetItem(csvid);
    if (item == null)
    {
        nValue = default(int);
        return false;
    }
    nValue = item.nParam;
    return true;
}

/// <summary>
/// Gives string.Empty and false for an unknown id, otherwise the trimmed text and true.
/// </summary>
public bool GetText(int csvid, out string strValue)
{
    // 各种称号说明
    var item = GetItem(csvid);
    if (item == null)
    {
        strValue = string.Empty;
        return false;
    }
    strValue = item.strText;
    return true;
}

/// <summary>
/// One row, filled from columns 0 to 3 in field order.
/// </summary>
public class Item
{
    public int id;
    public int nType;
    public int nParam;  // 称号类型为：0 代表称号ID
    public string strText;  // 各种称号说明
}
}
