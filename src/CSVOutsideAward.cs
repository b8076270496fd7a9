/*
 * Builds an id-keyed table of reward rows from a preloaded text asset and answers lookups on it.
 * IsAssetPreloaded must be called until it returns true before the first Instance call, because
 * the constructor's InitCSV consumes the loaded asset and then unloads it. InitCSV flips the low
 * eight bits of each character, skips two lines, reads the third for its column count and parses
 * each following line into an Item of four integers and a description. The Get methods wrap
 * GetItem and signal a missing id with false and a zero or empty value.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

public class CSVOutsideAward
{
    #region key word
	private const string ASSET_PATH_NAME = "CSV/CSVOutsideAward";
	private static CSVOutsideAward ms_kInstance = null;
	private static AssetResource _asset = null;
    /// <summary>
    /// Keyed by each row's id and filled once by InitCSV; it stays empty if the asset was not
    /// loaded when the instance was built.
    /// </summary>
    public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();
    /// <summary>
    /// One row with fields in the order of its five CSV columns: four integers, then a trimmed
    /// description.
    /// </summary>
    public class Item
    {
        public int id;
        public int nReward;
        public int resClass;
        public int resCount;
        public string strDesc;
    }
    /// <summary>
    /// Private; Instance alone triggers the one-time parse.
    /// </summary>
    CSVOutsideAward()
    {
        InitCSV();
    }

    /// <summary>
    /// Caches the first instance, including one whose table came out empty.
    /// </summary>
    public static CSVOutsideAward Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVOutsideAward();
        }
        return ms_kInstance;
    }

	/// <summary>
	/// Loads on the first call and holds the handle in _asset for InitCSV; once InitCSV clears it,
	/// the next call would load again.
	/// </summary>
	public static bool IsAssetPreloaded()
	{
		if(_asset == null)
		{
			_asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
			if(_asset == null)
			{
				Debug.LogError("CSVOutsideAward file is missing, since it is null when IsAssetPreloaded! ");
			}
		}
		return (_asset != null) && _asset.IsLoaded;
	}

    /// <summary>
    /// Returns null for an unknown id rather than throwing.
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
		// An early return here or below leaves m_kItems empty.
		if(_asset == null)
		{
        	Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVOutsideAward");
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

        // Flips the low eight bits of each character except 0 and 0xFF. For example, 0x32 becomes
        // 0xCD, and 0x4E2D becomes 0x4ED2.
        Char[] chars = Encoding.UTF8.GetChars(ta.bytes);
        for (int i = 0; i < chars.Length; i++)
        {
			// XOR with 0xFF would swap 0 and 0xFF, so both are skipped.
			if(chars[i] == 0xFF || chars[i] == 0)
			{
				continue;
			}
            chars[i] ^= (Char)0xFF;
        }

        string real = new String(chars);
        Byte[] realbytes = Encoding.UTF8.GetBytes(real);
        MemoryStream ms = new MemoryStream(realbytes);
        StreamReader reader = null;
        try
        {
            reader = new StreamReader(ms, Encoding.UTF8);
            string strLine = null;
            strLine = reader.ReadLine();//consume comments
            strLine = reader.ReadLine();//consume comments or empty line
            // After two lines are discarded, this header fixes nColumnNum, against which every row
            // is compared.
            strLine = reader.ReadLine();
            string[] splites = CSVReader.SplitCsvLine(strLine);
            int nColumnNum = splites.Length;
            strLine = reader.ReadLine();
            int nLine = 4;
            while (strLine != null)
            {
                splites = CSVReader.SplitCsvLine(strLine);
                if (splites.Length != nColumnNum)
                {
                    Debug.LogError(String.Format("ColumnNum is not equal in line {0} of CSVOutsideAward: {1} != {2}", nLine, splites.Length, nColumnNum));
                }

                Item item = new Item();

                // These checks only log; a row with fewer than five fields then throws on
                // indexing. The catch reports that, and earlier rows stay loaded.
                if (0 >= splites.Length)
                {
                    Debug.LogError(String.Format("Column is less than 1 in Line {0} CSVOutsideAward", nLine));
                }
                // Non-numeric text such as "x" makes Convert.ToInt32 throw FormatException and
                // ends the load here.
                item.id = Convert.ToInt32(splites[0]);

                if (1 >= splites.Length)
                {
                    Debug.LogError(String.Format("Column is less than 2 in Line {0} CSVOutsideAward", nLine));
                }
                item.nReward = Convert.ToInt32(splites[1]);

                if (2 >= splites.Length)
                {
                    Debug.LogError(String.Format("Column is less than 3 in Line {0} CSVOutsideAward", nLine));
                }
                item.resClass = Convert.ToInt32(splites[2]);

                if (3 >= splites.Length)
                {
                    Debug.LogError(String.Format("Column is less than 4 in Line {0} CSVOutsideAward", nLine));
                }
                item.resCount = Convert.ToInt32(splites[3]);

                if (4 >= splites.Length)
                {
                    Debug.LogError(String.Format("Column is less than 5 in Line {0} CSVOutsideAward", nLine));
                }
                // The description is trimmed, so " Gold " is stored as "Gold".
                item.strDesc = splites[4].Trim();

                // The duplicate is logged, then Add throws, keeping the first row with this id and
                // stopping the parse.
                if (m_kItems.ContainsKey(item.id))
                {
                    Debug.LogError(String.Format("The id {0} is duplicated in CSVOutsideAward, line {1}", item.id, nLine));
                }

                m_kItems.Add(item.id, item);

                strLine = reader.ReadLine();
                ++nLine;
            }
            reader.Close(); reader.Dispose();
        }
        catch (Exception e)
        {
            Debug.LogError("CSVOutsideAward load failed");
            Debug.LogError(e.Message);
            reader.Close(); reader.Dispose();
        }
		finally
		{
			// Runs whether parsing succeeded or failed, unloading the asset and nulling the
			// handle.
			_asset.Unload();
			_asset = null;
		}
    }

    #endregion

	/// <summary>
	/// A found row's id equals csvid, so this acts as an existence check: Getd(5, out v) gives v =
	/// 5 and true, or v = 0 and false.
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
	/// Like the two integer getters after it, this returns false and 0 when the id is missing, so a
	/// genuine 0 is told apart only by the return value.
	/// </summary>
	public bool GetReward(int csvid , out int nValue)
	{
		Item item = GetItem(csvid);
		if (item == null)
		{
			nValue = 0;
			return false;
		}
		nValue = item.nReward;
		return true;
	}

	public bool GetesClass(int csvid , out int nValue)
	{
		Item item = GetItem(csvid);
		if (item == null)
		{
			nValue = 0;
			return false;
		}
		nValue = item.resClass;
		return true;
	}

	public bool GetesCount(int csvid , out int nValue)
	{
		Item item = GetItem(csvid);
		if (item == null)
		{
			nValue = 0;
			return false;
		}
		nValue = item.resCount;
		return true;
	}

	/// <summary>
	/// Returns the trimmed description, or string.Empty and false for an unknown id.
	/// </summary>
	public bool GetDesc(int csvid , out string strValue)
	{
		Item item = GetItem(csvid);
		if (item == null)
		{
			strValue = string.Empty;
			return false;
		}
		strValue = item.strDesc;
		return true;
	}

}
