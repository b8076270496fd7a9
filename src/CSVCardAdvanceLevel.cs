using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Table of card advancement level rows keyed by id, built once from a scrambled CSV asset.
/// IsAssetPreloaded must have loaded the asset before the first Instance() call, because the
/// constructor reads the static _asset and gives up when it is still null.
/// </summary>
public class CSVCardAdvanceLevel
{

    private const string ASSET_PATH_NAME = "CSV/CSVCardAdvanceLevel";

    private static CSVCardAdvanceLevel ms_kInstance;
    /// <summary>
    /// Holds every row parsed so far. If loading stops early, it keeps only the rows read before
    /// the failure.
    /// </summary>
    public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();

    private CSVCardAdvanceLevel()
    {
        InitCSV();
    }

    /// <summary>
    /// Creates the table on first use. The table is never rebuilt, even if InitCSV returned early
    /// or failed, so a call made before preloading leaves the table empty for the rest of the
    /// session.
    /// </summary>
    public static CSVCardAdvanceLevel Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVCardAdvanceLevel();
        }
        return ms_kInstance;
    }

    /// <summary>
    /// Holds the asset only between IsAssetPreloaded and InitCSV. InitCSV unloads it and sets it
    /// back to null once it has read the text.
    /// </summary>
    private static AssetResource _asset = null;

    /// <summary>
    /// Starts or checks the load and returns true only once the asset reports IsLoaded. It can be
    /// polled: a null result from TryLoadExternalAsset logs an error each time and is retried on
    /// the next call.
    /// </summary>
    public static bool IsAssetPreloaded()
    {
        if (_asset == null)
        {
            _asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
            if (_asset == null)
            {
                Debug.LogError("CSVCardAdvanceLevel file is missing, since it is null when IsAssetPreloaded! ");
            }
        }
        
        if(_asset == null)
            return false;
        else
            return _asset.IsLoaded;
    }

    /// <summary>
    /// Returns null for an unknown id. The typed getters below turn that into a false result.
    /// </summary>
    public Item GetItem(int nIndex)
    {
        Item kItem;
        if (m_kItems.TryGetValue(nIndex, out kItem))
        {
            return kItem;
        }

        return null;
    }

    public class Item
    {
        public int id;
        public int nQuality;
        public int nCardLevel;
        public int nStage;
        public int nFinalLevel;
        public int nFinalAdvLevel;
        public int nJade;
        public int nCardSoul;
    };


    /// <summary>
    /// Parses the whole asset into m_kItems. It returns silently when the asset is not a TextAsset,
    /// and it leaves the table empty when the asset is missing or not loaded.
    /// </summary>
    private void InitCSV()
    {
        if (_asset == null)
        {
            Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVCardAdvanceLevel");
            return;
        }
        
        if (!_asset.IsLoaded)
        {
            Debug.LogError(" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
            return;
        }
        
        TextAsset textAsset = _asset.Asset as TextAsset;
        if (textAsset == null)
        {
            return;
        }
        //由于之前csv做了加密，这边做下解密
        char[] Bytes = Encoding.UTF8.GetChars(textAsset.bytes);
        // Unscrambles by flipping the low eight bits of each char. For example, '1' (0x31) becomes
        // 0xCE and back. The 0x00 and 0xFF values are left as they are, so neither is turned into
        // the other. The work is done on decoded UTF-8 chars, not raw bytes, and the text is
        // encoded back to UTF-8 below so that StreamReader can split it into lines.
        for (int i = 0; i < Bytes.Length; i++)
        {
            if (Bytes[i] == 0xff || Bytes[i] == 0x00)
                continue;
            Bytes[i] ^= (char)0xff;
        }
        string str = new string(Bytes);
        byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(str);
        MemoryStream stream = new MemoryStream(byteArray);
        StreamReader sr = null;
        try
        {
            sr = new StreamReader(stream, System.Text.Encoding.UTF8);

            // The first two lines are headers and are skipped. The third line fixes the expected
            // column count for every row after it.
            sr.ReadLine();
            sr.ReadLine();
            string strLine = sr.ReadLine();
            string[] splitStrings = CSVReader.SplitCsvLine(strLine);
            int nColumnNum = splitStrings.Length;

            strLine = sr.ReadLine();
            // nLine is the 1-based line number in the file, used only in log messages. Data starts
            // on line 4, after the three header lines.
            int nLine = 4;

            while (strLine != null)
            {
                splitStrings = CSVReader.SplitCsvLine(strLine);
                // A row with the wrong column count is only logged. Parsing still goes on and uses
                // the columns by position.
                if (splitStrings.Length != nColumnNum)
                {
                    Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVCardAdvanceLevel: {1} != {2}", nLine, splitStrings.Length, nColumnNum));
                }

                Item kItem = new Item();


                // A missing column is logged, and then the index that follows throws. The catch
                // below ends the whole load at that row.
                if (0 >= splitStrings.Length)
                {
                    Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVCardAdvanceLevel", nLine));
                }
                // Convert.ToInt32 throws on an empty or non-numeric cell, which also ends the load
                // at this row.
                kItem.id = System.Convert.ToInt32(splitStrings[0]);



                if (1 >= splitStrings.Length)
                {
                    Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVCardAdvanceLevel", nLine));
                }
                kItem.nQuality = System.Convert.ToInt32(splitStrings[1]);




                if (2 >= splitStrings.Length)
                {
                    Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVCardAdvanceLevel", nLine));
                }
                kItem.nCardLevel = System.Convert.ToInt32(splitStrings[2]);




                if (3 >= splitStrings.Length)
                {
                    Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVCardAdvanceLevel", nLine));
                }
                kItem.nStage = System.Convert.ToInt32(splitStrings[3]);




                if (4 >= splitStrings.Length)
                {
                    Debug.LogError(string.Format("Column is less than 5 in Line {0} CSVCardAdvanceLevel", nLine));
                }
                kItem.nFinalLevel = System.Convert.ToInt32(splitStrings[4]);




                if (5 >= splitStrings.Length)
                {
                    Debug.LogError(string.Format("Column is less than 6 in Line {0} CSVCardAdvanceLevel", nLine));
                }
                kItem.nFinalAdvLevel = System.Convert.ToInt32(splitStrings[5]);




                if (6 >= splitStrings.Length)
                {
                    Debug.LogError(string.Format("Column is less than 7 in Line {0} CSVCardAdvanceLevel", nLine));
                }
                kItem.nJade = System.Convert.ToInt32(splitStrings[6]);




                if (7 >= splitStrings.Length)
                {
                    Debug.LogError(string.Format("Column is less than 8 in Line {0} CSVCardAdvanceLevel", nLine));
                }
                kItem.nCardSoul = System.Convert.ToInt32(splitStrings[7]);







                // A duplicate id is logged, and then Dictionary.Add throws. Loading stops at that
                // row; earlier rows stay in the table and the first row with that id is kept.
                if (m_kItems.ContainsKey(kItem.id))
                {
                    Debug.LogError(string.Format("The id {0} is duplicated in CSVCardAdvanceLevel, line {1}",
                            kItem.id,
                            nLine));
                }

                m_kItems.Add(kItem.id, kItem);

                strLine = sr.ReadLine();
                nLine++;
            }

            sr.Close();
            sr.Dispose();
        }
        catch (Exception ex)
        {
            // Only the message is logged. The table keeps whatever rows were added before the
            // exception.
            Debug.LogError("CSVCardAdvanceLevel load failed");
            Debug.LogError(ex.Message);
            sr.Close();
            sr.Dispose();
        }
        finally
        {
            // Runs whether parsing succeeded or failed, so the asset is always released after this
            // single parse.
            _asset.Unload(); 
            _asset = null;
        }

    }
    ///<summary>
	/// This function return the property according to CSV id.
	/// Returns true if the function succeeds. nValue would be set.
	/// Returns false if the function fails. nValue would be zero.
	/// </summary>
	public bool Getd(int csvid, out int nValue)
    {
        // Returns the id itself, so a true result only confirms that the row exists.
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = 0;
            return false;
        }
        else
        {

            nValue = item.id;


            return true;
        }
    }


    ///<summary>
    /// This function return the property according to CSV id.
    /// Returns true if the function succeeds. nValue would be set.
    /// Returns false if the function fails. nValue would be zero.
    /// </summary>
    public bool GetQuality(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = 0;
            return false;
        }
        else
        {

            nValue = item.nQuality;


            return true;
        }
    }


    ///<summary>
    /// This function return the property according to CSV id.
    /// Returns true if the function succeeds. nValue would be set.
    /// Returns false if the function fails. nValue would be zero.
    /// </summary>
    public bool GetCardLevel(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = 0;
            return false;
        }
        else
        {

            nValue = item.nCardLevel;


            return true;
        }
    }


    ///<summary>
    /// This function return the property according to CSV id.
    /// Returns true if the function succeeds. nValue would be set.
    /// Returns false if the function fails. nValue would be zero.
    /// </summary>
    public bool GetStage(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = 0;
            return false;
        }
        else
        {

            nValue = item.nStage;


            return true;
        }
    }


    ///<summary>
    /// This function return the property according to CSV id.
    /// Returns true if the function succeeds. nValue would be set.
    /// Returns false if the function fails. nValue would be zero.
    /// </summary>
    public bool GetFinalLevel(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = 0;
            return false;
        }
        else
        {

            nValue = item.nFinalLevel;


            return true;
        }
    }


    ///<summary>
    /// This function return the property according to CSV id.
    /// Returns true if the function succeeds. nValue would be set.
    /// Returns false if the function fails. nValue would be zero.
    /// </summary>
    public bool GetFinalAdvLevel(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = 0;
            return false;
        }
        else
        {

            nValue = item.nFinalAdvLevel;


            return true;
        }
    }


    ///<summary>
    /// This function return the property according to CSV id.
    /// Returns true if the function succeeds. nValue would be set.
    /// Returns false if the function fails. nValue would be zero.
    /// </summary>
    public bool GetJade(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = 0;
            return false;
        }
        else
        {

            nValue = item.nJade;


            return true;
        }
    }


    ///<summary>
    /// This function return the property according to CSV id.
    /// Returns true if the function succeeds. nValue would be set.
    /// Returns false if the function fails. nValue would be zero.
    /// </summary>
    public bool GetCardSoul(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = 0;
            return false;
        }
        else
        {

            nValue = item.nCardSoul;


            return true;
        }
    }
}
