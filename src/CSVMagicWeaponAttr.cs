/*
 * Parses a table of rows keyed by integer id from a text asset and answers per-field lookups.
 * IsAssetPreloaded loads the asset through AssetLoader into the static _asset; the first
 * Instance() call then runs InitCSV, which transforms the asset's characters, parses the lines
 * after a three-line header into Items in m_kItems, and unloads _asset. Because the instance is
 * created only once, the asset must be loaded before that first call, or the table stays empty.
 * Each Get method returns one field by id, with false and a default value for unknown ids.
 */
using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine;


public class CSVMagicWeaponAttr
{
    /// <summary>
    /// One data row; columns 0 to 5 fill the fields in declaration order.
    /// </summary>
    public class Item
    {
        /// <summary>
        /// Column 0, parsed with Convert.ToInt32; also the dictionary key.
        /// </summary>
        public int id;          //法宝ID
        /// <summary>
        /// Column 1, kept as trimmed text with no further parsing here.
        /// </summary>
        public string strBaseAttr;          //固定属性
        public int nUltraAttrBag;          //全属性放到一个篮子里，这个id对应CSV
        public int nUltraCount;          //从篮子(ultra_attr_bag)里随机专精属性的个数
        public int nInitAttrExp;          //新激活的法宝默认颜色对应经验值
        public int nInitSkillExp;          //新激活法宝专精技能初始经验值
    }
    const string ASSET_PATH_NAME = "CSV/CSVMagicWeaponAttr";
    /// <summary>
    /// Created on the first Instance() call and kept for the rest of the run.
    /// </summary>
    static CSVMagicWeaponAttr ms_kInstance;
    /// <summary>
    /// Filled by IsAssetPreloaded, then consumed, unloaded and cleared by InitCSV.
    /// </summary>
    static AssetResource _asset;
    public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();

    private CSVMagicWeaponAttr()
    {
        // Loading happens in the constructor, so _asset must already be loaded at the first
        // Instance() call.
        InitCSV();
    }

    public static CSVMagicWeaponAttr Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVMagicWeaponAttr();
        }
        return ms_kInstance;

    }

    /// <summary>
    /// Loads the asset only while _asset is null; true means a handle exists and IsLoaded is set. A
    /// missing asset is logged and gives false.
    /// </summary>
    public static bool IsAssetPreloaded()
    {
        if (null == _asset)
        {
            _asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
            if (null == _asset)
            {
                Debug.LogError("CSVMagicWeaponAttr file is missing, since it is null when IsAssetPreloaded! ");
            }
        }
        return ((null != _asset) && (_asset.IsLoaded));
    }

    /// <summary>
    /// Unknown ids give null; the getters below turn that into a false result.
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
            Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVMagicWeaponAttr");
            return;
        }

        if (!_asset.IsLoaded)
        {
            Debug.LogError(" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
            return;
        }
        // A non-TextAsset returns before the try block, leaving _asset assigned.
        TextAsset cCsv = _asset.Asset as TextAsset;
        if (null == cCsv)
        {
            return;
        }


        var textBytes = cCsv.bytes;
        var charArray = System.Text.Encoding.UTF8.GetChars(textBytes);

        // XOR with 0xFF inverts the low eight bits of every char except U+0000 and U+00FF, which
        // would otherwise swap; for example, '1' (0x31) becomes 0xCE and back again.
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
            // After two discarded lines, the third line's field count becomes the expected width
            // for each data row.
            reader.ReadLine();
            reader.ReadLine();

            string strLine = reader.ReadLine();
            string[] strArray = CSVReader.SplitCsvLine(strLine);
            int nColumnNum = strArray.Length;

            strLine = reader.ReadLine();
            // File line number, counting from one, of the row being parsed; used only in logs.
            int nLineNumber = 4;
            while (strLine != null)
            {
                strArray = CSVReader.SplitCsvLine(strLine);

                if (strArray.Length != nColumnNum)
                {
                    Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVMagicWeaponAttr: {1} != {2}", nLineNumber, strArray.Length, nColumnNum));
                }
                Item item = new Item();
                // These checks log without stopping. An index past the row's end throws
                // IndexOutOfRangeException, and non-numeric text makes Convert.ToInt32 throw
                // FormatException; the catch block then ends loading with the earlier rows kept.
                if (0 >= strArray.Length)
                {
                    Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVMagicWeaponAttr", nLineNumber));
                }
                item.id = System.Convert.ToInt32(strArray[0]);
                if (1 >= strArray.Length)
                {
                    Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVMagicWeaponAttr", nLineNumber));
                }
                item.strBaseAttr = strArray[1].Trim();
                if (2 >= strArray.Length)
                {
                    Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVMagicWeaponAttr", nLineNumber));
                }
                item.nUltraAttrBag = System.Convert.ToInt32(strArray[2]);
                if (3 >= strArray.Length)
                {
                    Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVMagicWeaponAttr", nLineNumber));
                }
                item.nUltraCount = System.Convert.ToInt32(strArray[3]);
                if (4 >= strArray.Length)
                {
                    Debug.LogError(string.Format("Column is less than 5 in Line {0} CSVMagicWeaponAttr", nLineNumber));
                }
                item.nInitAttrExp = System.Convert.ToInt32(strArray[4]);
                if (5 >= strArray.Length)
                {
                    Debug.LogError(string.Format("Column is less than 6 in Line {0} CSVMagicWeaponAttr", nLineNumber));
                }
                item.nInitSkillExp = System.Convert.ToInt32(strArray[5]);

                // After the log, Add throws ArgumentException, so the first row with this id
                // survives and loading ends.
                if (m_kItems.ContainsKey(item.id))
                {
                    Debug.LogError(string.Format("The id {0} is duplicated in CSVMagicWeaponAttr, line {1}", item.id, nLineNumber));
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
            Debug.LogError("CSVMagicWeaponAttr load failed");
            Debug.LogError(ex.Message);
            reader.Close();
            reader.Dispose();
        }
        finally
        {
            // Reached on every exit from the try block, so once parsing has started the asset is
            // released and a later IsAssetPreloaded reloads it.
            _asset.Unload();
            _asset = null;
        }
    }

    /// <summary>
    /// Returns the stored id, so it only confirms that the row exists; unknown ids give false and
    /// 0.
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
    /// Returns the trimmed column 1 text, or string.Empty with false for an unknown id.
    /// </summary>
    public bool GetBaseAttr(int csvid, out string strValue)
    {
        Item item = GetItem(csvid);
        if (null == item)
        {
            strValue = string.Empty;
            return false;
        }
        strValue = item.strBaseAttr;
        return true;
    }

    public bool GetUltraAttrBag(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (null == item)
        {
            nValue = 0;
            return false;
        }
        nValue = item.nUltraAttrBag;
        return true;
    }

    public bool GetUltraCount(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (null == item)
        {
            nValue = 0;
            return false;
        }
        nValue = item.nUltraCount;
        return true;
    }

    public bool GetInitAttrExp(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (null == item)
        {
            nValue = 0;
            return false;
        }
        nValue = item.nInitAttrExp;
        return true;
    }

    public bool GetInitSkillExp(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (null == item)
        {
            nValue = 0;
            return false;
        }
        nValue = item.nInitSkillExp;
        return true;
    }

};
