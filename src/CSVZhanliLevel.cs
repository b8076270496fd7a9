/*
 * Reads a packed text asset into Item records keyed by id, taking eleven columns from each data
 * row, and exposes them through a singleton with one getter per column. The order of calls
 * matters: IsAssetPreloaded fetches the asset into the static _asset field, and the first Instance
 * call constructs the singleton. Its InitCSV then inverts the low eight bits of each character,
 * parses the rows into m_kItems, and unloads and clears _asset. Every getter looks the id up
 * through GetItem and returns false, with 0, 0.0f or string.Empty as the out value, when the id is
 * absent.
 */
using System.Text;
using System;
using System.Collections.Generic;
using System.IO;

public class CSVZhanliLevel
{
	const string ASSET_PATH_NAME = "CSV/CSVZhanliLevel";
	/// <summary>
	/// Built once by Instance. If InitCSV fails, the cached object keeps whatever rows were added
	/// before the failure, and no later call parses again.
	/// </summary>
	static private CSVZhanliLevel ms_kInstance;
	/// <summary>
	/// Written by IsAssetPreloaded and read, unloaded and set to null by InitCSV. That makes the
	/// asset usable for one parse only.
	/// </summary>
	static AssetResource _asset;
	/// <summary>
	/// One parsed row. The fields are filled from columns 0 through 10, in declaration order.
	/// </summary>
	public class Item
	{
		public int id;
		public int nZhanliLimit;
		public string strTitle;
		public int nAddOrder;
		public int nOrderLimit;
		public int nTroopLimit;
		public float fRestore;
		public string strTitleText;
		public string strTitleNumber;
		public string strCityText;
		public string strCityNumber;
	}
	/// <summary>
	/// Filled only by InitCSV. It is public, so code outside this class can read or alter the
	/// loaded table.
	/// </summary>
	public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();
	
