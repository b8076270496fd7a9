/*
 * Loads a table from a text asset into an in-memory dictionary keyed by each row's first column,
 * and offers per-column lookups on it. A caller first runs IsAssetPreloaded, which fetches the
 * asset into the shared static _asset. The first Instance call then builds the single object,
 * whose constructor runs InitCSV once. InitCSV flips the bytes back, parses rows from the fourth
 * line on, and releases _asset. Every getter goes through GetItem and reports through its bool
 * whether the id exists. If Instance runs before the asset has loaded, the object is still created
 * and cached with an empty table, and later calls never parse again.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using System.Collections.Generic;

public class CSVChallenge
{
    // Singleton implement
    private const string ASSET_PATH_NAME = "CSV/CSVChallenge";
	/// <summary>
	/// One parsed row, filled strictly by column position: id from column 0, strItemName from 1,
	/// nCardID from 2, nNeedItemNum from 3, and nLevelIndex1 to nLevelIndex15 from columns 4 to 18,
	/// so a complete row needs at least 19 columns.
	/// </summary>
	public class Item
	{
		public int id;  //ID
        public String strItemName;  //解密道具
        public int nCardID;     //卡牌ID
        public int nNeedItemNum;    //需求道具
        public int nLevelIndex1;    //1级挑战ID
        public int nLevelIndex2;    //2级挑战ID
        public int nLevelIndex3;    //3级挑战ID
        public int nLevelIndex4;    //4级挑战ID
        public int nLevelIndex5;    //5级挑战ID
        public int nLevelIndex6;    //6级挑战ID
        public int nLevelIndex7;    //7级挑战ID
        public int nLevelIndex8;    //8级挑战ID
        public int nLevelIndex9;    //9级挑战ID
        public int nLevelIndex10;   //10级挑战ID
        public int nLevelIndex11;   //11级挑战ID
        public int nLevelIndex12;   //12级挑战ID
        public int nLevelIndex13;   //13级挑战ID
        public int nLevelIndex14;   //14级挑战ID
        public int nLevelIndex15;   //15级挑战ID
	}
	/// <summary>
	/// Created on the first Instance call and then reused for every later call; nothing in this
	/// class resets it.
	/// </summary>
	private static CSVChallenge ms_kInstance;
    /// <summary>
    /// Static so it can be loaded before any instance exists; IsAssetPreloaded sets it, and InitCSV
    /// reads it, unloads it and sets it back to null.
    /// </summary>
    private static AssetResource _asset;

    /// <summary>
    /// Private, so Instance is the only way in, and parsing runs exactly once, here, for the life
    /// of the cached object.
    /// </summary>
    private CSVChallenge()
    {
        InitCSV();
    }
    /// <summary>
    /// The first call triggers the whole parse, so it must come after IsAssetPreloaded has returned
    /// true; otherwise the cached object keeps an empty table.
    /// </summary>
    public static CSVChallenge Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVChallenge();
        }
        return ms_kInstance;
    }

    /// <summary>
    /// Asks AssetLoader only while _asset is null, so repeated calls before parsing reuse one
    /// handle. A non-null handle that is not yet loaded gives false, and a later call checks
    /// IsLoaded again without reloading. Once InitCSV has cleared _asset, a call here would fetch
    /// the asset anew.
    /// </summary>
    public static bool IsAssetPreloaded()
    {
        if (_asset == null)
        {
            _asset = AssetLoader.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
            if (_asset == null)
            {
                Debug.LogError("CSVChallenge file is missing, since it is null when IsAssetPreloaded! ");
            }
        }
        return _asset != null && _asset.IsLoaded;
    }

	/// <summary>
	/// Filled only by InitCSV, one entry per data row, keyed by Item.id; it is public, so outside
	/// code can also change it.
	/// </summary>
	public Dictionary<int,Item> m_kItems = new Dictionary<int,Item>();
	/// <summary>
	/// Returns null instead of throwing for an unknown id; every Get method below turns that null
	/// into a false result.
	/// </summary>
	public Item GetItem(int nIndex)
	{
		Item kItem;
		if(m_kItems.TryGetValue(nIndex,out kItem))
		{
			return kItem;
		}
		return null;
	}

	/// <summary>
	/// Called only from the constructor. The three guards below return before the try block, so on
	/// those paths _asset is neither unloaded nor cleared.
	/// </summary>
	private void InitCSV()
	{
        // Reads the asset.
        if (_asset == null)
        {
            Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVChallenge");
            return;
        }
        if (!_asset.IsLoaded)
        {
            Debug.LogError(" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
            return;
        }
        // The cast yields null for any asset that is not a TextAsset, and the table then stays
        // empty.
        TextAsset textAsset = _asset.Asset as TextAsset;
        if (textAsset == null)
        {
            // There is errors, if file is not exist.
            return;//if for instance, CSVChallenge.csv is missing
        }



        // Reads the raw bytes as UTF-8 text, then XORs the low eight bits of each char with 0xff.
        // For example, 0x9E becomes 0x61 and 0x4E2D becomes 0x4ED2, because the high byte of a
        // char is kept.
        char[] decode = Encoding.UTF8.GetChars(textAsset.bytes);
        int i;
        for (i = 0; i < decode.Length; i++)
        {
            // 0xff and 0 would turn into each other, so both are left unchanged. Every other char
            // is flipped, which makes the whole step its own inverse.
            if (decode[i] == 0xff)
            {
                continue;
            }
            if (decode[i] != 0)
            {
                decode[i] = (char)(decode[i] ^ 0xff);
            }
        }
        String decodestring = new string(decode);     

        // The text is encoded back to UTF-8 bytes so that StreamReader can split it into lines.
        // Closing the reader later also closes this MemoryStream.
        byte[] decodestringtoByte = Encoding.UTF8.GetBytes(decodestring);
        MemoryStream memStream = new MemoryStream(decodestringtoByte);
        StreamReader objStreamReader = null;

        try
        { // 使用UTF-8编码
            objStreamReader = new StreamReader(memStream, Encoding.UTF8);
            string StrLine;
            // 先读第1、2行，这两行是注释，不需要解析
            objStreamReader.ReadLine();
            objStreamReader.ReadLine();
            //读取第3行，得出这个csv文件的列数，用来判断是否有列数不同
            StrLine = objStreamReader.ReadLine();
            string[] theWords = CSVReader.SplitCsvLine(StrLine);
            // Used only to log rows of a different length; a row with a mismatched length is still
            // parsed.
            int ncolumn = theWords.Length;
            // 从第4行开始读
            StrLine = objStreamReader.ReadLine();

            // Counts physical lines from 1, so a logged line number points at the same line in the
            // file.
            int nline = 4;
            // 返回读取的字符，如果已经到达末尾就返回null
            while (StrLine != null)
            {
                // 在这里处理每一行
                theWords = CSVReader.SplitCsvLine(StrLine);

                if (theWords.Length != ncolumn)
                    Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVChallenge: {1} != {2}", nline, theWords.Length, ncolumn));

                Item kItem = new Item();
				// These checks only log and never skip. A short row then throws
				// IndexOutOfRangeException on the next index, and the catch ends the loop; rows
				// added before it are kept.
				if (0 >= theWords.Length)
                    Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVChallenge", nline));
				kItem.id = Convert.ToInt32(theWords[0]);
				if (1 >= theWords.Length)
                    Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVChallenge", nline));
				// Text cells are trimmed. Integer cells go straight to Convert.ToInt32, which
				// throws FormatException on non-numeric text such as an empty cell, with the same
				// result as a short row.
				kItem.strItemName = theWords[1].Trim();
				if (2 >= theWords.Length)
                    Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVChallenge", nline));
				kItem.nCardID = Convert.ToInt32(theWords[2]);
				if (3 >= theWords.Length)
                    Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVChallenge", nline));
				kItem.nNeedItemNum = Convert.ToInt32(theWords[3]);
				if (4 >= theWords.Length)
                    Debug.LogError(string.Format("Column is less than 5 in Line {0} CSVChallenge", nline));
				// nLevelIndexN always comes from column N+3; for example, nLevelIndex15 is read
				// from column 18.
				kItem.nLevelIndex1 = Convert.ToInt32(theWords[4]);
				if (5 >= theWords.Length)
                    Debug.LogError(string.Format("Column is less than 6 in Line {0} CSVChallenge", nline));
				kItem.nLevelIndex2 = Convert.ToInt32(theWords[5]);
				if (6 >= theWords.Length)
                    Debug.LogError(string.Format("Column is less than 7 in Line {0} CSVChallenge", nline));
				kItem.nLevelIndex3 = Convert.ToInt32(theWords[6]);
				if (7 >= theWords.Length)
                    Debug.LogError(string.Format("Column is less than 8 in Line {0} CSVChallenge", nline));
				kItem.nLevelIndex4 = Convert.ToInt32(theWords[7]);
				if (8 >= theWords.Length)
                    Debug.LogError(string.Format("Column is less than 9 in Line {0} CSVChallenge", nline));
				kItem.nLevelIndex5 = Convert.ToInt32(theWords[8]);
				if (9 >= theWords.Length)
                    Debug.LogError(string.Format("Column is less than 10 in Line {0} CSVChallenge", nline));
				kItem.nLevelIndex6 = Convert.ToInt32(theWords[9]);
				if (10 >= theWords.Length)
                    Debug.LogError(string.Format("Column is less than 11 in Line {0} CSVChallenge", nline));
				kItem.nLevelIndex7 = Convert.ToInt32(theWords[10]);
				if (11 >= theWords.Length)
                    Debug.LogError(string.Format("Column is less than 12 in Line {0} CSVChallenge", nline));
				kItem.nLevelIndex8 = Convert.ToInt32(theWords[11]);
				if (12 >= theWords.Length)
                    Debug.LogError(string.Format("Column is less than 13 in Line {0} CSVChallenge", nline));
				kItem.nLevelIndex9 = Convert.ToInt32(theWords[12]);
				if (13 >= theWords.Length)
                    Debug.LogError(string.Format("Column is less than 14 in Line {0} CSVChallenge", nline));
				kItem.nLevelIndex10 = Convert.ToInt32(theWords[13]);
				if (14 >= theWords.Length)
                    Debug.LogError(string.Format("Column is less than 15 in Line {0} CSVChallenge", nline));
				kItem.nLevelIndex11 = Convert.ToInt32(theWords[14]);
				if (15 >= theWords.Length)
                    Debug.LogError(string.Format("Column is less than 16 in Line {0} CSVChallenge", nline));
				kItem.nLevelIndex12 = Convert.ToInt32(theWords[15]);
				if (16 >= theWords.Length)
                    Debug.LogError(string.Format("Column is less than 17 in Line {0} CSVChallenge", nline));
				kItem.nLevelIndex13 = Convert.ToInt32(theWords[16]);
				if (17 >= theWords.Length)
                    Debug.LogError(string.Format("Column is less than 18 in Line {0} CSVChallenge", nline));
				kItem.nLevelIndex14 = Convert.ToInt32(theWords[17]);
				if (18 >= theWords.Length)
                    Debug.LogError(string.Format("Column is less than 19 in Line {0} CSVChallenge", nline));
				kItem.nLevelIndex15 = Convert.ToInt32(theWords[18]);
                // A duplicate id is logged, then Dictionary.Add throws ArgumentException and
                // parsing stops at that row; the first row with that id stays in the table.
                if (m_kItems.ContainsKey(kItem.id))
                {
                    Debug.LogError(string.Format("The id {0} is duplicated in CSVChallenge, line {1}", kItem.id, nline));
                }
                m_kItems.Add(kItem.id, kItem);

                StrLine = objStreamReader.ReadLine();
                nline++;
            }
            // Reached only when every row has parsed; the reader is closed before finally releases
            // the asset.
            objStreamReader.Close();
            objStreamReader.Dispose();
        }
        catch (Exception e)
        {
            // Rows added to m_kItems before the error remain, and the rest of the file is not
            // read.
            Debug.LogError("CSVChallenge load failed");
            Debug.LogError(e.Message);
            objStreamReader.Close();
            objStreamReader.Dispose();
        }
        finally
        {
            // Runs on success and on failure alike, so the asset is freed as soon as its text has
            // been read.
            _asset.Unload();
            _asset = null;
        }
	}
	/// <summary>
	/// Every getter follows one pattern. It looks the row up by csvid and, if found, writes the
	/// field and returns true; otherwise it writes the default value and returns false. Getd writes
	/// back the row's id, which equals csvid whenever the row is found.
	/// </summary>
	public bool  Getd(int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if(null == kItem)
		{
			nValue = default(int);
			return false;
		}
		nValue = kItem.id;
		return true;
	}//ID
	public bool GetItemName (int csvid, out String strValue)
	{
		Item kItem = GetItem(csvid);
		if(null == kItem)
		{
			// A missing row gives String.Empty, not null, for string columns.
			strValue = String.Empty;
			return false;
		}
		strValue = kItem.strItemName;
		return true;
	}//解密道具
	public bool GetCardID (int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if(null == kItem)
		{
			nValue = default(int);
			return false;
		}
		nValue = kItem.nCardID;
		return true;
	}//卡牌ID
	public bool GetNeedItemNum (int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if(null == kItem)
		{
			nValue = default(int);
			return false;
		}
		nValue = kItem.nNeedItemNum;
		return true;
	}//需求道具
	/// <summary>
	/// GetLevelIndex1 to GetLevelIndex15 each read their matching nLevelIndex field. A stored 0 and
	/// a missing row both give nValue 0, so only the bool tells them apart.
	/// </summary>
	public bool GetLevelIndex1 (int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if(null == kItem)
		{
			nValue = default(int);
			return false;
		}
		nValue = kItem.nLevelIndex1;
		return true;
	}//1级挑战ID
	public bool GetLevelIndex2 (int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if(null == kItem)
		{
			nValue = default(int);
			return false;
		}
		nValue = kItem.nLevelIndex2;
		return true;
	}//2级挑战ID
	public bool GetLevelIndex3 (int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if(null == kItem)
		{
			nValue = default(int);
			return false;
		}
		nValue = kItem.nLevelIndex3;
		return true;
	}//3级挑战ID
	public bool GetLevelIndex4 (int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if(null == kItem)
		{
			nValue = default(int);
			return false;
		}
		nValue = kItem.nLevelIndex4;
		return true;
	}//4级挑战ID
	public bool GetLevelIndex5 (int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if(null == kItem)
		{
			nValue = default(int);
			return false;
		}
		nValue = kItem.nLevelIndex5;
		return true;
	}//5级挑战ID
	public bool GetLevelIndex6 (int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if(null == kItem)
		{
			nValue = default(int);
			return false;
		}
		nValue = kItem.nLevelIndex6;
		return true;
	}//6级挑战ID
	public bool GetLevelIndex7 (int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if(null == kItem)
		{
			nValue = default(int);
			return false;
		}
		nValue = kItem.nLevelIndex7;
		return true;
	}//7级挑战ID
	public bool GetLevelIndex8 (int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if(null == kItem)
		{
			nValue = default(int);
			return false;
		}
		nValue = kItem.nLevelIndex8;
		return true;
	}//8级挑战ID
	public bool GetLevelIndex9 (int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if(null == kItem)
		{
			nValue = default(int);
			return false;
		}
		nValue = kItem.nLevelIndex9;
		return true;
	}//9级挑战ID
	public bool GetLevelIndex10 (int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if(null == kItem)
		{
			nValue = default(int);
			return false;
		}
		nValue = kItem.nLevelIndex10;
		return true;
	}//10级挑战ID
	public bool GetLevelIndex11 (int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if(null == kItem)
		{
			nValue = default(int);
			return false;
		}
		nValue = kItem.nLevelIndex11;
		return true;
	}//11级挑战ID
	public bool GetLevelIndex12 (int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if(null == kItem)
		{
			nValue = default(int);
			return false;
		}
		nValue = kItem.nLevelIndex12;
		return true;
	}//12级挑战ID
	public bool GetLevelIndex13 (int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if(null == kItem)
		{
			nValue = default(int);
			return false;
		}
		nValue = kItem.nLevelIndex13;
		return true;
	}//13级挑战ID
	public bool GetLevelIndex14 (int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if(null == kItem)
		{
			nValue = default(int);
			return false;
		}
		nValue = kItem.nLevelIndex14;
		return true;
	}//14级挑战ID
	public bool GetLevelIndex15 (int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if(null == kItem)
		{
			nValue = default(int);
			return false;
		}
		nValue = kItem.nLevelIndex15;
		return true;
	}//15级挑战ID
}
