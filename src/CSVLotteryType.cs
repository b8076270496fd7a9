/*
 * Builds a table of rows keyed by integer id from a text asset and serves field lookups on it.
 * IsAssetPreloaded must be called first: it loads the asset through AssetLoader into the static
 * _asset and tells whether it is ready. The first Instance() call then constructs the singleton,
 * whose InitCSV turns each character of the asset, parses the lines after a three-line header into
 * Item objects in m_kItems, and unloads _asset. Each Get method looks up one row by id and copies
 * out one field, returning false with a default value when the id is absent.
 */
using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine;


public class CSVLotteryType
{
    /// <summary>
    /// One data row, filled column by column: id from column 0 through nDesc from column 5.
    /// </summary>
    public class Item
    {
        /// <summary>
        /// Column 0, parsed with Convert.ToInt32; also the dictionary key.
        /// </summary>
        public int id;          //抽奖类型
        public int nResType;          //消耗资源类型(钻石/金元宝)
        public int nResCount;          //消耗资源值
        public int nGodValue;          //对应奖池的god_value
        public int nExtraResCount;          //额外抽奖几率(当nextra_num的所有随机几率都不命中时执行)，如钻(11)
        /// <summary>
        /// Column 5, stored as trimmed text.
        /// </summary>
        public string nDesc;          //描述（策划参考）
    }
    const string ASSET_PATH_NAME = "CSV/CSVLotteryType";
    /// <summary>
    /// Set only on the first Instance() call, so the table is parsed once per run.
    /// </summary>
    static CSVLotteryType ms_kInstance;
    /// <summary>
    /// Shared between IsAssetPreloaded, which fills it, and InitCSV, which consumes and clears it.
    /// </summary>
    static AssetResource _asset;
    public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();

    private CSVLotteryType()
    {
        // The table's contents depend on _asset at this moment, so an earlier successful
        // IsAssetPreloaded is required.
        InitCSV();
    }

    public static CSVLotteryType Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVLotteryType();
        }
        return ms_kInstance;

    }

    /// <summary>
    /// Calls TryLoadExternalAsset only while _asset is null. It is true only when a handle exists
    /// and IsLoaded is set; a missing asset is logged and gives false.
    /// </summary>
    public static bool IsAssetPreloaded()
    {
        if (null == _asset)
        {
            _asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
            if (null == _asset)
            {
                Debug.LogError("CSVLotteryType file is missing, since it is null when IsAssetPreloaded! ");
            }
        }
        return ((null != _asset) && (_asset.IsLoaded));
    }

    /// <summary>
    /// Yields null for an unknown id; every getter below relies on that.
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
            Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVLotteryType");
            return;
        }

        if (!_asset.IsLoaded)
        {
            Debug.LogError(" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
            return;
        }
        // A non-TextAsset returns before the try block, so _asset keeps its handle on this path.
        TextAsset cCsv = _asset.Asset as TextAsset;
        if (null == cCsv)
        {
            return;
        }


        var textBytes = cCsv.bytes;
        var charArray = System.Text.Encoding.UTF8.GetChars(textBytes);

        // XOR with 0xFF flips the low eight bits of every char except U+0000 and U+00FF, which
        // would otherwise turn into each other. For example, '0' (0x30) becomes 0xCF, and applying
        // it again gives 0x30.
        for (int i = 0; i < charArray.Length; i++)
        {
            if (charArray[i] == (char)255 || charArray[i]==(char)0)
            {
                continue;
            }
            charArray[i] ^= (char)255;
        }

        string dataStr = new string(charArray);

        byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(dataStr);
        MemoryStream stream = new MemoryStream(byteArray);

        StreamReader reader = null;
        try
        {
            reader = new StreamReader(stream, System.Text.Encoding.UTF8);
            // Two lines are discarded, and the third line's field count becomes nColumnNum.
            reader.ReadLine();
            reader.ReadLine();

            string strLine = reader.ReadLine();
            string[] strArray = CSVReader.SplitCsvLine(strLine);
            int nColumnNum = strArray.Length;

            strLine = reader.ReadLine();
            // Matches the file line of the first data row, counting from one, for error messages.
            int nLineNumber = 4;
            while (strLine != null)
            {
                strArray = CSVReader.SplitCsvLine(strLine);

                if (strArray.Length != nColumnNum)
                {
                    Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVLotteryType: {1} != {2}", nLineNumber, strArray.Length, nColumnNum));
                }
                Item item = new Item();
                // These checks only log; a short row still throws IndexOutOfRangeException at the
                // next index, and bad numbers throw FormatException from Convert.ToInt32. The load
                // then stops in the catch block, keeping the earlier rows.
                if (0 >= strArray.Length)
                {
                    Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVLotteryType", nLineNumber));
                }
                item.id = System.Convert.ToInt32(strArray[0]);
                if (1 >= strArray.Length)
                {
                    Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVLotteryType", nLineNumber));
                }
                item.nResType = System.Convert.ToInt32(strArray[1]);
                if (2 >= strArray.Length)
                {
                    Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVLotteryType", nLineNumber));
                }
                item.nResCount = System.Convert.ToInt32(strArray[2]);
                if (3 >= strArray.Length)
                {
                    Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVLotteryType", nLineNumber));
                }
                item.nGodValue = System.Convert.ToInt32(strArray[3]);
                if (4 >= strArray.Length)
                {
                    Debug.LogError(string.Format("Column is less than 5 in Line {0} CSVLotteryType", nLineNumber));
                }
                item.nExtraResCount = System.Convert.ToInt32(strArray[4]);
                if (5 >= strArray.Length)
                {
                    Debug.LogError(string.Format("Column is less than 6 in Line {0} CSVLotteryType", nLineNumber));
                }
                item.nDesc = strArray[5].Trim();

                // After logging, Add throws ArgumentException on the duplicate, so the earlier row
                // wins and reading stops there.
                if (m_kItems.ContainsKey(item.id))
                {
                    Debug.LogError(string.Format("The id {0} is duplicated in CSVLotteryType, line {1}", item.id, nLineNumber));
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
            Debug.LogError("CSVLotteryType load failed");
            Debug.LogError(ex.Message);
            reader.Close();
            reader.Dispose();
        }
        finally
        {
            // Runs on every exit from the try block, so after parsing starts the asset is released
            // and a later IsAssetPreloaded loads it again.
            _asset.Unload();
            _asset = null;
        }
    }

    /// <summary>
    /// Returns the stored id, so it works as an existence check; unknown ids give false and 0.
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

    public bool GetResType(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (null == item)
        {
            nValue = 0;
            return false;
        }
        nValue = item.nResType;
        return true;
    }

    public bool GetResCount(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (null == item)
        {
            nValue = 0;
            return false;
        }
        nValue = item.nResCount;
        return true;
    }

    public bool GetGodValue(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (null == item)
        {
            nValue = 0;
            return false;
        }
        nValue = item.nGodValue;
        return true;
    }

    public bool GetExtraResCount(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (null == item)
        {
            nValue = 0;
            return false;
        }
        nValue = item.nExtraResCount;
        return true;
    }

    /// <summary>
    /// Reads nDesc; an unknown id gives false with string.Empty.
    /// </summary>
    public bool Getsc(int csvid, out string strValue)
    {
        Item item = GetItem(csvid);
        if (null == item)
        {
            strValue = string.Empty;
            return false;
        }
        strValue = item.nDesc;
        return true;
    }

};