	private CSVZhanliLevel()
	{
		InitCSV();
	}
	/// <summary>
	/// Not synchronised. The parse happens inside the constructor on the first call, so the asset
	/// must already be preloaded by then.
	/// </summary>
	static public CSVZhanliLevel Instance()
	{
		if (ms_kInstance == null)
		{
			ms_kInstance = new CSVZhanliLevel();
		}
		return ms_kInstance;
	}
	/// <summary>
	/// A failed fetch is logged and leaves _asset null, so the next call fetches again. The result
	/// is true only when the resource exists and IsLoaded is set.
	/// </summary>
	static public bool IsAssetPreloaded()
	{
		if (_asset == null)
		{
			_asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
			if (_asset == null)
			{
				UnityEngine.Debug.LogError("CSVZhanliLevel file is missing, since it is null when IsAssetPreloaded! ");
			}
		}
		return (_asset != null) && _asset.IsLoaded;
	}
	/// <summary>
	/// Lookup helper that every getter below uses; an unknown id gives null.
	/// </summary>
	public Item GetItem(int nIndex)
	{		
		Item kData;
		if (m_kItems.TryGetValue(nIndex, out kData))
		{
			return kData;
		}
		return null;
	}
	private void InitCSV()
	{
		// Returning here skips the try/finally, so the asset is neither unloaded nor cleared.
		if (_asset == null)
		{
			UnityEngine.Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVZhanliLevel");
			return;
		}
		if (!_asset.IsLoaded)
		{
			UnityEngine.Debug.LogError(" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
			return;
		}
		
		UnityEngine.TextAsset textAsset = _asset.Asset as UnityEngine.TextAsset;
		// A resource that is not a TextAsset also returns before the try, leaving _asset set and
		// the table empty.
		if (textAsset == null)
		{
			return;
		}
		byte[] bytes = textAsset.bytes;		
		char[] val = System.Text.Encoding.UTF8.GetChars(bytes);
		// Characters equal to 0 or 0xFF are kept as they are; every other character is XORed with
		// 0xFF. For example, 'a' (0x61) becomes 0x9E, and 0x9E becomes 0x61 again.
		for (int i=0; i<val.Length; i++)
		{
			if (val[i]!=0xFF && val[i]!=0)
			{
				val[i] = (char)(val[i] ^ 0xFF);
			}
		}
		string keyString = new string(val);		
		// Encoding back to UTF-8 lets the StreamReader below split the transformed text into
		// lines.
		byte[] keybyte = System.Text.Encoding.UTF8.GetBytes(keyString);		
		MemoryStream stream = new MemoryStream(keybyte);
        StreamReader reader = null;

		try {
        	reader = new StreamReader(stream, System.Text.Encoding.UTF8);
			// Lines one and two are discarded. Line three sets nColumnNum, which each later row is
			// checked against.
			reader.ReadLine();
			reader.ReadLine();
			string line = reader.ReadLine();			
			string[] cols = CSVReader.SplitCsvLine(line);
			int nColumnNum = cols.Length;		
			line = reader.ReadLine();	
			// The line counter starts at 4 because three lines have been consumed, and it is used
			// only in log messages.
			int nLine = 4; 	
			while (line != null)
			{
				cols = CSVReader.SplitCsvLine(line);
				// Only logged. A row with extra columns still loads, and one with fewer fails when
				// a missing index is read.
				if (cols.Length != nColumnNum) 				
				{
					UnityEngine.Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVZhanliLevel: {1} != {2}", nLine, cols.Length, nColumnNum));
				}
				Item kData = new Item();
				if (0 >= cols.Length)
				{
					UnityEngine.Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVZhanliLevel", nLine));					
				}
				kData.id = Convert.ToInt32(cols[0]); // load column id and parse as int
				if (1 >= cols.Length)
				{
					UnityEngine.Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVZhanliLevel", nLine));					
				}
				kData.nZhanliLimit = Convert.ToInt32(cols[1]); // load column nZhanliLimit and parse as int
				if (2 >= cols.Length)
				{
					UnityEngine.Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVZhanliLevel", nLine));					
				}
				kData.strTitle = cols[2].Trim(); // load column strTitle and parse as string
				if (3 >= cols.Length)
				{
					UnityEngine.Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVZhanliLevel", nLine));					
				}
				kData.nAddOrder = Convert.ToInt32(cols[3]); // load column nAddOrder and parse as int
				if (4 >= cols.Length)
				{
					UnityEngine.Debug.LogError(string.Format("Column is less than 5 in Line {0} CSVZhanliLevel", nLine));					
				}
				kData.nOrderLimit = Convert.ToInt32(cols[4]); // load column nOrderLimit and parse as int
				if (5 >= cols.Length)
				{
					UnityEngine.Debug.LogError(string.Format("Column is less than 6 in Line {0} CSVZhanliLevel", nLine));					
				}
				kData.nTroopLimit = Convert.ToInt32(cols[5]); // load column nTroopLimit and parse as int
				if (6 >= cols.Length)
				{
					UnityEngine.Debug.LogError(string.Format("Column is less than 7 in Line {0} CSVZhanliLevel", nLine));					
				}
				// float.Parse uses the invariant culture, so the data must use '.' as the decimal
				// separator.
				kData.fRestore = float.Parse(cols[6], System.Globalization.CultureInfo.InvariantCulture); // load column fRestore and parse as float
				if (7 >= cols.Length)
				{
					UnityEngine.Debug.LogError(string.Format("Column is less than 8 in Line {0} CSVZhanliLevel", nLine));					
				}
				kData.strTitleText = cols[7].Trim(); // load column strTitleText and parse as string
				if (8 >= cols.Length)
				{
					UnityEngine.Debug.LogError(string.Format("Column is less than 9 in Line {0} CSVZhanliLevel", nLine));					
				}
				kData.strTitleNumber = cols[8].Trim(); // load column strTitleNumber and parse as string
				if (9 >= cols.Length)
				{
					UnityEngine.Debug.LogError(string.Format("Column is less than 10 in Line {0} CSVZhanliLevel", nLine));					
				}
				kData.strCityText = cols[9].Trim(); // load column strCityText and parse as string
				if (10 >= cols.Length)
				{
					UnityEngine.Debug.LogError(string.Format("Column is less than 11 in Line {0} CSVZhanliLevel", nLine));					
				}
				kData.strCityNumber = cols[10].Trim(); // load column strCityNumber and parse as string
				// Logging comes first. Dictionary.Add then throws on the same id, which sends
				// control to the catch and stops the loop with earlier rows kept.
				if (m_kItems.ContainsKey(kData.id))
				{
					UnityEngine.Debug.LogError(string.Format("The id {0} is duplicated in CSVZhanliLevel, line {1}", kData.id, nLine));					
				}
				m_kItems.Add(kData.id, kData);
				line = reader.ReadLine();	
				nLine++;
			}
			reader.Close();
            reader.Dispose();
		}
		catch (System.Exception e)
		{
			// Reached on a bad integer or float cell, a short row or a duplicate id; the failing
			// line number is not included in the log.
			UnityEngine.Debug.LogError("CSVZhanliLevel load failed");
			UnityEngine.Debug.LogError(e.Message);
			reader.Close();
            reader.Dispose();
		}
		finally
		{
			// Executes on both paths, so any later InitCSV would hit the null check at the top.
			_asset.Unload();
			_asset = null;
		}
	}		
	/// <summary>
	/// Writes the stored id, which is always equal to csvid when the lookup succeeds.
	/// </summary>
	public bool Getd(int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if(kItem == null)
		{
			nValue = 0;
			return false;
		}
		else
		{
			nValue = kItem.id;
			return true;
		}
	}
	public bool GetZhanliLimit(int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if(kItem == null)
		{
			nValue = 0;
			return false;
		}
		else
		{
			nValue = kItem.nZhanliLimit;
			return true;
		}
	}
	/// <summary>
	/// The string was trimmed at load time. An absent id gives string.Empty, the same as an empty
	/// cell, so rely on the return value.
	/// </summary>
	public bool GetTitle(int csvid, out string strValue)
	{
		Item kItem = GetItem(csvid);
		if(kItem == null)
		{
			strValue = string.Empty;
			return false;
		}
		else
		{
			strValue = kItem.strTitle;
			return true;
		}
	}
	public bool GetAddOrder(int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if(kItem == null)
		{
			nValue = 0;
			return false;
		}
		else
		{
			nValue = kItem.nAddOrder;
			return true;
		}
	}
	public bool GetOrderLimit(int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if(kItem == null)
		{
			nValue = 0;
			return false;
		}
		else
		{
			nValue = kItem.nOrderLimit;
			return true;
		}
	}
	public bool GetTroopLimit(int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if(kItem == null)
		{
			nValue = 0;
			return false;
		}
		else
		{
			nValue = kItem.nTroopLimit;
			return true;
		}
	}
	/// <summary>
	/// An absent id yields 0.0f, which cannot be told apart from a zero cell without the return
	/// value.
	/// </summary>
	public bool GetRestore(int csvid, out float fValue)
	{
		Item kItem = GetItem(csvid);
		if(kItem == null)
		{
			fValue = 0.0f;
			return false;
		}
		else
		{
			fValue = kItem.fRestore;
			return true;
		}
	}
	/// <summary>
	/// Like the other string getters, it hands back the trimmed cell, or string.Empty with false
	/// when the id is absent.
	/// </summary>
	public bool GetTitleText(int csvid, out string strValue)
	{
		Item kItem = GetItem(csvid);
		if(kItem == null)
		{
			strValue = string.Empty;
			return false;
		}
		else
		{
			strValue = kItem.strTitleText;
			return true;
		}
	}
	public bool GetTitleNumber(int csvid, out string strValue)
	{
		Item kItem = GetItem(csvid);
		if(kItem == null)
		{
			strValue = string.Empty;
			return false;
		}
		else
		{
			strValue = kItem.strTitleNumber;
			return true;
		}
	}
	public bool GetCityText(int csvid, out string strValue)
	{
		Item kItem = GetItem(csvid);
		if(kItem == null)
		{
			strValue = string.Empty;
			return false;
		}
		else
		{
			strValue = kItem.strCityText;
			return true;
		}
	}
	/// <summary>
	/// Returns the trimmed text from column 10. An unknown id gives false and string.Empty.
	/// </summary>
	public bool GetCityNumber(int csvid, out string strValue)
	{
		Item kItem = GetItem(csvid);
		if(kItem == null)
		{
			strValue = string.Empty;
			return false;
		}
		else
		{
			strValue = kItem.strCityNumber;
			return true;
		}
	}
}
