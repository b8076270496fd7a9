/*
 * Loads a table of rows from a packed text asset into a dictionary keyed by integer id, and serves
 * them through a lazily created singleton. IsAssetPreloaded must run first. It fetches the asset
 * into the static _asset field, and the private constructor's InitCSV reads that field. InitCSV
 * inverts the low eight bits of each character, parses the result as CSV, fills m_kItems, and then
 * unloads and clears _asset. The per-column getters all go through GetItem and report an unknown
 * id by returning false with a zero or empty out value.
 */
using System.Text;
using System;
using System.Collections.Generic;
using System.IO;

public class CSVZhanfa
{
	const string ASSET_PATH_NAME = "CSV/CSVZhanfa";
	/// <summary>
	/// Created on the first Instance call and then kept. A failed load leaves it holding an empty
	/// or partly filled table that is never parsed again.
	/// </summary>
	static private CSVZhanfa ms_kInstance;
	/// <summary>
	/// Shared state: IsAssetPreloaded sets it and InitCSV consumes it. It is null again after any
	/// load that reaches the try block.
	/// </summary>
	static AssetResource _asset;
	public class Item
	{
		public int id;
		public int nType;
		public string strOpName;
		public int nPath;
		public int nMethod;
		public int nFormatioin;
		public float fMoveSpeed;
	}
	/// <summary>
	/// Keyed by the id column and filled only in InitCSV. It is public, so callers can enumerate or
	/// change it directly.
	/// </summary>
	public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();
	
