/*
 * Loads a table of rows keyed by integer id from a text asset and answers lookups on it.
 * IsAssetPreloaded runs first: it fetches the asset through AssetLoader into the static _asset and
 * reports whether it has loaded. The first Instance() call then runs the private constructor,
 * whose InitCSV transforms the asset's characters, parses each line after a three-line header into
 * an Item in m_kItems, and releases _asset. Instance() must therefore follow a successful
 * IsAssetPreloaded; otherwise the singleton is built once with an empty table and is never
 * rebuilt. The Get methods each read one field of a row by id and report through their bool result
 * whether that id exists.
 */
using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine;


public class CSVLoading
{
    /// <summary>
    /// One data row; each field takes the column at its own position in the line, from id at column
    /// 0 to strDesc at column 8.
    /// </summary>
    public class Item
    {
        /// <summary>
        /// Column 0, parsed with Convert.ToInt32; also the key under which the row is stored in
        /// m_kItems.
        /// </summary>
        public int id;          //loading页编号
        public int nType;          //挡板类型：1仅挡板，2挡板+人物
        /// <summary>
        /// Column 2, kept as text with surrounding whitespace trimmed.
        /// </summary>
        public string strCardGroupName;          //卡片对应sprite名
        /// <summary>
        /// Columns 3 to 7 fill nCardId1 to nCardId5 in that order.
        /// </summary>
        public int nCardId1;          //卡片1对应表
        public int nCardId2;          //卡片2对应表
        public int nCardId3;          //卡片3对应表
        public int nCardId4;          //卡片4对应表
        public int nCardId5;          //卡片5对应表
        public string strDesc;          //描述（策划参考）
    }
    /// <summary>
    /// Path handed to AssetLoader.TryLoadExternalAsset.
    /// </summary>
    const string ASSET_PATH_NAME = "CSV/CSVLoading";
    /// <summary>
    /// Created lazily by Instance() and never reset, so the table is parsed at most once per run.
    /// </summary>
    static CSVLoading ms_kInstance;
    /// <summary>
    /// Set by IsAssetPreloaded and read by InitCSV, which unloads it and sets it back to null once
    /// parsing starts. It is static because it must exist before the instance does.
    /// </summary>
    static AssetResource _asset;
    /// <summary>
    /// Filled only by InitCSV; being public, callers can also read or change it directly.
    /// </summary>
    public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();

    private CSVLoading()
    {
        // Parsing happens here, so whatever _asset holds at the first Instance() call decides the
        // table's contents.
        InitCSV();
    }

