/*
 * Parses a CSV table from a preloaded text asset into rows keyed by id, and answers lookups on
 * those rows. Call IsAssetPreloaded until it returns true before the first Instance call, because
 * the constructor reads the loaded asset. The constructor then unloads the asset. Parsing flips
 * the low eight bits of each character, skips three leading lines and reads every remaining line
 * as one Item. The Get methods each wrap GetItem, returning false with a zero or empty value when
 * the id is absent.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

public class CSVOperationQi
{
    #region key word
	private const string ASSET_PATH_NAME = "CSV/CSVOperationQi";
	private static CSVOperationQi ms_kInstance = null;
	private static AssetResource _asset = null;
    /// <summary>
    /// Rows are keyed by their id column and filled once by InitCSV; the dictionary is left empty
    /// if the asset was missing or not loaded at construction.
    /// </summary>
    public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();
    /// <summary>
    /// One data row, with fields in the order of the CSV columns: id, name, three integers and a
    /// float.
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
    /// Private; Instance is the only way to trigger the single parse.
    /// </summary>
    CSVOperationQi()
    {
        InitCSV();
    }

    /// <summary>
    /// Creates the instance lazily and keeps it, so the result of the first parse, even an empty
    /// one, is what later callers get.
    /// </summary>
    public static CSVOperationQi Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVOperationQi();
        }
        return ms_kInstance;
    }

	/// <summary>
	/// Loads on the first call and holds the handle in _asset until InitCSV consumes it; later
	/// calls only re-check IsLoaded.
	/// </summary>
	public static bool IsAssetPreloaded()
	{
		if(_asset == null)
		{
			_asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
			if(_asset == null)
			{
				Debug.LogError("CSVOperationQi file is missing, since it is null when IsAssetPreloaded! ");
			}
		}
		// InitCSV needs exactly this condition; constructing the instance while it is false
		// produces an empty table.
		return (_asset != null) && _asset.IsLoaded;
	}

    /// <summary>
    /// Returns null for an unknown id instead of throwing.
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
		// Each early return here leaves m_kItems empty.
		if(_asset == null)
		{
        	Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVOperationQi");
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

        // Inverts the low eight bits of each character other than 0 and 0xFF. For example, 0x41
        // becomes 0xBE, while 0x4E2D keeps its high byte and becomes 0x4ED2.
        Char[] chars = Encoding.UTF8.GetChars(ta.bytes);
        for (int i = 0; i < chars.Length; i++)
        {
			// Because 0 XOR 0xFF is 0xFF and the reverse also holds, skipping these two keeps them
			// fixed instead of swapping them.
			if(chars[i] == 0xFF || chars[i] == 0)
			{
				continue;
			}
            chars[i] ^= (Char)0xFF;
        }

        string real = new String(chars);
        // Re-encodes the transformed text as UTF-8 so that StreamReader can read it line by line.
        Byte[] realbytes = Encoding.UTF8.GetBytes(real);
        MemoryStream ms = new MemoryStream(realbytes);
        StreamReader reader = null;
        try
        {
            reader = new StreamReader(ms, Encoding.UTF8);
            string strLine = null;
            strLine = reader.ReadLine();//consume comments
            strLine = reader.ReadLine();//consume comments or empty line
            // After two discarded lines, this third line sets nColumnNum, against which every data
            // row is compared.
            strLine = reader.ReadLine();
            string[] splites = CSVReader.SplitCsvLine(strLine);
            int nColumnNum = splites.Length;
            strLine = reader.ReadLine();
            int nLine = 4;
            while (strLine != null)
            {
                splites = CSVReader.SplitCsvLine(strLine);
                // A mismatch is logged but does not skip the row.
                if (splites.Length != nColumnNum)
                {
                    Debug.LogError(String.Format("ColumnNum is not equal in line {0} of CSVOperationQi: {1} != {2}", nLine, splites.Length, nColumnNum));
                }

                Item item = new Item();

                // These length checks log only; the index that follows throws on a short row. The
                // catch reports that as a failure, and rows parsed before it stay in m_kItems.
                if (0 >= splites.Length)
                {
                    Debug.LogError(String.Format("Column is less than 1 in Line {0} CSVOperationQi", nLine));
                }
                // Non-numeric text makes Convert.ToInt32 throw FormatException and ends the load
                // at this row.
                item.id = Convert.ToInt32(splites[0]);

                if (1 >= splites.Length)
                {
                    Debug.LogError(String.Format("Column is less than 2 in Line {0} CSVOperationQi", nLine));
                }
                item.strOpName = splites[1].Trim();

                if (2 >= splites.Length)
                {
                    Debug.LogError(String.Format("Column is less than 3 in Line {0} CSVOperationQi", nLine));
                }
                item.nPath = Convert.ToInt32(splites[2]);

                if (3 >= splites.Length)
                {
                    Debug.LogError(String.Format("Column is less than 4 in Line {0} CSVOperationQi", nLine));
                }
                item.nMethod = Convert.ToInt32(splites[3]);

                if (4 >= splites.Length)
                {
                    Debug.LogError(String.Format("Column is less than 5 in Line {0} CSVOperationQi", nLine));
                }
                item.nFormatioin = Convert.ToInt32(splites[4]);

                if (5 >= splites.Length)
                {
                    Debug.LogError(String.Format("Column is less than 6 in Line {0} CSVOperationQi", nLine));
                }
                // With InvariantCulture, "2.5" parses as 2.5 even on locales that use a comma as
                // the decimal separator.
                item.fMoveSpeed = float.Parse(splites[5], System.Globalization.CultureInfo.InvariantCulture);

                // The repeated id is logged and Add then throws, so the first row with that id
                // survives and parsing stops here.
                if (m_kItems.ContainsKey(item.id))
                {
                    Debug.LogError(String.Format("The id {0} is duplicated in CSVOperationQi, line {1}", item.id, nLine));
                }

                m_kItems.Add(item.id, item);

                strLine = reader.ReadLine();
                ++nLine;
            }
            reader.Close(); reader.Dispose();
        }
        catch (Exception e)
        {
            Debug.LogError("CSVOperationQi load failed");
            Debug.LogError(e.Message);
            reader.Close(); reader.Dispose();
        }
		finally
		{
			// Runs on both paths, unloading the asset and nulling _asset, so the text is not kept
			// once parsed.
			_asset.Unload();
			_asset = null;
		}
    }

    #endregion

	/// <summary>
	/// A found row's id equals csvid, so this works as an existence test: Getd(3, out v) yields v =
	/// 3 and true, or v = 0 and false.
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
	/// Returns the trimmed name, or string.Empty and false when the id is absent.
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
	/// A zero out value is ambiguous on its own, so check the return value; the same holds for the
	/// getters after this one.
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
