/*
 * Reads a table of rows keyed by integer id from a text asset and offers typed lookups into it.
 * The static _asset is the hand-off between steps: IsAssetPreloaded loads it through AssetLoader,
 * and the private constructor behind the first Instance() call runs InitCSV on it. InitCSV
 * transforms the asset's characters, skips two lines, takes the column count from the third,
 * parses every later line into an Item stored in m_kItems by id, and finally unloads _asset.
 * Calling Instance() before the asset is loaded leaves an empty table that is never filled. The
 * Get methods each return one field of a row and report whether the id exists.
 */
using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine;


public class CSVMagicWeapon
{
    /// <summary>
    /// One data row; its nine fields take columns 0 to 8 in declaration order.
    /// </summary>
    public class Item
    {
        /// <summary>
        /// Column 0, parsed with Convert.ToInt32; also the key in m_kItems.
        /// </summary>
        public int id;          //法宝配置
        /// <summary>
        /// Column 1, trimmed text.
        /// </summary>
        public string strName;          //法宝名字
        public int nQuality;          //法宝品质
        public int nType;          //法宝类型：0-法宝，1-挂饰，2-奇缘
        public int nAttrLootID;          //属性加成系数
        public int nAttrMaxLev;          //属性最高可强化等级
        public int nPassiveMaxLev;          //被动技能最高可升级等级
        /// <summary>
        /// Column 7, trimmed text.
        /// </summary>
        public string strSprite;          //图片精灵
        /// <summary>
        /// Column 8, trimmed text and the last column read.
        /// </summary>
        public string strDesc;          //描述（策划参考）
    }
    const string ASSET_PATH_NAME = "CSV/CSVMagicWeapon";
    /// <summary>
    /// Assigned once by Instance(); the table is never rebuilt afterwards.
    /// </summary>
    static CSVMagicWeapon ms_kInstance;
    /// <summary>
    /// Static because IsAssetPreloaded must fill it before any instance exists; InitCSV unloads it
    /// and sets it to null.
    /// </summary>
    static AssetResource _asset;
    /// <summary>
    /// Written only during InitCSV; public, so callers can read or modify it directly.
    /// </summary>
    public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();

    private CSVMagicWeapon()
    {
        // Parses whatever _asset holds at this moment.
        InitCSV();
    }