    /// <summary>
    /// Creates and parses on the first call only; a load that failed or found no asset is not
    /// retried on later calls.
    /// </summary>
    public static CSVLoading Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVLoading();
        }
        return ms_kInstance;

    }

    /// <summary>
    /// Loads only while _asset is null, so repeated calls before Instance() reuse one handle.
    /// Returns true only when the handle exists and reports IsLoaded. Because InitCSV clears
    /// _asset, a call made after the instance exists loads the asset again.
    /// </summary>
    public static bool IsAssetPreloaded()
    {
        if (null == _asset)
        {
            _asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
            if (null == _asset)
            {
                Debug.LogError("CSVLoading file is missing, since it is null when IsAssetPreloaded! ");
            }
        }
        return ((null != _asset) && (_asset.IsLoaded));
    }

    /// <summary>
    /// Returns null instead of throwing for an unknown id; every Get method below is built on this.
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

    void InitCSV()
    {
        // This logs and returns, leaving the table empty when _asset is null.
        if (null == _asset)
        {
            Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVLoading");
            return;
        }

        if (!_asset.IsLoaded)
        {
            Debug.LogError(" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
            return;
        }
        // Any asset that is not a TextAsset returns here, before the try block, so on this path
        // _asset is neither unloaded nor cleared.
        TextAsset cCsv = _asset.Asset as TextAsset;
        if (null == cCsv)
        {
            return;
        }


        var textBytes = cCsv.bytes;
        var charArray = System.Text.Encoding.UTF8.GetChars(textBytes);

        // Each char other than U+0000 and U+00FF has its low eight bits inverted by XOR with 0xFF;
        // for example, 'A' (0x41) becomes 0xBE, and 0xBE becomes 0x41 again. Those two skipped
        // values would otherwise swap with each other, so they pass through unchanged.
        for (int i = 0; i < charArray.Length; i++)
        {
            if (charArray[i] == (char)255 || charArray[i]==(char)0)
            {
                continue;
            }
            charArray[i] ^= (char)255;
        }

        string dataStr = new string(charArray);

        // The transformed text is encoded back to UTF-8 so that StreamReader can split it into
        // lines.
        byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(dataStr);
        MemoryStream stream = new MemoryStream(byteArray);

        StreamReader reader = null;
        try
        {
            reader = new StreamReader(stream, System.Text.Encoding.UTF8);
            // The first two lines are discarded. The third only sets nColumnNum, the field count
            // that every data row is checked against.
            reader.ReadLine();
            reader.ReadLine();

            string strLine = reader.ReadLine();
            string[] strArray = CSVReader.SplitCsvLine(strLine);
            int nColumnNum = strArray.Length;

            strLine = reader.ReadLine();
            // One-based file line number of the first data row, used only in log messages.
            int nLineNumber = 4;
            while (strLine != null)
            {
                strArray = CSVReader.SplitCsvLine(strLine);

                // A mismatch is only logged; the row is still parsed.
                if (strArray.Length != nColumnNum)
                {
                    Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVLoading: {1} != {2}", nLineNumber, strArray.Length, nColumnNum));
                }
                Item item = new Item();
                // Each length check only logs. The index access after it still throws
                // IndexOutOfRangeException on a short row, and Convert.ToInt32 throws
                // FormatException on empty or non-numeric text. Either way the load ends in the
                // catch block, and rows already added are kept.
                if (0 >= strArray.Length)
                {
                    Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVLoading", nLineNumber));
                }
                item.id = System.Convert.ToInt32(strArray[0]);
                if (1 >= strArray.Length)
                {
                    Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVLoading", nLineNumber));
                }
                item.nType = System.Convert.ToInt32(strArray[1]);
                if (2 >= strArray.Length)
                {
                    Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVLoading", nLineNumber));
                }
                item.strCardGroupName = strArray[2].Trim();
                if (3 >= strArray.Length)
                {
                    Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVLoading", nLineNumber));
                }
                item.nCardId1 = System.Convert.ToInt32(strArray[3]);
                if (4 >= strArray.Length)
                {
                    Debug.LogError(string.Format("Column is less than 5 in Line {0} CSVLoading", nLineNumber));
                }
                item.nCardId2 = System.Convert.ToInt32(strArray[4]);
                if (5 >= strArray.Length)
                {
                    Debug.LogError(string.Format("Column is less than 6 in Line {0} CSVLoading", nLineNumber));
                }
                item.nCardId3 = System.Convert.ToInt32(strArray[5]);
                if (6 >= strArray.Length)
                {
                    Debug.LogError(string.Format("Column is less than 7 in Line {0} CSVLoading", nLineNumber));
                }
                item.nCardId4 = System.Convert.ToInt32(strArray[6]);
                if (7 >= strArray.Length)
                {
                    Debug.LogError(string.Format("Column is less than 8 in Line {0} CSVLoading", nLineNumber));
                }
                item.nCardId5 = System.Convert.ToInt32(strArray[7]);
                if (8 >= strArray.Length)
                {
                    Debug.LogError(string.Format("Column is less than 9 in Line {0} CSVLoading", nLineNumber));
                }
                item.strDesc = strArray[8].Trim();

                // A duplicate id is logged, and then Add throws ArgumentException. The first row
                // with that id stays, and no later rows are read.
                if (m_kItems.ContainsKey(item.id))
                {
                    Debug.LogError(string.Format("The id {0} is duplicated in CSVLoading, line {1}", item.id, nLineNumber));
                }
                m_kItems.Add(item.id, item);
                strLine = reader.ReadLine();
                nLineNumber++;
            }
            reader.Close();
            reader.Dispose();

        }
        catch (Exception ex)
        {
            // Only the exception message is logged; rows added before the failure remain in
            // m_kItems.
            Debug.LogError("CSVLoading load failed");
            Debug.LogError(ex.Message);
            reader.Close();
            reader.Dispose();
        }
        finally
        {
            // Runs after success or failure alike, so once parsing has begun the asset is always
            // released and _asset is cleared.
            _asset.Unload();
            _asset = null;
        }
    }

    /// <summary>
    /// Returns the id itself, so in effect it only tells whether a row exists. An unknown id gives
    /// false and 0; each getter below follows the same pattern, with string.Empty for text fields.
    /// </summary>
    public bool Getd(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (null == item)
        {
            nValue = 0;
            return false;
        }
        nValue = item.id;
        return true;
    }

    /// <summary>
    /// This overloads object.GetType(); the parameterless form still returns the runtime Type.
    /// </summary>
    public bool GetType(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (null == item)
        {
            nValue = 0;
            return false;
        }
        nValue = item.nType;
        return true;
    }

    public bool GetCardGroupName(int csvid, out string strValue)
    {
        Item item = GetItem(csvid);
        if (null == item)
        {
            strValue = string.Empty;
            return false;
        }
        strValue = item.strCardGroupName;
        return true;
    }

    public bool GetCardId1(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (null == item)
        {
            nValue = 0;
            return false;
        }
        nValue = item.nCardId1;
        return true;
    }

    public bool GetCardId2(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (null == item)
        {
            nValue = 0;
            return false;
        }
        nValue = item.nCardId2;
        return true;
    }

    public bool GetCardId3(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (null == item)
        {
            nValue = 0;
            return false;
        }
        nValue = item.nCardId3;
        return true;
    }

    public bool GetCardId4(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (null == item)
        {
            nValue = 0;
            return false;
        }
        nValue = item.nCardId4;
        return true;
    }

    public bool GetCardId5(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (null == item)
        {
            nValue = 0;
            return false;
        }
        nValue = item.nCardId5;
        return true;
    }

    public bool GetDesc(int csvid, out string strValue)
    {
        Item item = GetItem(csvid);
        if (null == item)
        {
            strValue = string.Empty;
            return false;
        }
        strValue = item.strDesc;
        return true;
    }

};
