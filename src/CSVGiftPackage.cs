/*
 * Loads a gift-package table from a text asset into a dictionary keyed by integer id and answers
 * per-field lookups on it. The static IsAssetPreloaded must be called first: it requests the asset
 * and keeps it in the shared static _asset, and it reports when loading is finished. The first
 * Instance() call then builds the single object, whose constructor runs InitCSV. InitCSV flips
 * bits in the asset's text, reads it line by line, turns each row into an Item, and always
 * releases the asset at the end. Every getter goes through GetItem and returns false with a zero
 * or empty value when the id is absent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Holds one table per process through the static ms_kInstance; the private constructor means
/// objects only come from Instance().
/// </summary>
public class CSVGiftPackage
{
    /// <summary>
    /// Path handed to AssetLoader.TryLoadExternalAsset in IsAssetPreloaded.
    /// </summary>
    const string ASSET_PATH_NAME = "CSV/CSVGiftPackage";
    /// <summary>
    /// Created on the first Instance() call and never replaced, so its contents are whatever
    /// InitCSV managed to load at that moment.
    /// </summary>
    static CSVGiftPackage ms_kInstance = null;

    /// <summary>
    /// Filled only by InitCSV, keyed by column 0 of each row; GetItem and every getter read from
    /// it.
    /// </summary>
    public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();

    /// <summary>
    /// One parsed row: the 38 fields take columns 0 to 37 in declaration order, ints through
    /// Convert.ToInt32 and strings trimmed.
    /// </summary>
    public class Item
    {
        // refer to the .csv file
        public int id;
        public int nUIType;
        public int nItemType;
        public int nConditionID1;
        public int nConditionID2;
        public string strUITitle;
        public int nPrice;
  public int shopMoneyID;
        public int nDisplayBuyCount;
        public int nBuyCountLimit;
        public int nRefreshID;
        public int CountdownType;
        public int CountdownParam;
        public string strCountdownDesc;
        public int nRewardType1;
        public int nRewardType2;
        public int nRewardType3;
        public int nRewardType4;
        public int nRewardType5;
        public int nRewardType6;
        public string strRewardName1;
        public string strRewardName2;
        public string strRewardName3;
        public string strRewardName4;
        public string strRewardName5;
        public string strRewardName6;
        public string strRewardParam1;
        public string strRewardParam2;
        public string strRewardParam3;
        public string strRewardParam4;
        public string strRewardParam5;
        public string strRewardParam6;
        public int nRewardCount1;
        public int nRewardCount2;
        public int nRewardCount3;
        public int nRewardCount4;
        public int nRewardCount5;
        public int nRewardCount6;
    }

    /// <summary>
    /// Construction and loading happen together, so the dictionary is complete (or as far as
    /// loading got) before Instance returns it.
    /// </summary>
    private CSVGiftPackage()
    {
        InitCSV();
    }

    /// <summary>
    /// Shared between IsAssetPreloaded, which sets it, and InitCSV, which consumes it and sets it
    /// back to null in its finally block.
    /// </summary>
    static AssetResource _asset = null;
    /// <summary>
    /// Lazily creates the singleton; whether it holds data depends on _asset being loaded at that
    /// first call, because later calls return the same object without reloading.
    /// </summary>
    public static CSVGiftPackage Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVGiftPackage();
        }
        return ms_kInstance;
    }

    /// <summary>
    /// Call repeatedly until it returns true before the first Instance() call. It only requests the
    /// asset when _asset is null, so after InitCSV has cleared _asset, another call starts a new
    /// load.
    /// </summary>
    public static bool IsAssetPreloaded()
    {
        if (_asset == null)
        {
            // A null result only logs an error; the method then falls through and returns false.
            _asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
            if (_asset == null)
                Debug.LogError("CSVGiftPackage file is missing, since it is null when IsAssetPreloaded! ");
        }
        // True only when an asset object exists and reports IsLoaded; false both while it is still
        // loading and when it could not be found.
        if (_asset != null && _asset.IsLoaded)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Returns the Item stored under nIndex, or null for an unknown id.
    /// </summary>
    public Item GetItem(int nIndex)
    {
        Item res = null;
        if (m_kItems.TryGetValue(nIndex, out res))
        {
            return res;
        }
        return null;
    }

    /// <summary>
    /// Runs once, from the constructor. It needs _asset set and loaded by IsAssetPreloaded;
    /// otherwise it logs and leaves m_kItems empty for the life of the singleton.
    /// </summary>
    private void InitCSV()
    {
        // This early return skips the finally block, since it sits before the try, so _asset is
        // not touched here.
        if (_asset == null)
        {
            Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVGiftPackage");
            return;
        }
        // A not-yet-loaded asset also returns early and stays referenced in _asset.
        if (_asset.IsLoaded == false)
        {
            Debug.LogError(" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
            return;
        }


        // If the asset is not a TextAsset, the method returns with no rows and without reaching
        // the try, so _asset is left in place.
        TextAsset txtasset = _asset.Asset as TextAsset;
        if (null == txtasset)
        {
            return;
        }
        // The raw bytes are decoded as UTF-8 into chars so the bit flip below works per character
        // rather than per byte.
        char[] cs = System.Text.Encoding.UTF8.GetChars(txtasset.bytes);
        for (int n = 0; n < cs.Length; n++)
        {
            // Chars equal to 0x00 or 0xFF pass through unchanged; every other char has its low
            // eight bits flipped.
            if (cs[n] == 0xff || cs[n] == 0x00)
            {
                continue;
            }
            // XOR with 0xFF touches only the low byte of the 16-bit char, for example 0x41 becomes
            // 0xBE and 0x4E2D becomes 0x4ED2; applying it twice restores the value.
            cs[n] ^= (char)0xff;
        }
        // The flipped chars are turned back into a string and then re-encoded as UTF-8, so the
        // StreamReader below can split the text into lines.
        string text = new string(cs);
        byte[] buf1 = System.Text.Encoding.UTF8.GetBytes(text);

        MemoryStream ms = new MemoryStream(buf1);
        StreamReader sr = null;
        try
        {
            // ReadLine splits on \n, \r or \r\n and returns null at the end, which ends the loop.
            sr = new StreamReader(ms, System.Text.Encoding.UTF8);
            string info;
            // read w1
            info = sr.ReadLine();
            // read w2
            info = sr.ReadLine();
            // read summary
            info = sr.ReadLine();
            // Only the third line sets the expected column count; the first two lines are read and
            // discarded.
            string[] abata = CSVReader.SplitCsvLine(info);
            int colNum = abata.Length;
            // read variable name
            info = sr.ReadLine();
            // The fourth line read just above is the first one the loop parses into an Item, so
            // the counter starts at 4 and numbers later lines from there in error messages.
            int nLine = 4;
            while (info != null)
            {
                abata = CSVReader.SplitCsvLine(info);
                // A wrong column count only logs. Extra columns are ignored; with too few, the
                // first index past the end throws IndexOutOfRangeException, which lands in the
                // catch block.
                if (abata.Length != colNum)
                {
                    Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVGiftPackage: {1} != {2}", nLine, abata.Length, colNum));
                }
                // Each column is checked before use, but the check only logs; the index that
                // follows still runs and throws if the column is missing.
                Item infoItem = new Item();
                //refer to the .cs file
                if (0 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVGiftPackage", nLine));
                }
                // Convert.ToInt32 throws FormatException for an empty or non-numeric cell and
                // OverflowException beyond the int range; either jumps to the catch block, ending
                // the load with earlier rows kept.
                infoItem.id = Convert.ToInt32(abata[0]);
                if (1 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVGiftPackage", nLine));
                }
                infoItem.nUIType = Convert.ToInt32(abata[1]);
                if (2 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVGiftPackage", nLine));
                }
                infoItem.nItemType = Convert.ToInt32(abata[2]);
                if (3 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVGiftPackage", nLine));
                }
                infoItem.nConditionID1 = Convert.ToInt32(abata[3]);
                if (4 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 5 in Line {0} CSVGiftPackage", nLine));
                }
                infoItem.nConditionID2 = Convert.ToInt32(abata[4]);
                if (5 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 6 in Line {0} CSVGiftPackage", nLine));
                }
                // String columns are trimmed, so surrounding spaces in the cell are dropped.
                infoItem.strUITitle = abata[5].Trim();
                if (6 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 7 in Line {0} CSVGiftPackage", nLine));
                }
                infoItem.nPrice = Convert.ToInt32(abata[6]);
                if (7 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 8 in Line {0} CSVGiftPackage", nLine));
                }
                infoItem.shopMoneyID = Convert.ToInt32(abata[7]);
                if (8 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 9 in Line {0} CSVGiftPackage", nLine));
                }
                infoItem.nDisplayBuyCount = Convert.ToInt32(abata[8]);
                if (9 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 10 in Line {0} CSVGiftPackage", nLine));
                }
                infoItem.nBuyCountLimit = Convert.ToInt32(abata[9]);
                if (10 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 11 in Line {0} CSVGiftPackage", nLine));
                }
                infoItem.nRefreshID = Convert.ToInt32(abata[10]);
                if (11 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 12 in Line {0} CSVGiftPackage", nLine));
                }
                infoItem.CountdownType = Convert.ToInt32(abata[11]);
                if (12 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 13 in Line {0} CSVGiftPackage", nLine));
                }
                infoItem.CountdownParam = Convert.ToInt32(abata[12]);
                if (13 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 14 in Line {0} CSVGiftPackage", nLine));
                }
                // Column 13 is the last non-reward field; columns 14 to 37 hold four blocks of six
                // reward values each.
                infoItem.strCountdownDesc = abata[13].Trim();
                if (14 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 15 in Line {0} CSVGiftPackage", nLine));
                }
                // Reward types occupy columns 14 to 19.
                infoItem.nRewardType1 = Convert.ToInt32(abata[14]);
                if (15 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 16 in Line {0} CSVGiftPackage", nLine));
                }
                infoItem.nRewardType2 = Convert.ToInt32(abata[15]);
                if (16 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 17 in Line {0} CSVGiftPackage", nLine));
                }
                infoItem.nRewardType3 = Convert.ToInt32(abata[16]);
                if (17 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 18 in Line {0} CSVGiftPackage", nLine));
                }
                infoItem.nRewardType4 = Convert.ToInt32(abata[17]);
                if (18 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 19 in Line {0} CSVGiftPackage", nLine));
                }
                infoItem.nRewardType5 = Convert.ToInt32(abata[18]);
                if (19 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 20 in Line {0} CSVGiftPackage", nLine));
                }
                infoItem.nRewardType6 = Convert.ToInt32(abata[19]);
                if (20 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 21 in Line {0} CSVGiftPackage", nLine));
                }
                // Reward names occupy columns 20 to 25, trimmed like the other strings.
                infoItem.strRewardName1 = abata[20].Trim();
                if (21 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 22 in Line {0} CSVGiftPackage", nLine));
                }
                infoItem.strRewardName2 = abata[21].Trim();
                if (22 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 23 in Line {0} CSVGiftPackage", nLine));
                }
                infoItem.strRewardName3 = abata[22].Trim();
                if (23 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 24 in Line {0} CSVGiftPackage", nLine));
                }
                infoItem.strRewardName4 = abata[23].Trim();
                if (24 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 25 in Line {0} CSVGiftPackage", nLine));
                }
                infoItem.strRewardName5 = abata[24].Trim();
                if (25 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 26 in Line {0} CSVGiftPackage", nLine));
                }
                infoItem.strRewardName6 = abata[25].Trim();
                if (26 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 27 in Line {0} CSVGiftPackage", nLine));
                }
                // Reward params occupy columns 26 to 31 and are kept as strings.
                infoItem.strRewardParam1 = abata[26].Trim();
                if (27 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 28 in Line {0} CSVGiftPackage", nLine));
                }
                infoItem.strRewardParam2 = abata[27].Trim();
                if (28 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 29 in Line {0} CSVGiftPackage", nLine));
                }
                infoItem.strRewardParam3 = abata[28].Trim();
                if (29 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 30 in Line {0} CSVGiftPackage", nLine));
                }
                infoItem.strRewardParam4 = abata[29].Trim();
                if (30 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 31 in Line {0} CSVGiftPackage", nLine));
                }
                infoItem.strRewardParam5 = abata[30].Trim();
                if (31 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 32 in Line {0} CSVGiftPackage", nLine));
                }
                infoItem.strRewardParam6 = abata[31].Trim();
                if (32 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 33 in Line {0} CSVGiftPackage", nLine));
                }
                // Reward counts occupy columns 32 to 37, the last columns this parser reads.
                infoItem.nRewardCount1 = Convert.ToInt32(abata[32]);
                if (33 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 34 in Line {0} CSVGiftPackage", nLine));
                }
                infoItem.nRewardCount2 = Convert.ToInt32(abata[33]);
                if (34 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 35 in Line {0} CSVGiftPackage", nLine));
                }
                infoItem.nRewardCount3 = Convert.ToInt32(abata[34]);
                if (35 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 36 in Line {0} CSVGiftPackage", nLine));
                }
                infoItem.nRewardCount4 = Convert.ToInt32(abata[35]);
                if (36 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 37 in Line {0} CSVGiftPackage", nLine));
                }
                infoItem.nRewardCount5 = Convert.ToInt32(abata[36]);
                if (37 >= abata.Length)
                {
                    Debug.LogError(string.Format("Column is less than 38 in Line {0} CSVGiftPackage", nLine));
                }
                infoItem.nRewardCount6 = Convert.ToInt32(abata[37]);

                // A duplicate id only logs here; the Add below then throws ArgumentException for
                // the existing key, which ends loading through the catch block with the first
                // occurrence kept.
                if (m_kItems.ContainsKey(infoItem.id))
                {
                    Debug.LogError(string.Format("The id {0} is duplicated in CSVGiftPackage, line {1}",
                                                    infoItem.id, nLine));
                }

                // Stored under the parsed id, so GetItem(id) later returns this exact object.
                m_kItems.Add(infoItem.id, infoItem);

                // Advancing the line and counter last keeps nLine matching the line whose parse
                // produced the error above.
                info = sr.ReadLine();
                ++nLine;
            }


            // Reached only when every line parsed; the finally block then releases the asset.
            sr.Close();
            sr.Dispose();
        }
        catch (Exception ex)
        {
            // The exception message is logged after a fixed header; any rows added before the
            // failure remain in m_kItems.
            Debug.LogError("CSVGiftPackage load failed");
            Debug.LogError(ex.Message);
            sr.Close();
            sr.Dispose();
        }
        finally
        {
            // Runs after success and after any caught exception, releasing the asset and clearing
            // _asset so a later IsAssetPreloaded call would request it again.
            _asset.Unload();
            _asset = null;
        }
    }


    /// <summary>
    /// Like every getter below, looks the row up through GetItem; an unknown id gives false and 0.
    /// Here the value returned equals csvid itself, since rows are keyed by id.
    /// </summary>
    public bool Getd(int csvid, out int nValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            nValue = 0;
            return false;
        }
        nValue = infoItem.id;
        return true;
    }


    /// <summary>
    /// Returns column 1 of the row, or false and 0 when the id is absent.
    /// </summary>
    public bool GetUIType(int csvid, out int nValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            nValue = 0;
            return false;
        }
        nValue = infoItem.nUIType;
        return true;
    }


    public bool GetItemType(int csvid, out int nValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            nValue = 0;
            return false;
        }
        nValue = infoItem.nItemType;
        return true;
    }


    /// <summary>
    /// The two condition getters return columns 3 and 4 in the same pattern.
    /// </summary>
    public bool GetConditionID1(int csvid, out int nValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            nValue = 0;
            return false;
        }
        nValue = infoItem.nConditionID1;
        return true;
    }


    public bool GetConditionID2(int csvid, out int nValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            nValue = 0;
            return false;
        }
        nValue = infoItem.nConditionID2;
        return true;
    }


    /// <summary>
    /// String getters return string.Empty, not null, when the id is absent, so callers can use the
    /// value without a null check.
    /// </summary>
    public bool GetUITitle(int csvid, out string strValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            strValue = string.Empty;
            return false;
        }
        strValue = infoItem.strUITitle;
        return true;
    }


    /// <summary>
    /// Returns the integer from column 6; the failure value 0 cannot be told apart from a stored 0
    /// without the bool.
    /// </summary>
    public bool GetPrice(int csvid, out int nValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            nValue = 0;
            return false;
        }
        nValue = infoItem.nPrice;
        return true;
    }


 /// <summary>
 /// Reads shopMoneyID, column 7, in the same lookup pattern.
 /// </summary>
 public bool GethopMoneyID(int csvid, out int nValue)
 {
     Item infoItem = GetItem(csvid);
     if (null == infoItem)
     {
         nValue = 0;
  return false;
     }
     nValue = infoItem.shopMoneyID;
  return true;
 }


    /// <summary>
    /// Columns 8 and 9 are returned by this getter and the next.
    /// </summary>
    public bool GetDisplayBuyCount(int csvid, out int nValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            nValue = 0;
            return false;
        }
        nValue = infoItem.nDisplayBuyCount;
        return true;
    }


    public bool GetBuyCountLimit(int csvid, out int nValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            nValue = 0;
            return false;
        }
        nValue = infoItem.nBuyCountLimit;
        return true;
    }


    /// <summary>
    /// Returns column 10, or 0 with false for an unknown id.
    /// </summary>
    public bool GetRefreshID(int csvid, out int nValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            nValue = 0;
            return false;
        }
        nValue = infoItem.nRefreshID;
        return true;
    }


    /// <summary>
    /// Reads CountdownType, column 11; the next getter reads CountdownParam, column 12.
    /// </summary>
    public bool GetountdownType(int csvid, out int nValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            nValue = 0;
            return false;
        }
        nValue = infoItem.CountdownType;
        return true;
    }


    public bool GetountdownParam(int csvid, out int nValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            nValue = 0;
            return false;
        }
        nValue = infoItem.CountdownParam;
        return true;
    }


    /// <summary>
    /// Returns the trimmed text from column 13, or string.Empty with false.
    /// </summary>
    public bool GetCountdownDesc(int csvid, out string strValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            strValue = string.Empty;
            return false;
        }
        strValue = infoItem.strCountdownDesc;
        return true;
    }


    /// <summary>
    /// The six reward-type getters return columns 14 to 19 in turn.
    /// </summary>
    public bool GetRewardType1(int csvid, out int nValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            nValue = 0;
            return false;
        }
        nValue = infoItem.nRewardType1;
        return true;
    }


    public bool GetRewardType2(int csvid, out int nValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            nValue = 0;
            return false;
        }
        nValue = infoItem.nRewardType2;
        return true;
    }


    public bool GetRewardType3(int csvid, out int nValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            nValue = 0;
            return false;
        }
        nValue = infoItem.nRewardType3;
        return true;
    }


    public bool GetRewardType4(int csvid, out int nValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            nValue = 0;
            return false;
        }
        nValue = infoItem.nRewardType4;
        return true;
    }


    public bool GetRewardType5(int csvid, out int nValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            nValue = 0;
            return false;
        }
        nValue = infoItem.nRewardType5;
        return true;
    }


    public bool GetRewardType6(int csvid, out int nValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            nValue = 0;
            return false;
        }
        nValue = infoItem.nRewardType6;
        return true;
    }


    /// <summary>
    /// The six reward-name getters return columns 20 to 25, each as trimmed text.
    /// </summary>
    public bool GetRewardName1(int csvid, out string strValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            strValue = string.Empty;
            return false;
        }
        strValue = infoItem.strRewardName1;
        return true;
    }


    public bool GetRewardName2(int csvid, out string strValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            strValue = string.Empty;
            return false;
        }
        strValue = infoItem.strRewardName2;
        return true;
    }


    public bool GetRewardName3(int csvid, out string strValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            strValue = string.Empty;
            return false;
        }
        strValue = infoItem.strRewardName3;
        return true;
    }


    public bool GetRewardName4(int csvid, out string strValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            strValue = string.Empty;
            return false;
        }
        strValue = infoItem.strRewardName4;
        return true;
    }


    public bool GetRewardName5(int csvid, out string strValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            strValue = string.Empty;
            return false;
        }
        strValue = infoItem.strRewardName5;
        return true;
    }


    public bool GetRewardName6(int csvid, out string strValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            strValue = string.Empty;
            return false;
        }
        strValue = infoItem.strRewardName6;
        return true;
    }


    /// <summary>
    /// The six reward-param getters return columns 26 to 31 as strings, leaving any further parsing
    /// to the caller.
    /// </summary>
    public bool GetRewardParam1(int csvid, out string strValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            strValue = string.Empty;
            return false;
        }
        strValue = infoItem.strRewardParam1;
        return true;
    }


    public bool GetRewardParam2(int csvid, out string strValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            strValue = string.Empty;
            return false;
        }
        strValue = infoItem.strRewardParam2;
        return true;
    }


    public bool GetRewardParam3(int csvid, out string strValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            strValue = string.Empty;
            return false;
        }
        strValue = infoItem.strRewardParam3;
        return true;
    }


    public bool GetRewardParam4(int csvid, out string strValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            strValue = string.Empty;
            return false;
        }
        strValue = infoItem.strRewardParam4;
        return true;
    }


    public bool GetRewardParam5(int csvid, out string strValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            strValue = string.Empty;
            return false;
        }
        strValue = infoItem.strRewardParam5;
        return true;
    }


    public bool GetRewardParam6(int csvid, out string strValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            strValue = string.Empty;
            return false;
        }
        strValue = infoItem.strRewardParam6;
        return true;
    }


    /// <summary>
    /// The six reward-count getters return columns 32 to 37, each 0 with false when the id is
    /// absent.
    /// </summary>
    public bool GetRewardCount1(int csvid, out int nValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            nValue = 0;
            return false;
        }
        nValue = infoItem.nRewardCount1;
        return true;
    }


    public bool GetRewardCount2(int csvid, out int nValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            nValue = 0;
            return false;
        }
        nValue = infoItem.nRewardCount2;
        return true;
    }


    public bool GetRewardCount3(int csvid, out int nValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            nValue = 0;
            return false;
        }
        nValue = infoItem.nRewardCount3;
        return true;
    }


    public bool GetRewardCount4(int csvid, out int nValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            nValue = 0;
            return false;
        }
        nValue = infoItem.nRewardCount4;
        return true;
    }


    public bool GetRewardCount5(int csvid, out int nValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            nValue = 0;
            return false;
        }
        nValue = infoItem.nRewardCount5;
        return true;
    }


    /// <summary>
    /// Last column of the row; the name suffixes 1 to 6 line up with the same suffixes on the type,
    /// name and param getters.
    /// </summary>
    public bool GetRewardCount6(int csvid, out int nValue)
    {
        Item infoItem = GetItem(csvid);
        if (null == infoItem)
        {
            nValue = 0;
            return false;
        }
        nValue = infoItem.nRewardCount6;
        return true;
    }
}