    /// <summary>
    /// The first call builds and parses the table; a table left empty by a failed load stays empty.
    /// </summary>
    public static CSVMagicWeapon Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVMagicWeapon();
        }
        return ms_kInstance;

    }

    /// <summary>
    /// Loads only when _asset is null, so calls before Instance() share one handle; after InitCSV
    /// clears it, a new call loads the asset again. Returns true only when the handle exists and
    /// reports IsLoaded.
    /// </summary>
    public static bool IsAssetPreloaded()
    {
        if (null == _asset)
        {
            _asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
            if (null == _asset)
            {
                Debug.LogError("CSVMagicWeapon file is missing, since it is null when IsAssetPreloaded! ");
            }
        }
        return ((null != _asset) && (_asset.IsLoaded));
    }

    /// <summary>
    /// Returns null for an unknown id, which is how every getter below detects a missing row.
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
            Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVMagicWeapon");
            return;
        }

        if (!_asset.IsLoaded)
        {
            Debug.LogError(" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
            return;
        }
        // A non-TextAsset returns here, before the try block, so this path leaves _asset loaded
        // and assigned.
        TextAsset cCsv = _asset.Asset as TextAsset;
        if (null == cCsv)
        {
            return;
        }


        var textBytes = cCsv.bytes;
        var charArray = System.Text.Encoding.UTF8.GetChars(textBytes);

        // Every char except U+0000 and U+00FF is XORed with 0xFF, inverting its low eight bits:
        // 'a' (0x61) becomes 0x9E, and 0x9E becomes 0x61. The two skipped values map to each other
        // under this XOR, so they are left as they are.
        for (int i = 0; i < charArray.Length; i++)
        {
            if (charArray[i] == (char)255 || charArray[i]==(char)0)
            {
                continue;
            }
            charArray[i] ^= (char)255;
        }

        string dataStr = new string(charArray);

        // The result is re-encoded as UTF-8 so that StreamReader can read it line by line.
        byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(dataStr);
        MemoryStream stream = new MemoryStream(byteArray);

        StreamReader reader = null;
        try
        {
            reader = new StreamReader(stream, System.Text.Encoding.UTF8);
            // The first two lines are thrown away; the third is split only to count its fields
            // into nColumnNum.
            reader.ReadLine();
            reader.ReadLine();

            string strLine = reader.ReadLine();
            string[] strArray = CSVReader.SplitCsvLine(strLine);
            int nColumnNum = strArray.Length;

            strLine = reader.ReadLine();
            // One-based file line of the current row, counting from the first data line, used only
            // in messages.
            int nLineNumber = 4;
            while (strLine != null)
            {
                strArray = CSVReader.SplitCsvLine(strLine);

                // A differing field count is logged but does not skip the row.
                if (strArray.Length != nColumnNum)
                {
                    Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVMagicWeapon: {1} != {2}", nLineNumber, strArray.Length, nColumnNum));
                }
                Item item = new Item();
                // Each check only logs. A short row still throws IndexOutOfRangeException at the
                // next index, and Convert.ToInt32 throws FormatException for empty or non-numeric
                // text; the catch block then ends the load, keeping earlier rows.
                if (0 >= strArray.Length)
                {
                    Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVMagicWeapon", nLineNumber));
                }
                item.id = System.Convert.ToInt32(strArray[0]);
                if (1 >= strArray.Length)
                {
                    Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVMagicWeapon", nLineNumber));
                }
                item.strName = strArray[1].Trim();
                if (2 >= strArray.Length)
                {
                    Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVMagicWeapon", nLineNumber));
                }
                item.nQuality = System.Convert.ToInt32(strArray[2]);
                if (3 >= strArray.Length)
                {
                    Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVMagicWeapon", nLineNumber));
                }
                item.nType = System.Convert.ToInt32(strArray[3]);
                if (4 >= strArray.Length)
                {
                    Debug.LogError(string.Format("Column is less than 5 in Line {0} CSVMagicWeapon", nLineNumber));
                }
                item.nAttrLootID = System.Convert.ToInt32(strArray[4]);
                if (5 >= strArray.Length)
                {
                    Debug.LogError(string.Format("Column is less than 6 in Line {0} CSVMagicWeapon", nLineNumber));
                }
                item.nAttrMaxLev = System.Convert.ToInt32(strArray[5]);
                if (6 >= strArray.Length)
                {
                    Debug.LogError(string.Format("Column is less than 7 in Line {0} CSVMagicWeapon", nLineNumber));
                }
                item.nPassiveMaxLev = System.Convert.ToInt32(strArray[6]);
                if (7 >= strArray.Length)
                {
                    Debug.LogError(string.Format("Column is less than 8 in Line {0} CSVMagicWeapon", nLineNumber));
                }
                item.strSprite = strArray[7].Trim();
                if (8 >= strArray.Length)
                {
                    Debug.LogError(string.Format("Column is less than 9 in Line {0} CSVMagicWeapon", nLineNumber));
                }
                item.strDesc = strArray[8].Trim();

                // The duplicate is logged, and then Add throws ArgumentException. The first row
                // with that id is kept, and parsing stops.
                if (m_kItems.ContainsKey(item.id))
                {
                    Debug.LogError(string.Format("The id {0} is duplicated in CSVMagicWeapon, line {1}", item.id, nLineNumber));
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
            Debug.LogError("CSVMagicWeapon load failed");
            Debug.LogError(ex.Message);
            reader.Close();
            reader.Dispose();
        }
        finally
        {
            // Runs whether parsing succeeded or threw, so the asset is always released once the
            // try block is entered.
            _asset.Unload();
            _asset = null;
        }
    }

    /// <summary>
    /// Returns the id itself, which makes it an existence check; unknown ids give false and 0. The
    /// other getters follow this pattern, with string.Empty for text.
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

    public bool GetName(int csvid, out string strValue)
    {
        Item item = GetItem(csvid);
        if (null == item)
        {
            strValue = string.Empty;
            return false;
        }
        strValue = item.strName;
        return true;
    }

    public bool GetQuality(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (null == item)
        {
            nValue = 0;
            return false;
        }
        nValue = item.nQuality;
        return true;
    }

    /// <summary>
    /// Overloads object.GetType(); calling GetType() with no arguments still returns the runtime
    /// Type.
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

    public bool GetAttrLootID(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (null == item)
        {
            nValue = 0;
            return false;
        }
        nValue = item.nAttrLootID;
        return true;
    }

    public bool GetAttrMaxLev(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (null == item)
        {
            nValue = 0;
            return false;
        }
        nValue = item.nAttrMaxLev;
        return true;
    }

    public bool GetPassiveMaxLev(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (null == item)
        {
            nValue = 0;
            return false;
        }
        nValue = item.nPassiveMaxLev;
        return true;
    }

    public bool GetSprite(int csvid, out string strValue)
    {
        Item item = GetItem(csvid);
        if (null == item)
        {
            strValue = string.Empty;
            return false;
        }
        strValue = item.strSprite;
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
