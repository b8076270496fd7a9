/*
 * Reads a CSV table from a preloaded text asset into id-keyed rows and exposes lookups over them.
 * Usage order matters: IsAssetPreloaded must report true before the first Instance call, since the
 * constructor's InitCSV reads the loaded asset and then unloads it. InitCSV inverts the low eight
 * bits of each character, drops two lines, uses the third as a column-count header and turns each
 * further line into an Item. The Get methods all go through GetItem and return false with 0 or an
 * empty string on a miss.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

public class CSVOperationQiang
{
    #region key word
	private const string ASSET_PATH_NAME = "CSV/CSVOperationQiang";
	private static CSVOperationQiang ms_kInstance = null;
	private static AssetResource _asset = null;
    /// <summary>
    /// Keyed by the id column and filled a single time by InitCSV; it is empty when construction
    /// happened before the asset finished loading.
    /// </summary>
    public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();
    /// <summary>
    /// One parsed row, with fields in the same order as the CSV columns: id, name, three integers,
    /// one float.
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
    /// Private, so the table is parsed exactly once, through Instance.
    /// </summary>
    CSVOperationQiang()
    {
        InitCSV();
    }

    /// <summary>
    /// Lazily creates and caches the instance, so a table that came out empty on the first call
    /// stays empty.
    /// </summary>
    public static CSVOperationQiang Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVOperationQiang();
        }
        return ms_kInstance;
    }

	/// <summary>
	/// The first call starts the load and stores the handle for InitCSV; subsequent calls return
	/// its IsLoaded state until InitCSV clears _asset.
	/// </summary>
	public static bool IsAssetPreloaded()
	{
		if(_asset == null)
		{
			_asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
			if(_asset == null)
			{
				Debug.LogError("CSVOperationQiang file is missing, since it is null when IsAssetPreloaded! ");
			}
		}
		return (_asset != null) && _asset.IsLoaded;
	}

    /// <summary>
    /// Gives null for an unknown id rather than throwing.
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
		// Returning here or at the next two checks leaves m_kItems empty.
		if(_asset == null)
		{
        	Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVOperationQiang");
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

        // Every character except 0 and 0xFF has its low eight bits flipped. For example, 0x30
        // becomes 0xCF, and 0x4E2D becomes 0x4ED2 because only the low byte changes.
        Char[] chars = Encoding.UTF8.GetChars(ta.bytes);
        for (int i = 0; i < chars.Length; i++)
        {
			// 0 and 0xFF would trade places under XOR with 0xFF, so both are left as they are.
			if(chars[i] == 0xFF || chars[i] == 0)
			{
				continue;
			}
            chars[i] ^= (Char)0xFF;
        }

        string real = new String(chars);
        // Turns the transformed text back into UTF-8 bytes for StreamReader.
        Byte[] realbytes = Encoding.UTF8.GetBytes(real);
        MemoryStream ms = new MemoryStream(realbytes);
        StreamReader reader = null;
        try
        {
            reader = new StreamReader(ms, Encoding.UTF8);
            string strLine = null;
            strLine = reader.ReadLine();//consume comments
            strLine = reader.ReadLine();//consume comments or empty line
            // Lines one and two are thrown away; line three is split only for its column count.
            strLine = reader.ReadLine();
            string[] splites = CSVReader.SplitCsvLine(strLine);
            int nColumnNum = splites.Length;
            strLine = reader.ReadLine();
            // This is the 1-based file line number used in the logs below, starting at 4 for the
            // first data row.
            int nLine = 4;
            while (strLine != null)
            {
                splites = CSVReader.SplitCsvLine(strLine);
                // A mismatch is only reported, and the row is still read.
                if (splites.Length != nColumnNum)
                {
                    Debug.LogError(String.Format("ColumnNum is not equal in line {0} of CSVOperationQiang: {1} != {2}", nLine, splites.Length, nColumnNum));
                }

                Item item = new Item();

                // These checks log without stopping; on a short row the next index throws. The
                // catch then reports a load failure, and earlier rows stay loaded.
                if (0 >= splites.Length)
                {
                    Debug.LogError(String.Format("Column is less than 1 in Line {0} CSVOperationQiang", nLine));
                }
                // Convert.ToInt32 throws FormatException on non-numeric text, which halts parsing
                // at this row.
                item.id = Convert.ToInt32(splites[0]);

                if (1 >= splites.Length)
                {
                    Debug.LogError(String.Format("Column is less than 2 in Line {0} CSVOperationQiang", nLine));
                }
                item.strOpName = splites[1].Trim();

                if (2 >= splites.Length)
                {
                    Debug.LogError(String.Format("Column is less than 3 in Line {0} CSVOperationQiang", nLine));
                }
                item.nPath = Convert.ToInt32(splites[2]);

                if (3 >= splites.Length)
                {
                    Debug.LogError(String.Format("Column is less than 4 in Line {0} CSVOperationQiang", nLine));
                }
                item.nMethod = Convert.ToInt32(splites[3]);

                if (4 >= splites.Length)
                {
                    Debug.LogError(String.Format("Column is less than 5 in Line {0} CSVOperationQiang", nLine));
                }
                item.nFormatioin = Convert.ToInt32(splites[4]);

                if (5 >= splites.Length)
                {
                    Debug.LogError(String.Format("Column is less than 6 in Line {0} CSVOperationQiang", nLine));
                }
                // Parsing with InvariantCulture means "0.75" reads as 0.75 regardless of the
                // device's locale.
                item.fMoveSpeed = float.Parse(splites[5], System.Globalization.CultureInfo.InvariantCulture);

                // After this log, Add throws on the repeated key, so only the first row with that
                // id is kept and parsing ends.
                if (m_kItems.ContainsKey(item.id))
                {
                    Debug.LogError(String.Format("The id {0} is duplicated in CSVOperationQiang, line {1}", item.id, nLine));
                }

                m_kItems.Add(item.id, item);

                strLine = reader.ReadLine();
                ++nLine;
            }
            reader.Close(); reader.Dispose();
        }
        catch (Exception e)
        {
            Debug.LogError("CSVOperationQiang load failed");
            Debug.LogError(e.Message);
            reader.Close(); reader.Dispose();
        }
		finally
		{
			// Runs after success or failure, unloading the asset and dropping the handle.
			_asset.Unload();
			_asset = null;
		}
    }

    #endregion

	/// <summary>
	/// The returned id always matches csvid for a found row, so this signals presence: Getd(12, out
	/// v) yields v = 12 and true, or v = 0 and false.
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
	/// Returns the trimmed name, or string.Empty with false for an absent id.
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
	/// A missing row returns false and 0, the same as in the getters after this one, so rely on the
	/// return value rather than on 0.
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
