/*
 * Loads an activity table from a preloaded text asset into a dictionary of rows keyed by id, then
 * answers field lookups by id. IsAssetPreloaded loads the asset and holds it in a static field.
 * The private constructor, which Instance runs once, passes that asset to InitCSV. InitCSV flips
 * the character bits, splits each line into columns, fills one Item per row, and then unloads and
 * clears the asset. So IsAssetPreloaded must succeed before the first Instance call, or the
 * singleton is built with an empty table for good. Every accessor with an out parameter finds the
 * row through GetItem and returns false with 0 or an empty string when the id is absent.
 */
using System.Collections.Generic;
using System.Text;
using System.IO;
using UnityEngine;

/// <summary>
/// Singleton owner of the table. Only Instance can create it, because the constructor is private.
/// </summary>
public class CSVActivity
{
    /// <summary>
    /// One data row. InitCSV fills the fields from the columns in file order, parsing int fields
    /// with Convert.ToInt32 and trimming string fields.
    /// </summary>
    public class Item
    {
        /// <summary>
        /// Read from column 0 and used as the dictionary key, so it is also what every accessor's
        /// csvid is matched against.
        /// </summary>
        public int id;
        public int nType;
        public int nSortID;
        public string strOpenTime;
        public int iHoldTime;
        public string strCloseTime;
        public string strBtnText;
        public int nUIIndex;
        public int nLimitIndex;
        public string strOpenPrompt;
        public bool bCacheData;
        public string strServerID;
        public string strMiniPic;
        public string strGBBasePic;
        public string strGBDynamicPic;
        public string strIcon;
        public int nZhanLiLimited;
        public int nParam1;
        public int nParam2;
        public int nParam3;
        public int nParam4;
        public int nParam5;
        public int nParam6;
        public int nParam7;
        public int nParam8;
        public int nParam9;
        public int nParam10;
        public string strDefaultTimeDes;
        public string strDefaultTitle;
        public string strDefaultDes;
        public string strParam1;
        public string strParam2;
        public string strParam3;
        public string strParam4;
        public string strParam5;
        public int nShowType;
        public int iNeedShow;
        public int nTimeLeftStyle;
        public string strTip;
    }
    /// <summary>
    /// Path passed to TryLoadExternalAsset when IsAssetPreloaded finds no asset held.
    /// </summary>
    private const string ASSET_PATH_NAME = "CSV/CSVActivity";
    /// <summary>
    /// Filled only by InitCSV during construction. It is public and its Items are mutable, so
    /// outside changes show up in every accessor.
    /// </summary>
    public Dictionary<int,Item> m_kItems = new Dictionary<int, Item>();

	/// <summary>
	/// Builds the table at once, so the asset must already be loaded when this runs.
	/// </summary>
	private CSVActivity()
	{
        InitCSV();
	}

    /// <summary>
    /// An explicit static constructor, even an empty one, stops C# from marking the type
    /// beforefieldinit, so static fields are set up just before first use of the type.
    /// </summary>
    static CSVActivity()
    {
    }

