/*
 * Loads a CSV table from a preloaded text asset into a dictionary of rows keyed by id, and serves
 * lookups from it. IsAssetPreloaded must first be called and return true. After that, the first
 * call to Instance runs the constructor, and the constructor's InitCSV consumes the loaded asset.
 * InitCSV flips the low eight bits of each character, skips three leading lines, then parses every
 * later line into an Item. It then unloads the asset. The Get methods each look a row up through
 * GetItem and report a miss as false with a zero or empty value.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

public class CSVOperationGong
{
    #region key word
	private const string ASSET_PATH_NAME = "CSV/CSVOperationGong";
	private static CSVOperationGong ms_kInstance = null;
	private static AssetResource _asset = null;
    /// <summary>
    /// Keyed by each row's id column and filled only once, by InitCSV; it stays empty if the
    /// constructor ran before the asset was loaded.
    /// </summary>
    public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();
    /// <summary>
    /// One data row, with fields in the column order InitCSV reads them: id, name, three integers,
    /// then a float.
    /// </summary>
    public class Item
    {
        public int id;
        public string strOpName;
        public int nPath;
        public int nMethod;
        public int nFormatioin;
        public float fMoveSpeed;
    }
    /// <summary>
    /// Private, so rows are parsed only through Instance; whatever this first parse yields is what
    /// every later caller sees.
    /// </summary>
    CSVOperationGong()
    {
        InitCSV();
    }

    /// <summary>
    /// Builds the instance on first call only; a table that came out empty because the asset was
    /// not yet loaded is not rebuilt on later calls.
    /// </summary>
    public static CSVOperationGong Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVOperationGong();
        }
        return ms_kInstance;
    }

	/// <summary>
	/// Starts the load on the first call and keeps the handle in _asset for InitCSV; repeated calls
	/// reuse that handle until InitCSV clears it.
	/// </summary>
	public static bool IsAssetPreloaded()
	{
		if(_asset == null)
		{
			_asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
			if(_asset == null)
			{
				Debug.LogError("CSVOperationGong file is missing, since it is null when IsAssetPreloaded! ");
			}
		}
		// True only when a handle exists and reports loaded, which is the state InitCSV requires.
		return (_asset != null) && _asset.IsLoaded;
	}

    /// <summary>
    /// Returns null rather than throwing when the id is absent; every getter below relies on that.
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

    private void InitCSV()
    {
		// Returning here, or at either check below, leaves m_kItems empty.
		if(_asset == null)
		{
        	Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVOperationGong");
			return;
		}
		
		if(false == _asset.IsLoaded)
		{
			Debug.LogError(" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
			return;
		}
        
        TextAsset ta = _asset.Asset as TextAsset;
		if(ta == null)
		{
			return;
		}

        // Each character except 0 and 0xFF gets its low eight bits inverted. For example, 0x31
        // becomes 0xCE, and 0x4E2D becomes 0x4ED2 because the high byte is kept.
        Char[] chars = Encoding.UTF8.GetChars(ta.bytes);
        for (int i = 0; i < chars.Length; i++)
        {
			// XOR with 0xFF would swap 0 and 0xFF, so skipping both leaves those two values
			// unchanged.
			if(chars[i] == 0xFF || chars[i] == 0)
			{
				continue;
			}
            chars[i] ^= (Char)0xFF;
        }

        string real = new String(chars);
        // The transformed text is turned back into UTF-8 bytes so that StreamReader can split it
        // into lines.
        Byte[] realbytes = Encoding.UTF8.GetBytes(real);
        MemoryStream ms = new MemoryStream(realbytes);
        StreamReader reader = null;
        try
        {
            reader = new StreamReader(ms, Encoding.UTF8);
            string strLine = null;
            strLine = reader.ReadLine();//consume comments
            strLine = reader.ReadLine();//consume comments or empty line
            // The first two lines are discarded, and the third is split only to learn the expected
            // column count.
            strLine = reader.ReadLine();
            string[] splites = CSVReader.SplitCsvLine(strLine);
            int nColumnNum = splites.Length;
            strLine = reader.ReadLine();
            int nLine = 4;
            while (strLine != null)
            {
                splites = CSVReader.SplitCsvLine(strLine);
                // A count mismatch is only logged, and the row is still parsed.
                if (splites.Length != nColumnNum)
                {
                    Debug.LogError(String.Format("ColumnNum is not equal in line {0} of CSVOperationGong: {1} != {2}", nLine, splites.Length, nColumnNum));
                }

                Item item = new Item();

                // These checks only log; a short row then fails at the indexing that follows. The
                // catch turns that into a load failure, and rows added earlier remain.
                if (0 >= splites.Length)
                {
                    Debug.LogError(String.Format("Column is less than 1 in Line {0} CSVOperationGong", nLine));
                }
                // Text that is not an integer, such as "abc", makes Convert.ToInt32 throw
                // FormatException, which ends loading at this row.
                item.id = Convert.ToInt32(splites[0]);

                if (1 >= splites.Length)
                {
                    Debug.LogError(String.Format("Column is less than 2 in Line {0} CSVOperationGong", nLine));
                }
                item.strOpName = splites[1].Trim();

                if (2 >= splites.Length)
                {
                    Debug.LogError(String.Format("Column is less than 3 in Line {0} CSVOperationGong", nLine));
                }
                item.nPath = Convert.ToInt32(splites[2]);

                if (3 >= splites.Length)
                {
                    Debug.LogError(String.Format("Column is less than 4 in Line {0} CSVOperationGong", nLine));
                }
                item.nMethod = Convert.ToInt32(splites[3]);

                if (4 >= splites.Length)
                {
                    Debug.LogError(String.Format("Column is less than 5 in Line {0} CSVOperationGong", nLine));
                }
                item.nFormatioin = Convert.ToInt32(splites[4]);

                if (5 >= splites.Length)
                {
                    Debug.LogError(String.Format("Column is less than 6 in Line {0} CSVOperationGong", nLine));
                }
                // Uses InvariantCulture so that "1.5" reads as 1.5 whatever the device locale is.
                item.fMoveSpeed = float.Parse(splites[5], System.Globalization.CultureInfo.InvariantCulture);

                // A repeated id is logged, and then Add throws, so loading stops at that row while
                // the first row with that id is kept.
                if (m_kItems.ContainsKey(item.id))
                {
                    Debug.LogError(String.Format("The id {0} is duplicated in CSVOperationGong, line {1}", item.id, nLine));
                }

                m_kItems.Add(item.id, item);

                strLine = reader.ReadLine();
                ++nLine;
            }
            reader.Close(); reader.Dispose();
        }
        catch (Exception e)
        {
            Debug.LogError("CSVOperationGong load failed");
            Debug.LogError(e.Message);
            reader.Close(); reader.Dispose();
        }
		finally
		{
			// Runs after both success and failure, releasing the asset and clearing _asset, so a
			// later IsAssetPreloaded would start a new load.
			_asset.Unload();
			_asset = null;
		}
    }

    #endregion

	/// <summary>
	/// The found row's id always equals csvid, so this reports whether the row exists: Getd(7, out
	/// v) gives v = 7 and true, or v = 0 and false.
	/// </summary>
	public bool Getd(int csvid , out int nValue)
	{
		Item item = GetItem(csvid);
		if (item == null)
		{
			nValue = 0;
			return false;
		}
		nValue = item.id;
		return true;
	}

	/// <summary>
	/// A missing row yields string.Empty and false; an existing row returns its trimmed name.
	/// </summary>
	public bool GetOpName(int csvid , out string strValue)
	{
		Item item = GetItem(csvid);
		if (item == null)
		{
			strValue = string.Empty;
			return false;
		}
		strValue = item.strOpName;
		return true;
	}

	/// <summary>
	/// Like the getters after it, this returns false with a zero value for a missing row, so 0 from
	/// a real row is distinguishable only by the return value.
	/// </summary>
	public bool GetPath(int csvid , out int nValue)
	{
		Item item = GetItem(csvid);
		if (item == null)
		{
			nValue = 0;
			return false;
		}
		nValue = item.nPath;
		return true;
	}

	public bool GetMethod(int csvid , out int nValue)
	{
		Item item = GetItem(csvid);
		if (item == null)
		{
			nValue = 0;
			return false;
		}
		nValue = item.nMethod;
		return true;
	}

	public bool GetFormatioin(int csvid , out int nValue)
	{
		Item item = GetItem(csvid);
		if (item == null)
		{
			nValue = 0;
			return false;
		}
		nValue = item.nFormatioin;
		return true;
	}

	public bool GetMoveSpeed(int csvid , out float fValue)
	{
		Item item = GetItem(csvid);
		if (item == null)
		{
			fValue = 0;
			return false;
		}
		fValue = item.fMoveSpeed;
		return true;
	}

}