	private CSVZhanfa()
	{
		InitCSV();
	}
	/// <summary>
	/// Has no locking. The first call runs the whole parse, so IsAssetPreloaded has to have
	/// returned true before it.
	/// </summary>
	static public CSVZhanfa Instance()
	{
		if (ms_kInstance == null)
		{
			ms_kInstance = new CSVZhanfa();
		}
		return ms_kInstance;
	}
	/// <summary>
	/// Returns true only once the asset has been fetched and reports IsLoaded. A null fetch is
	/// logged, and because _asset stays null the fetch is tried again on the next call.
	/// </summary>
	static public bool IsAssetPreloaded()
	{
		if (_asset == null)
		{
			_asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
			if (_asset == null)
			{
				UnityEngine.Debug.LogError("CSVZhanfa file is missing, since it is null when IsAssetPreloaded! ");
			}
		}
		return (_asset != null) && _asset.IsLoaded;
	}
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
		// These early returns happen before the try block, so the finally never runs and _asset is
		// left untouched.
		if (_asset == null)
		{
			UnityEngine.Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVZhanfa");
			return;
		}
		if (!_asset.IsLoaded)
		{
			UnityEngine.Debug.LogError(" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
			return;
		}
		
		UnityEngine.TextAsset textAsset = _asset.Asset as UnityEngine.TextAsset;
		if (textAsset == null)
		{
			return;
		}
		byte[] bytes = textAsset.bytes;		
		char[] val = System.Text.Encoding.UTF8.GetChars(bytes);
		// Each character other than 0 and 0xFF has its low eight bits inverted. For example, 'A'
		// (0x41) becomes 0xBE, and applying the step again restores 0x41. Characters above 0xFF
		// keep their high bits.
		for (int i=0; i<val.Length; i++)
		{
			if (val[i]!=0xFF && val[i]!=0)
			{
				val[i] = (char)(val[i] ^ 0xFF);
			}
		}
		string keyString = new string(val);		
		// The transformed characters are encoded back to UTF-8 bytes so a StreamReader can split
		// them into lines.
		byte[] keybyte = System.Text.Encoding.UTF8.GetBytes(keyString);		
		MemoryStream stream = new MemoryStream(keybyte);
        StreamReader reader = null;

		try {
        	reader = new StreamReader(stream, System.Text.Encoding.UTF8);
			// The first two lines are skipped. The third supplies the column count that every data
			// row is compared against.
			reader.ReadLine();
			reader.ReadLine();
			string line = reader.ReadLine();			
			string[] cols = CSVReader.SplitCsvLine(line);
			int nColumnNum = cols.Length;		
			line = reader.ReadLine();	
			int nLine = 4; 	
			while (line != null)
			{
				cols = CSVReader.SplitCsvLine(line);
				// A mismatch is only logged, and the row is still parsed.
				if (cols.Length != nColumnNum) 				
				{
					UnityEngine.Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVZhanfa: {1} != {2}", nLine, cols.Length, nColumnNum));
				}
				Item kData = new Item();
				if (0 >= cols.Length)
				{
					UnityEngine.Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVZhanfa", nLine));					
				}
				kData.id = Convert.ToInt32(cols[0]); // load column id and parse as int
				if (1 >= cols.Length)
				{
					UnityEngine.Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVZhanfa", nLine));					
				}
				kData.nType = Convert.ToInt32(cols[1]); // load column nType and parse as int
				if (2 >= cols.Length)
				{
					UnityEngine.Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVZhanfa", nLine));					
				}
				kData.strOpName = cols[2].Trim(); // load column strOpName and parse as string
				if (3 >= cols.Length)
				{
					UnityEngine.Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVZhanfa", nLine));					
				}
				kData.nPath = Convert.ToInt32(cols[3]); // load column nPath and parse as int
				if (4 >= cols.Length)
				{
					UnityEngine.Debug.LogError(string.Format("Column is less than 5 in Line {0} CSVZhanfa", nLine));					
				}
				kData.nMethod = Convert.ToInt32(cols[4]); // load column nMethod and parse as int
				if (5 >= cols.Length)
				{
					UnityEngine.Debug.LogError(string.Format("Column is less than 6 in Line {0} CSVZhanfa", nLine));					
				}
				kData.nFormatioin = Convert.ToInt32(cols[5]); // load column nFormatioin and parse as int
				if (6 >= cols.Length)
				{
					UnityEngine.Debug.LogError(string.Format("Column is less than 7 in Line {0} CSVZhanfa", nLine));					
				}
				// float.Parse uses the invariant culture, so the decimal separator is always a dot.
				kData.fMoveSpeed = float.Parse(cols[6], System.Globalization.CultureInfo.InvariantCulture); // load column fMoveSpeed and parse as float
				// A duplicate id is logged, and then Dictionary.Add throws ArgumentException.
				// Control moves to the catch, the remaining rows are not read, and rows added
				// earlier stay in the table.
				if (m_kItems.ContainsKey(kData.id))
				{
					UnityEngine.Debug.LogError(string.Format("The id {0} is duplicated in CSVZhanfa, line {1}", kData.id, nLine));					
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
			// A non-numeric cell, an absent column or a duplicate id all end the load here. Only
			// the exception message is logged.
			UnityEngine.Debug.LogError("CSVZhanfa load failed");
			UnityEngine.Debug.LogError(e.Message);
			reader.Close();
            reader.Dispose();
		}
		finally
		{
			// Runs after both success and failure, releasing the asset so that _asset is null
			// afterwards.
			_asset.Unload();
			_asset = null;
		}
	}		
	/// <summary>
	/// Returns the stored id, which equals csvid whenever the lookup succeeds.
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
	public bool GetType(int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if(kItem == null)
		{
			nValue = 0;
			return false;
		}
		else
		{
			nValue = kItem.nType;
			return true;
		}
	}
	/// <summary>
	/// A missing id yields string.Empty, which an empty cell also produces after Trim, so only the
	/// return value tells the two apart.
	/// </summary>
	public bool GetOpName(int csvid, out string strValue)
	{
		Item kItem = GetItem(csvid);
		if(kItem == null)
		{
			strValue = string.Empty;
			return false;
		}
		else
		{
			strValue = kItem.strOpName;
			return true;
		}
	}
	public bool GetPath(int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if(kItem == null)
		{
			nValue = 0;
			return false;
		}
		else
		{
			nValue = kItem.nPath;
			return true;
		}
	}
	public bool GetMethod(int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if(kItem == null)
		{
			nValue = 0;
			return false;
		}
		else
		{
			nValue = kItem.nMethod;
			return true;
		}
	}
	public bool GetFormatioin(int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if(kItem == null)
		{
			nValue = 0;
			return false;
		}
		else
		{
			nValue = kItem.nFormatioin;
			return true;
		}
	}
	/// <summary>
	/// A missing id yields 0.0f, which a zero in the data also produces, so check the return value.
	/// </summary>
	public bool GetMoveSpeed(int csvid, out float fValue)
	{
		Item kItem = GetItem(csvid);
		if(kItem == null)
		{
			fValue = 0.0f;
			return false;
		}
		else
		{
			fValue = kItem.fMoveSpeed;
			return true;
		}
	}
}
