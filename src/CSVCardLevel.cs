using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Table of card level costs keyed by id, built once from a scrambled CSV asset. IsAssetPreloaded
/// must have loaded the asset before the first Instance() call, because the constructor reads the
/// static _asset and gives up when it is still null.
/// </summary>
public class CSVCardLevel
{

    private const string ASSET_PATH_NAME = "CSV/CSVCardLevel";

    private static CSVCardLevel ms_kInstance;
    /// <summary>
    /// Holds every row parsed so far. If loading stops early, it keeps only the rows read before
    /// the failure.
    /// </summary>
    public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();

    private CSVCardLevel()
    {
        InitCSV();
    }

    /// <summary>
    /// Creates the table on first use and never rebuilds it. A call made before the asset is loaded
    /// leaves an empty table for the rest of the session.
    /// </summary>
    public static CSVCardLevel Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVCardLevel();
        }
        return ms_kInstance;
    }

    /// <summary>
    /// Holds the asset only between IsAssetPreloaded and InitCSV, which releases it and sets it
    /// back to null.
    /// </summary>
    private static AssetResource _asset = null;

    /// <summary>
    /// Can be polled until it returns true. A missing asset is logged and requested again on every
    /// call.
    /// </summary>
    public static bool IsAssetPreloaded()
    {
        if (_asset == null)
        {
            _asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
            if (_asset == null)
            {
                Debug.LogError("CSVCardLevel file is missing, since it is null when IsAssetPreloaded! ");
            }
        }
        
        if(_asset == null)
            return false;
        else
            return _asset.IsLoaded;
    }

    /// <summary>
    /// Returns null for an unknown id. The getters below turn that into a false result with a zero
    /// value.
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
        public int nNeedCardSoul;
        public int nTotalCardSoul;
        public int nFSNeedCardSoul;
        public int nFSTotalCardSoul;
        public int nNeedBloodJade;
        public int nTotalBloodJade;
    };


    /// <summary>
    /// Parses every data row into m_kItems. It returns without rows when the asset is missing, not
    /// loaded, or not a TextAsset.
    /// </summary>
    private void InitCSV()
    {
        if (_asset == null)
        {
            Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVCardLevel");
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
        // Flips the low eight bits of each decoded char, except 0x00 and 0xFF. For example, '0'
        // (0x30) becomes 0xCF and back again. The text is encoded back to UTF-8 so that
        // StreamReader can read it line by line.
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

            // Skips two header lines. The third line sets the column count each data row is
            // checked against.
            sr.ReadLine();
            sr.ReadLine();
            string strLine = sr.ReadLine();
            string[] splitStrings = CSVReader.SplitCsvLine(strLine);
            int nColumnNum = splitStrings.Length;

            strLine = sr.ReadLine();
            // nLine is the 1-based file line used in log messages. The first data row is line 4.
            int nLine = 4;

            while (strLine != null)
            {
                splitStrings = CSVReader.SplitCsvLine(strLine);
                // A wrong column count is only logged. Columns are still read by position.
                if (splitStrings.Length != nColumnNum)
                {
                    Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVCardLevel: {1} != {2}", nLine, splitStrings.Length, nColumnNum));
                }

                Item kItem = new Item();


                // A missing column is logged, and then indexing throws. The catch ends the load at
                // that row.
                if (0 >= splitStrings.Length)
                {
                    Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVCardLevel", nLine));
                }
                // Convert.ToInt32 throws on a blank or non-numeric cell, which stops the load at
                // this row.
                kItem.id = System.Convert.ToInt32(splitStrings[0]);



                if (1 >= splitStrings.Length)
                {
                    Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVCardLevel", nLine));
                }
                kItem.nNeedCardSoul = System.Convert.ToInt32(splitStrings[1]);




                if (2 >= splitStrings.Length)
                {
                    Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVCardLevel", nLine));
                }
                kItem.nTotalCardSoul = System.Convert.ToInt32(splitStrings[2]);




                if (3 >= splitStrings.Length)
                {
                    Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVCardLevel", nLine));
                }
                kItem.nFSNeedCardSoul = System.Convert.ToInt32(splitStrings[3]);




                if (4 >= splitStrings.Length)
                {
                    Debug.LogError(string.Format("Column is less than 5 in Line {0} CSVCardLevel", nLine));
                }
                kItem.nFSTotalCardSoul = System.Convert.ToInt32(splitStrings[4]);




                if (5 >= splitStrings.Length)
                {
                    Debug.LogError(string.Format("Column is less than 6 in Line {0} CSVCardLevel", nLine));
                }
                kItem.nNeedBloodJade = System.Convert.ToInt32(splitStrings[5]);




                if (6 >= splitStrings.Length)
                {
                    Debug.LogError(string.Format("Column is less than 7 in Line {0} CSVCardLevel", nLine));
                }
                kItem.nTotalBloodJade = System.Convert.ToInt32(splitStrings[6]);







                // A duplicate id is logged, and then Add throws. Loading stops there, keeping the
                // earlier rows and the first row with that id.
                if (m_kItems.ContainsKey(kItem.id))
                {
                    Debug.LogError(string.Format("The id {0} is duplicated in CSVCardLevel, line {1}",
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
            // Only the message is logged. The rows added before the failure stay in the table.
            Debug.LogError("CSVCardLevel load failed");
            Debug.LogError(ex.Message);
            sr.Close();
            sr.Dispose();
        }
        finally
        {
            // Always runs, so the asset is released after this one parse.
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
    public bool GetNeedCardSoul(int csvid, out int nValue)
    {
        // All getters give 0 on a missing id. Use the return value to tell a missing row from a
        // real zero cost.
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = 0;
            return false;
        }
        else
        {

            nValue = item.nNeedCardSoul;


            return true;
        }
    }


    ///<summary>
    /// This function return the property according to CSV id.
    /// Returns true if the function succeeds. nValue would be set.
    /// Returns false if the function fails. nValue would be zero.
    /// </summary>
    public bool GetTotalCardSoul(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = 0;
            return false;
        }
        else
        {

            nValue = item.nTotalCardSoul;


            return true;
        }
    }


    ///<summary>
    /// This function return the property according to CSV id.
    /// Returns true if the function succeeds. nValue would be set.
    /// Returns false if the function fails. nValue would be zero.
    /// </summary>
    public bool GetFSNeedCardSoul(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = 0;
            return false;
        }
        else
        {

            nValue = item.nFSNeedCardSoul;


            return true;
        }
    }


    ///<summary>
    /// This function return the property according to CSV id.
    /// Returns true if the function succeeds. nValue would be set.
    /// Returns false if the function fails. nValue would be zero.
    /// </summary>
    public bool GetFSTotalCardSoul(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = 0;
            return false;
        }
        else
        {

            nValue = item.nFSTotalCardSoul;


            return true;
        }
    }


    ///<summary>
    /// This function return the property according to CSV id.
    /// Returns true if the function succeeds. nValue would be set.
    /// Returns false if the function fails. nValue would be zero.
    /// </summary>
    public bool GetNeedBloodJade(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = 0;
            return false;
        }
        else
        {

            nValue = item.nNeedBloodJade;


            return true;
        }
    }


    ///<summary>
    /// This function return the property according to CSV id.
    /// Returns true if the function succeeds. nValue would be set.
    /// Returns false if the function fails. nValue would be zero.
    /// </summary>
    public bool GetTotalBloodJade(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = 0;
            return false;
        }
        else
        {

            nValue = item.nTotalBloodJade;


            return true;
        }
    }
}
