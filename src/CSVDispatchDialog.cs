/*
 * Loads dialog text rows from a CSV text asset into m_kItems, keyed by the integer id in column 0
 * and carrying a type number and a content string. IsAssetPreloaded must load the static _asset
 * before the first Instance call, because the constructor parses it at once in InitCSV and the
 * finally block then unloads it. Lookups go through GetItem, and each getter returns false with a
 * default value when the id is missing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class CSVDispatchDialog
{
    private const string ASSET_PATH_NAME = "CSV/CSVDispatchDialog";
    private static CSVDispatchDialog ms_kInstance = null;

    /// <summary>
    /// id and nType come from Convert.ToInt32 on columns 0 and 1; strContent is the trimmed text of
    /// column 2.
    /// </summary>
    public class Item
    {
        public Int32 id;
        public Int32 nType;
        public string strContent;
    }

    private CSVDispatchDialog()
    {
        InitCSV();
    }

    /// <summary>
    /// Builds the table on first use only. Calling this before the asset is loaded leaves a cached
    /// instance with no rows.
    /// </summary>
    public static CSVDispatchDialog Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVDispatchDialog();
        }
        return ms_kInstance;
    }
    private static AssetResource _asset;
    public static bool IsAssetPreloaded()
    {
        if (_asset == null)
        {
            _asset = AssetLoader.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
            if (_asset == null)
            {
                Debug.LogError("CSVDispatchDialog file is missing, since it is null when IsAssetPreloaded! ");
            }
        }

        return _asset != null && _asset.IsLoaded;
    }

    public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();
    public Item GetItem(Int32 nIndex)
    {
        Item kResult;
        if (m_kItems.TryGetValue(nIndex, out kResult)) return kResult;
        return null;
    }

    private void InitCSV()
    {
        if (_asset == null)
        {
            Debug.LogError( "_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVDispatchDialog");
            return;
        }

        if (!_asset.IsLoaded)
        {
            Debug.LogError(" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
            return;
        }

        // If the asset is not a TextAsset, the method returns here before the try block, so the
        // finally block does not run and _asset stays set.
        TextAsset kTextAsset = _asset.Asset as TextAsset;
        if (kTextAsset == null) return;
        char[] chars = Encoding.UTF8.GetChars(kTextAsset.bytes);
        for (var ii = 0; ii < chars.Length; ++ii)
        {
            if (chars[ii] == '\xFF' || chars[ii] == '\0') continue;
            chars[ii] = (char)(chars[ii] ^ '\xFF');
        }
        string str = new string(chars);
        byte[] bytes = Encoding.UTF8.GetBytes(str);

        MemoryStream stream = new MemoryStream(bytes);
        StreamReader d = null;
        try
        {
            d = new StreamReader(stream, Encoding.UTF8);
            d.ReadLine();
            d.ReadLine();
            string strLine = d.ReadLine();

            string[] strSplitArr = CSVReader.SplitCsvLine(strLine);
            Int32 nTotalColumn = strSplitArr.Length;

            strLine = d.ReadLine();
            // Counts 1-based file lines after three have been read; used only in log output.
            Int32 nLine = 4;
            while (strLine != null)
            {
            	strSplitArr = CSVReader.SplitCsvLine(strLine);
            	if (strSplitArr.Length != nTotalColumn)
            	{
            		Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVDispatchDialog: {1} != {2}", nLine, strSplitArr.Length, nTotalColumn));
            	}
            	
                Item item = new Item();
                            if (strSplitArr.Length < 1)
                {
                    Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVDispatchDialog", nLine));
                }
                item.id = Convert.ToInt32(strSplitArr[0]);
                            if (strSplitArr.Length < 2)
                {
                    Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVDispatchDialog", nLine));
                }
                item.nType = Convert.ToInt32(strSplitArr[1]);
                            if (strSplitArr.Length < 3)
                {
                    Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVDispatchDialog", nLine));
                }
                // Only outer whitespace is removed; the text is otherwise stored as SplitCsvLine
                // returned it.
                item.strContent = strSplitArr[2].Trim();

                // Add throws right after this log for a repeated id, so the load stops there with
                // earlier rows kept.
                if (m_kItems.ContainsKey(item.id))
                {
                    Debug.LogError(string.Format("The id {0} is duplicated in CSVDispatchDialog, line {1}", item.id, nLine));
                }
                m_kItems.Add(item.id, item);
                strLine = d.ReadLine();
                ++nLine; 
            }
            d.Close();
            d.Dispose();

        }
        catch (Exception ex)
        {
            Debug.LogError("CSVDispatchDialog load failed");
            Debug.LogError(ex.Message);
            d.Close();
            d.Dispose();
        }
        finally
        {
            // Unloads the asset whether parsing succeeded or failed.
            _asset.Unload();
            _asset = null;
        }
    }    public  bool Getd(Int32 csvid, out Int32 nValue)
    {
        Item item = GetItem(csvid);
        if (item == null) {
            nValue = 0;
            return false;
        }
        nValue = item.id;
        return true;
    }    public  bool GetType(Int32 csvid, out Int32 nValue)
    {
        // An overload of the inherited parameterless GetType, distinguished by its parameters; it
        // returns the nType column.
        Item item = GetItem(csvid);
        if (item == null) {
            nValue = 0;
            return false;
        }
        nValue = item.nType;
        return true;
    }    public  bool GetContent(Int32 csvid, out string strValue)
    {
        // Gives string.Empty for a missing id, and also for a row whose content cell was blank, so
        // the bool result is the real test.
        Item item = GetItem(csvid);
        if (item == null) {
            strValue = string.Empty;
            return false;
        }
        strValue = item.strContent;
        return true;
    }
}
