using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Globalization;

/// <summary>
/// Table of card advancement costs and abilities keyed by id, built once from a scrambled CSV
/// asset. IsAssetPreloaded must have loaded the asset before the first Instance() call, because the
/// constructor reads the static _asset and gives up when it is still null.
/// </summary>
public class CSVCardAdvanced
{

    private const string ASSET_PATH_NAME = "CSV/CSVCardAdvanced";

    private static CSVCardAdvanced ms_kInstance;
    /// <summary>
    /// Holds every row parsed so far. If loading stops early, it keeps only the rows read before
    /// the failure.
    /// </summary>
    public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();

    private CSVCardAdvanced()
    {
        InitCSV();
    }

    /// <summary>
    /// Creates the table on first use and never rebuilds it. If the asset was not loaded at that
    /// moment, the table stays empty.
    /// </summary>
    public static CSVCardAdvanced Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVCardAdvanced();
        }
        return ms_kInstance;
    }

    /// <summary>
    /// Holds the asset only between IsAssetPreloaded and InitCSV. InitCSV releases it and sets it
    /// back to null.
    /// </summary>
    private static AssetResource _asset = null;

    /// <summary>
    /// Can be polled until it returns true. A missing asset logs an error on each call and is
    /// requested again each time.
    /// </summary>
    public static bool IsAssetPreloaded()
    {
        if (_asset == null)
        {
            _asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
            if (_asset == null)
            {
                Debug.LogError("CSVCardAdvanced file is missing, since it is null when IsAssetPreloaded! ");
            }
        }
        
        if(_asset == null)
            return false;
        else
            return _asset.IsLoaded;
    }

    /// <summary>
    /// Returns null for an unknown id. The typed getters turn that into a false result with a zero
    /// or empty value.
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
        /// <summary>
        /// Declared as int even though its name starts with f. The column is parsed with
        /// Convert.ToInt32 and returned by GetDAbility as int.
        /// </summary>
        public int fDAbility;
        public int nOCardUpgSoul;
        public int nCardDecBlood;
        public float fOAbility;
        public int nVCardUpgSoul;
        public float fVAbility;
        public int nBCardUpgSoul;
        public float fBAbility;
        public int nGCardUpgSoul;
        public float fGAbility;
        /// <summary>
        /// Stored trimmed. It is the only text column and can be empty when the cell is blank.
        /// </summary>
        public String strPrefix;
    };


    /// <summary>
    /// Parses the whole asset into m_kItems. It returns without any rows when the asset is missing,
    /// not loaded, or not a TextAsset.
    /// </summary>
    private void InitCSV()
    {
        if (_asset == null)
        {
            Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVCardAdvanced");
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
        // Flips the low eight bits of each decoded char, except 0x00 and 0xFF. For example, '5'
        // (0x35) becomes 0xCA. Applying the step twice gives back the original, and the result is
        // encoded back to UTF-8 for StreamReader.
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

            // Skips two header lines. The third line sets the column count that each data row is
            // checked against.
            sr.ReadLine();
            sr.ReadLine();
            string strLine = sr.ReadLine();
            string[] splitStrings = CSVReader.SplitCsvLine(strLine);
            int nColumnNum = splitStrings.Length;

            strLine = sr.ReadLine();
            // nLine is the 1-based file line of the current row, for log messages only. The first
            // data row is line 4.
            int nLine = 4;

            while (strLine != null)
            {
                splitStrings = CSVReader.SplitCsvLine(strLine);
                // A wrong column count is only logged. Columns are still read by position.
                if (splitStrings.Length != nColumnNum)
                {
                    Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVCardAdvanced: {1} != {2}", nLine, splitStrings.Length, nColumnNum));
                }

                Item kItem = new Item();


                // A missing column is logged, and then indexing throws. The catch ends the load at
                // that row.
                if (0 >= splitStrings.Length)
                {
                    Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVCardAdvanced", nLine));
                }
                kItem.id = System.Convert.ToInt32(splitStrings[0]);



                if (1 >= splitStrings.Length)
                {
                    Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVCardAdvanced", nLine));
                }
                kItem.fDAbility = System.Convert.ToInt32(splitStrings[1]);




                if (2 >= splitStrings.Length)
                {
                    Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVCardAdvanced", nLine));
                }
                kItem.nOCardUpgSoul = System.Convert.ToInt32(splitStrings[2]);




                if (3 >= splitStrings.Length)
                {
                    Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVCardAdvanced", nLine));
                }
                kItem.nCardDecBlood = System.Convert.ToInt32(splitStrings[3]);




                if (4 >= splitStrings.Length)
                {
                    Debug.LogError(string.Format("Column is less than 5 in Line {0} CSVCardAdvanced", nLine));
                }
                // float.Parse uses the invariant number format. A blank cell throws and
                // ends the load at this row.
                kItem.fOAbility = float.Parse(splitStrings[4], CultureInfo.InvariantCulture);




                if (5 >= splitStrings.Length)
                {
                    Debug.LogError(string.Format("Column is less than 6 in Line {0} CSVCardAdvanced", nLine));
                }
                kItem.nVCardUpgSoul = System.Convert.ToInt32(splitStrings[5]);




                if (6 >= splitStrings.Length)
                {
                    Debug.LogError(string.Format("Column is less than 7 in Line {0} CSVCardAdvanced", nLine));
                }
                kItem.fVAbility = float.Parse(splitStrings[6], CultureInfo.InvariantCulture);




                if (7 >= splitStrings.Length)
                {
                    Debug.LogError(string.Format("Column is less than 8 in Line {0} CSVCardAdvanced", nLine));
                }
                kItem.nBCardUpgSoul = System.Convert.ToInt32(splitStrings[7]);




                if (8 >= splitStrings.Length)
                {
                    Debug.LogError(string.Format("Column is less than 9 in Line {0} CSVCardAdvanced", nLine));
                }
                kItem.fBAbility = float.Parse(splitStrings[8], CultureInfo.InvariantCulture);




                if (9 >= splitStrings.Length)
                {
                    Debug.LogError(string.Format("Column is less than 10 in Line {0} CSVCardAdvanced", nLine));
                }
                kItem.nGCardUpgSoul = System.Convert.ToInt32(splitStrings[9]);




                if (10 >= splitStrings.Length)
                {
                    Debug.LogError(string.Format("Column is less than 11 in Line {0} CSVCardAdvanced", nLine));
                }
                kItem.fGAbility = float.Parse(splitStrings[10], CultureInfo.InvariantCulture);




                if (11 >= splitStrings.Length)
                {
                    Debug.LogError(string.Format("Column is less than 12 in Line {0} CSVCardAdvanced", nLine));
                }
                // A blank prefix cell gives an empty string rather than an exception, unlike the
                // numeric columns.
                kItem.strPrefix = (splitStrings[11]).Trim();







                // A duplicate id is logged, and then Add throws. Earlier rows and the first row
                // with that id remain, and later rows are not read.
                if (m_kItems.ContainsKey(kItem.id))
                {
                    Debug.LogError(string.Format("The id {0} is duplicated in CSVCardAdvanced, line {1}",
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
            // Only the message is logged. The table keeps the rows added before the failure.
            Debug.LogError("CSVCardAdvanced load failed");
            Debug.LogError(ex.Message);
            sr.Close();
            sr.Dispose();
        }
        finally
        {
            // Always runs, so the asset is released after this one parse whether or not it
            // succeeded.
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
    public bool GetDAbility(int csvid, out int nValue)
    {
        // The out value is int because fDAbility is stored as an int.
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = 0;
            return false;
        }
        else
        {

            nValue = item.fDAbility;


            return true;
        }
    }


    ///<summary>
    /// This function return the property according to CSV id.
    /// Returns true if the function succeeds. nValue would be set.
    /// Returns false if the function fails. nValue would be zero.
    /// </summary>
    public bool GetOCardUpgSoul(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = 0;
            return false;
        }
        else
        {

            nValue = item.nOCardUpgSoul;


            return true;
        }
    }


    ///<summary>
    /// This function return the property according to CSV id.
    /// Returns true if the function succeeds. nValue would be set.
    /// Returns false if the function fails. nValue would be zero.
    /// </summary>
    public bool GetCardDecBlood(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = 0;
            return false;
        }
        else
        {

            nValue = item.nCardDecBlood;


            return true;
        }
    }


    ///<summary>
    /// This function return the property according to CSV id.
    /// Returns true if the function succeeds. fValue would be set.
    /// Returns false if the function fails. fValue would be zero.
    /// </summary>
    public bool GetOAbility(int csvid, out float fValue)
    {
        // Float getters give 0 on a missing id, so callers must use the return value to tell a
        // missing row from a real zero.
        Item item = GetItem(csvid);
        if (item == null)
        {
            fValue = (float)0;
            return false;
        }
        else
        {

            fValue = item.fOAbility;


            return true;
        }
    }


    ///<summary>
    /// This function return the property according to CSV id.
    /// Returns true if the function succeeds. nValue would be set.
    /// Returns false if the function fails. nValue would be zero.
    /// </summary>
    public bool GetVCardUpgSoul(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = 0;
            return false;
        }
        else
        {

            nValue = item.nVCardUpgSoul;


            return true;
        }
    }


    ///<summary>
    /// This function return the property according to CSV id.
    /// Returns true if the function succeeds. fValue would be set.
    /// Returns false if the function fails. fValue would be zero.
    /// </summary>
    public bool GetVAbility(int csvid, out float fValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            fValue = (float)0;
            return false;
        }
        else
        {

            fValue = item.fVAbility;


            return true;
        }
    }


    ///<summary>
    /// This function return the property according to CSV id.
    /// Returns true if the function succeeds. nValue would be set.
    /// Returns false if the function fails. nValue would be zero.
    /// </summary>
    public bool GetBCardUpgSoul(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = 0;
            return false;
        }
        else
        {

            nValue = item.nBCardUpgSoul;


            return true;
        }
    }


    ///<summary>
    /// This function return the property according to CSV id.
    /// Returns true if the function succeeds. fValue would be set.
    /// Returns false if the function fails. fValue would be zero.
    /// </summary>
    public bool GetBAbility(int csvid, out float fValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            fValue = (float)0;
            return false;
        }
        else
        {

            fValue = item.fBAbility;


            return true;
        }
    }


    ///<summary>
    /// This function return the property according to CSV id.
    /// Returns true if the function succeeds. nValue would be set.
    /// Returns false if the function fails. nValue would be zero.
    /// </summary>
    public bool GetGCardUpgSoul(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = 0;
            return false;
        }
        else
        {

            nValue = item.nGCardUpgSoul;


            return true;
        }
    }


    ///<summary>
    /// This function return the property according to CSV id.
    /// Returns true if the function succeeds. fValue would be set.
    /// Returns false if the function fails. fValue would be zero.
    /// </summary>
    public bool GetGAbility(int csvid, out float fValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            fValue = (float)0;
            return false;
        }
        else
        {

            fValue = item.fGAbility;


            return true;
        }
    }


    ///<summary>
    /// This function return the property according to CSV id.
    /// Returns true if the function succeeds. strValue would be set.
    /// Returns false if the function fails. strValue would be empty.
    /// </summary>
    public bool GetPrefix(int csvid, out String strValue)
    {
        // On a missing id the out value is string.Empty, not null. A real row can also give an
        // empty string, so check the return value.
        Item item = GetItem(csvid);
        if (item == null)
        {
            strValue = string.Empty;
            return false;
        }
        else
        {

            strValue = item.strPrefix;


            return true;
        }
    }
}