    /// <summary>
    /// Creates the instance lazily on the first call and returns the same one afterwards. If that
    /// first call comes before the asset is loaded, the empty table it builds is kept and never
    /// retried.
    /// </summary>
    public static CSVActivity Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVActivity();
        }
        return ms_kInstance;
    }

    //this asset must be preloaded
    private static AssetResource _asset = null;

    /// <summary>
    /// Reports whether the table's asset is ready for InitCSV. When no asset is held, it loads one
    /// first.
    /// </summary>
    public static bool IsAssetPreloaded()
    {
        if (_asset == null)
        {
            // Reached only while no asset is held. So the load is tried again on every call after
            // a null result, and again after InitCSV has cleared the field.
            _asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);

            if (_asset == null)
            {
                Debug.LogError("CSVActivity file is missing, since it is null when IsAssetPreloaded! ");
            }
        }

        // A non-null asset that has not finished loading returns false here but stays held, so the
        // next call just rechecks IsLoaded.
        return (_asset != null && _asset.IsLoaded);
    }

    /// <summary>
    /// Plain dictionary lookup. A missing id gives null rather than throwing, and every accessor
    /// below relies on that.
    /// </summary>
    public Item GetItem(int nIndex)
    {
        Item kItem = null;
        if (m_kItems.TryGetValue(nIndex, out kItem))
        {
            return kItem;
        }

        return null;
    }

    /// <summary>
    /// Fills m_kItems from the held asset and releases the asset afterwards. It runs only from the
    /// constructor, so at most once per instance.
    /// </summary>
    void InitCSV()
    {
        // Null here means IsAssetPreloaded did not run or did not find the asset before Instance.
        // The table stays empty, and because this return comes before the try, the finally below
        // does not run.
        if (_asset == null)
        {
            Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVActivity");
            return;
        }

        if (!_asset.IsLoaded)
        {
            Debug.LogError( " This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets." );
            return;
        }

        // A non-text asset returns here with an empty table. The asset stays held, because only
        // the finally below unloads it.
        var textAsset = _asset.Asset as TextAsset;
        if (textAsset == null)
            return;

        // The bytes are read as UTF-8 text before the characters are changed, so the transform
        // works on characters, not raw bytes.
        char[] chs = Encoding.UTF8.GetChars(textAsset.bytes);
        for (int i = 0; i < chs.Length; ++i)
        {
            // Characters equal to 0xFF or 0 are left as they are. Without this skip, 0xFF would
            // turn into 0 and 0 into 0xFF.
            if (chs[i] == '\xFF' || chs[i] == '\0')
            { continue; }
            // XOR with 0xFF flips only the low eight bits of a char. For example, 0x41 becomes
            // 0xBE, and applying it again gives 0x41 back. Chars above 0xFF keep their high bits.
            chs[i] ^= '\xFF';
        }
        string strDecodedText = new string(chs);

        // The changed text is encoded back to UTF-8 bytes only so that a StreamReader can hand it
        // out line by line.
        byte[] dataMemory = System.Text.Encoding.UTF8.GetBytes(strDecodedText);
        MemoryStream ms = new MemoryStream(dataMemory);
        // Declared outside the try so the catch can close it.
        StreamReader sr = null;

        try {
            sr = new StreamReader((Stream)ms, System.Text.Encoding.UTF8);
            sr.ReadLine();
            sr.ReadLine();
            string strLine = sr.ReadLine();
            string[] strRow = CSVReader.SplitCsvLine(strLine);
            int nColumnNum = strRow.Length;
            strLine = sr.ReadLine();
            int nLine = 4;
            // ReadLine returns null at the end of the stream, which ends the loop. A file with
            // only the header lines leaves the table empty.
            while (strLine != null)
            {

                strRow = CSVReader.SplitCsvLine(strLine);
                
                // A column-count mismatch is only logged, and the row is still parsed.
                if (strRow.Length != nColumnNum)
                {
                    Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVActivity: {1} != {2}", nLine, 
                        strRow.Length, nColumnNum));
                }
                
                Item kItem = new Item();
 				// Each column check below only logs. The index after it is still read, so a row
 				// shorter than a needed column throws IndexOutOfRangeException. The catch logs
 				// that and stops reading, and rows already added stay in the table.
 				if (0 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVActivity", nLine));
				}
                // Convert.ToInt32 accepts surrounding spaces but throws FormatException on text
                // such as "12a" and OverflowException outside the Int32 range. Either one ends the
                // load through the catch.
                kItem.id = System.Convert.ToInt32(strRow[0]);

				if (1 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVActivity", nLine));
				}
                kItem.nType = System.Convert.ToInt32(strRow[1]);

				if (2 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVActivity", nLine));
				}
                kItem.nSortID = System.Convert.ToInt32(strRow[2]);

				if (3 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVActivity", nLine));
				}
                // Text columns are trimmed of surrounding whitespace. Integer columns are not,
                // since the parse already tolerates it.
                kItem.strOpenTime = strRow[3].Trim();

				if (4 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 5 in Line {0} CSVActivity", nLine));
				}
                kItem.iHoldTime = System.Convert.ToInt32(strRow[4]);

				if (5 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 6 in Line {0} CSVActivity", nLine));
				}
                kItem.strCloseTime = strRow[5].Trim();

				if (6 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 7 in Line {0} CSVActivity", nLine));
				}
                kItem.strBtnText = strRow[6].Trim();

				if (7 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 8 in Line {0} CSVActivity", nLine));
				}
                kItem.nUIIndex = System.Convert.ToInt32(strRow[7]);

				if (8 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 9 in Line {0} CSVActivity", nLine));
				}
                kItem.nLimitIndex = System.Convert.ToInt32(strRow[8]);

				if (9 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 10 in Line {0} CSVActivity", nLine));
				}
                kItem.strOpenPrompt = strRow[9].Trim();

				if (10 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 11 in Line {0} CSVActivity", nLine));
				}

				if (11 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 12 in Line {0} CSVActivity", nLine));
				}
                // The server id stays a string and is never parsed as a number.
                kItem.strServerID = strRow[11].Trim();

				if (12 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 13 in Line {0} CSVActivity", nLine));
				}
                kItem.strMiniPic = strRow[12].Trim();

				if (13 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 14 in Line {0} CSVActivity", nLine));
				}
                kItem.strGBBasePic = strRow[13].Trim();

				if (14 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 15 in Line {0} CSVActivity", nLine));
				}
                kItem.strGBDynamicPic = strRow[14].Trim();

				if (15 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 16 in Line {0} CSVActivity", nLine));
				}
                kItem.strIcon = strRow[15].Trim();

				if (16 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 17 in Line {0} CSVActivity", nLine));
				}
                // Column 16 is parsed as an int like the other numeric columns.
                kItem.nZhanLiLimited = System.Convert.ToInt32(strRow[16]);

				if (17 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 18 in Line {0} CSVActivity", nLine));
				}
                // Columns 17 to 26 fill nParam1 to nParam10 in order, so column 20 is nParam4 and
                // column 26 is nParam10.
                kItem.nParam1 = System.Convert.ToInt32(strRow[17]);

				if (18 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 19 in Line {0} CSVActivity", nLine));
				}
                kItem.nParam2 = System.Convert.ToInt32(strRow[18]);

				if (19 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 20 in Line {0} CSVActivity", nLine));
				}
                kItem.nParam3 = System.Convert.ToInt32(strRow[19]);

				if (20 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 21 in Line {0} CSVActivity", nLine));
				}
                kItem.nParam4 = System.Convert.ToInt32(strRow[20]);

				if (21 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 22 in Line {0} CSVActivity", nLine));
				}
                kItem.nParam5 = System.Convert.ToInt32(strRow[21]);

				if (22 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 23 in Line {0} CSVActivity", nLine));
				}
                kItem.nParam6 = System.Convert.ToInt32(strRow[22]);

				if (23 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 24 in Line {0} CSVActivity", nLine));
				}
                kItem.nParam7 = System.Convert.ToInt32(strRow[23]);

				if (24 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 25 in Line {0} CSVActivity", nLine));
				}
                kItem.nParam8 = System.Convert.ToInt32(strRow[24]);

				if (25 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 26 in Line {0} CSVActivity", nLine));
				}
                kItem.nParam9 = System.Convert.ToInt32(strRow[25]);

				if (26 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 27 in Line {0} CSVActivity", nLine));
				}
                kItem.nParam10 = System.Convert.ToInt32(strRow[26]);

				if (27 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 28 in Line {0} CSVActivity", nLine));
				}
                kItem.strDefaultTimeDes = strRow[27].Trim();

				if (28 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 29 in Line {0} CSVActivity", nLine));
				}
                kItem.strDefaultTitle = strRow[28].Trim();

				if (29 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 30 in Line {0} CSVActivity", nLine));
				}
                kItem.strDefaultDes = strRow[29].Trim();

				if (30 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 31 in Line {0} CSVActivity", nLine));
				}
                // Columns 30 to 34 fill strParam1 to strParam5. Their accessors share names with
                // the int ones and differ only in the out type.
                kItem.strParam1 = strRow[30].Trim();

				if (31 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 32 in Line {0} CSVActivity", nLine));
				}
                kItem.strParam2 = strRow[31].Trim();

				if (32 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 33 in Line {0} CSVActivity", nLine));
				}
                kItem.strParam3 = strRow[32].Trim();

				if (33 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 34 in Line {0} CSVActivity", nLine));
				}
                kItem.strParam4 = strRow[33].Trim();

				if (34 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 35 in Line {0} CSVActivity", nLine));
				}
                kItem.strParam5 = strRow[34].Trim();

				if (35 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 36 in Line {0} CSVActivity", nLine));
				}
                // Columns 35 to 37 are the last integer columns: show type, need-show and
                // time-left style.
                kItem.nShowType = System.Convert.ToInt32(strRow[35]);

				if (36 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 37 in Line {0} CSVActivity", nLine));
				}
                kItem.iNeedShow = System.Convert.ToInt32(strRow[36]);

				if (37 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 38 in Line {0} CSVActivity", nLine));
				}
                kItem.nTimeLeftStyle = System.Convert.ToInt32(strRow[37]);

				if (38 >= strRow.Length)
				{
					Debug.LogError(string.Format("Column is less than 39 in Line {0} CSVActivity", nLine));
				}
                // Column 38 is the last one read, so a row needs at least 39 columns to parse
                // without throwing.
                kItem.strTip = strRow[38].Trim();

                // A duplicate id is logged, then Dictionary.Add throws ArgumentException. The
                // earlier row with that id is kept, and reading stops in the catch.
                if (m_kItems.ContainsKey(kItem.id))
                {
                    Debug.LogError(string.Format("The id {0} is duplicated in CSVActivity, line {1}", 
                        kItem.id, nLine));
                }
                m_kItems.Add(kItem.id, kItem);
                // The next line is read and the counter advanced only after a successful Add, so
                // nLine always names the row being parsed.
                strLine = sr.ReadLine();
                nLine++;
            }
            // Reached only when every row parsed. The finally still runs afterwards to release the
            // asset.
            sr.Close();
            sr.Dispose();
        }
        catch (System.Exception ex)
        {
            // Any exception, whether a parse error, a short row or a duplicate id, lands here. The
            // rows added before it remain in m_kItems.
            Debug.LogError("CSVActivity load failed");            
            Debug.LogError(ex.Message);
            sr.Close();
            sr.Dispose();
        }
        finally
        {
            // Runs after both success and a caught exception, so the asset is released once the
            // table is built or abandoned. Clearing the field makes a later IsAssetPreloaded call
            // load it again, which this instance never reads.
            _asset.Unload();
            _asset = null;
        }
    }

    
    /// <summary>
    /// Rows are keyed by their own id, so a found row hands back csvid itself. The return value is
    /// the real answer, telling whether the id exists.
    /// </summary>
    public bool Getd(int csvid,out int nValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            nValue = 0;
            return false;
        }
        
        nValue = kItem.id;
        return true;
    }
    

    /// <summary>
    /// An overload of object.GetType by parameter list, so a call with no arguments still reaches
    /// the inherited method.
    /// </summary>
    public bool GetType(int csvid,out int nValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            nValue = 0;
            return false;
        }
        
        nValue = kItem.nType;
        return true;
    }
    

    public bool GetSortID(int csvid,out int nValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            nValue = 0;
            return false;
        }
        
        nValue = kItem.nSortID;
        return true;
    }
    

    /// <summary>
    /// String accessors give string.Empty, not null, for a missing id. A found row returns its
    /// trimmed column text, which may itself be empty.
    /// </summary>
    public bool GetOpenTime(int csvid,out string strValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            strValue = string.Empty;
            return false;
        }
        
        strValue = kItem.strOpenTime;
        return true;
    }
    

    /// <summary>
    /// Int accessors give 0 and false for a missing id. So a stored 0 can be told apart from a
    /// missing row only by the return value.
    /// </summary>
    public bool GetHoldTime(int csvid,out int nValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            nValue = 0;
            return false;
        }
        
        nValue = kItem.iHoldTime;
        return true;
    }
    

    public bool GetCloseTime(int csvid,out string strValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            strValue = string.Empty;
            return false;
        }
        
        strValue = kItem.strCloseTime;
        return true;
    }
    

    public bool GetBtnText(int csvid,out string strValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            strValue = string.Empty;
            return false;
        }
        
        strValue = kItem.strBtnText;
        return true;
    }
    

    public bool GetUIIndex(int csvid,out int nValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            nValue = 0;
            return false;
        }
        
        nValue = kItem.nUIIndex;
        return true;
    }
    

    public bool GetLimitIndex(int csvid,out int nValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            nValue = 0;
            return false;
        }
        
        nValue = kItem.nLimitIndex;
        return true;
    }
    

    public bool GetOpenPrompt(int csvid,out string strValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            strValue = string.Empty;
            return false;
        }
        
        strValue = kItem.strOpenPrompt;
        return true;
    }
    

    /// <summary>
    /// Hands out column 11 as the trimmed string, with no parsing.
    /// </summary>
    public bool GetServerID(int csvid,out string strValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            strValue = string.Empty;
            return false;
        }
        
        strValue = kItem.strServerID;
        return true;
    }
    

    public bool GetMiniPic(int csvid,out string strValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            strValue = string.Empty;
            return false;
        }
        
        strValue = kItem.strMiniPic;
        return true;
    }
    

    public bool GetGBBasePic(int csvid,out string strValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            strValue = string.Empty;
            return false;
        }
        
        strValue = kItem.strGBBasePic;
        return true;
    }
    

    public bool GetGBDynamicPic(int csvid,out string strValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            strValue = string.Empty;
            return false;
        }
        
        strValue = kItem.strGBDynamicPic;
        return true;
    }
    

    public bool GetIcon(int csvid,out string strValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            strValue = string.Empty;
            return false;
        }
        
        strValue = kItem.strIcon;
        return true;
    }
    

    /// <summary>
    /// Returns the raw int from column 16, with no range check.
    /// </summary>
    public bool GetZhanLiLimited(int csvid,out int nValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            nValue = 0;
            return false;
        }
        
        nValue = kItem.nZhanLiLimited;
        return true;
    }
    

    /// <summary>
    /// The compiler picks this int overload or the string one below from the type of the out
    /// argument. For example, out int gives nParam1 from column 17, and out string gives strParam1
    /// from column 30.
    /// </summary>
    public bool GetParam1(int csvid,out int nValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            nValue = 0;
            return false;
        }
        
        nValue = kItem.nParam1;
        return true;
    }
    

    public bool GetParam2(int csvid,out int nValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            nValue = 0;
            return false;
        }
        
        nValue = kItem.nParam2;
        return true;
    }
    

    public bool GetParam3(int csvid,out int nValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            nValue = 0;
            return false;
        }
        
        nValue = kItem.nParam3;
        return true;
    }
    

    public bool GetParam4(int csvid,out int nValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            nValue = 0;
            return false;
        }
        
        nValue = kItem.nParam4;
        return true;
    }
    

    public bool GetParam5(int csvid,out int nValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            nValue = 0;
            return false;
        }
        
        nValue = kItem.nParam5;
        return true;
    }
    

    public bool GetParam6(int csvid,out int nValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            nValue = 0;
            return false;
        }
        
        nValue = kItem.nParam6;
        return true;
    }
    

    public bool GetParam7(int csvid,out int nValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            nValue = 0;
            return false;
        }
        
        nValue = kItem.nParam7;
        return true;
    }
    

    public bool GetParam8(int csvid,out int nValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            nValue = 0;
            return false;
        }
        
        nValue = kItem.nParam8;
        return true;
    }
    

    public bool GetParam9(int csvid,out int nValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            nValue = 0;
            return false;
        }
        
        nValue = kItem.nParam9;
        return true;
    }
    

    /// <summary>
    /// The last int parameter, read from column 26.
    /// </summary>
    public bool GetParam10(int csvid,out int nValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            nValue = 0;
            return false;
        }
        
        nValue = kItem.nParam10;
        return true;
    }
    

    public bool GetDefaultTimeDes(int csvid,out string strValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            strValue = string.Empty;
            return false;
        }
        
        strValue = kItem.strDefaultTimeDes;
        return true;
    }
    

    public bool GetDefaultTitle(int csvid,out string strValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            strValue = string.Empty;
            return false;
        }
        
        strValue = kItem.strDefaultTitle;
        return true;
    }
    

    public bool GetDefaultDes(int csvid,out string strValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            strValue = string.Empty;
            return false;
        }
        
        strValue = kItem.strDefaultDes;
        return true;
    }
    

    /// <summary>
    /// String overload matching the int GetParam1 above. It reads column 30 instead of column 17.
    /// </summary>
    public bool GetParam1(int csvid,out string strValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            strValue = string.Empty;
            return false;
        }
        
        strValue = kItem.strParam1;
        return true;
    }
    

    public bool GetParam2(int csvid,out string strValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            strValue = string.Empty;
            return false;
        }
        
        strValue = kItem.strParam2;
        return true;
    }
    

    public bool GetParam3(int csvid,out string strValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            strValue = string.Empty;
            return false;
        }
        
        strValue = kItem.strParam3;
        return true;
    }
    

    public bool GetParam4(int csvid,out string strValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            strValue = string.Empty;
            return false;
        }
        
        strValue = kItem.strParam4;
        return true;
    }
    

    /// <summary>
    /// The last string parameter, read from column 34.
    /// </summary>
    public bool GetParam5(int csvid,out string strValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            strValue = string.Empty;
            return false;
        }
        
        strValue = kItem.strParam5;
        return true;
    }
    

    public bool GetShowType(int csvid,out int nValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            nValue = 0;
            return false;
        }
        
        nValue = kItem.nShowType;
        return true;
    }
    

    /// <summary>
    /// Returns the raw int from column 36. The accessor does not interpret it.
    /// </summary>
    public bool GetNeedShow(int csvid,out int nValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            nValue = 0;
            return false;
        }
        
        nValue = kItem.iNeedShow;
        return true;
    }
    

    /// <summary>
    /// Reads column 37 with the same 0-and-false result for a missing id.
    /// </summary>
    public bool GetTimeLeftStyle(int csvid,out int nValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            nValue = 0;
            return false;
        }
        
        nValue = kItem.nTimeLeftStyle;
        return true;
    }
    

    /// <summary>
    /// Reads column 38, the last column InitCSV parses.
    /// </summary>
    public bool GetTip(int csvid,out string strValue)
    {
        Item kItem = GetItem(csvid);
        if (kItem == null)
        {
            strValue = string.Empty;
            return false;
        }
        
        strValue = kItem.strTip;
        return true;
    }
    

    /// <summary>
    /// Set once by Instance and never reset by this class, so the table is built at most once.
    /// </summary>
    private static CSVActivity ms_kInstance;
}
