/*
 * Turns a CSV text asset into a dictionary of rows keyed by the integer in column 0, with integer,
 * list and string columns per row. Loading is split across two calls in a fixed order:
 * IsAssetPreloaded puts a loaded resource into the static _asset, and the first Instance call
 * constructs the single object, whose InitCSV reverses the XOR on the text, parses rows into Item
 * objects and unloads the asset. The getters each fetch a row with GetItem; for an unknown id they
 * return false with 0, or with string.Empty for the string fields.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using System.Collections.Generic;
public class CSVMagicWeaponFormula
{
	#region Fields

	private const string                                ASSET_PATH_NAME = "CSV/CSVMagicWeaponFormula";
	/// <summary>
	/// Built on first use by Instance and kept for the rest of the run, so InitCSV runs at most
	/// once.
	/// </summary>
	private static CSVMagicWeaponFormula                   ms_kInstance = null;
	/// <summary>
	/// Handed from IsAssetPreloaded to InitCSV; the finally block in InitCSV unloads it and nulls
	/// it, while the early returns keep it.
	/// </summary>
	private static AssetResource                        _asset = null;
	/// <summary>
	/// Maps id to row. It can be partly filled if an exception stopped parsing partway through.
	/// </summary>
	public Dictionary<int, Item>                 m_kItems = new Dictionary<int, Item>();
	
	#endregion
	#region Constructors
	
	private CSVMagicWeaponFormula()
	{
		InitCSV();
	}
	
	#endregion
	#region Methods
	
	/// <summary>
	/// Upper index for each 6-slot list array in Item: targets, base enhance, passive ids and
	/// passive levels.
	/// </summary>
	public static readonly int Max_arrTargetsIndex = 5;
	public static readonly int Max_arrBaseEnhanceIndex = 5;
	public static readonly int Max_arrPassiveIDsIndex = 5;
	public static readonly int Max_arrPassiveLevsIndex = 5;
	
	/// <summary>
	/// Unsynchronised lazy creation. The table is whatever InitCSV could read on the first call,
	/// even if that was nothing because the asset was not loaded yet.
	/// </summary>
	public static CSVMagicWeaponFormula Instance()
	{
		if (ms_kInstance == null)
		{
			ms_kInstance = new CSVMagicWeaponFormula();
		}
		return ms_kInstance;
	}
	
	/// <summary>
	/// Tries the loader only when nothing is held yet, and reports true once the held resource says
	/// it is loaded.
	/// </summary>
	public static  bool IsAssetPreloaded()
	{
		if (_asset == null)
		{
			_asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
			if (_asset == null)
			{
				Debug.LogError("CSVMagicWeaponFormula file is missing, since it is null when IsAssetPreloaded! ");
			}
		}
		return (_asset != null) && _asset.IsLoaded;
	}
	
	/// <summary>
	/// Null means the id has no row; the getters turn that into a false result.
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
	
	#endregion
	#region Privates
	
	/// <summary>
	/// Three header lines come first, and only the third is used, to fix the expected column count.
	/// Each data row needs 16 columns, since indices 0 to 15 are read.
	/// </summary>
	private void InitCSV()
	{
		if (_asset == null)
		{
			Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVMagicWeaponFormula");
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
		
		// Read the bytes into bytesArray
		char[] chars = UTF8Encoding.UTF8.GetChars(textAsset.bytes);
		// Flips the low 8 bits of each char except 0 and 255. For example, '0' (0x30) becomes
		// 0xCF, and applying the XOR again restores 0x30.
		for (int charIndex = 0; charIndex < chars.Length; ++charIndex)
		{
			if (chars[charIndex] == 255 || chars[charIndex] == 0)
			{
				continue;
			}
			chars[charIndex] ^= (char)(255);
		}
		
		// Create StreamReader by using decrypted MemoryStream
		string csvContent = new string(chars);
		// The text is turned back into UTF-8 bytes so it can be read one line at a time.
		byte[] byteArray = UTF8Encoding.UTF8.GetBytes(csvContent);
		MemoryStream ms = new MemoryStream(byteArray);
		StreamReader sr = null;
		try
		{
			sr = new StreamReader(ms, UTF8Encoding.UTF8);
			sr.ReadLine();
			sr.ReadLine();
			// We get the total column number
			string bufferStr = sr.ReadLine();
			var arr = CSVReader.SplitCsvLine(bufferStr);
			int columnNumber = arr.Length;
			// Read all data, the rest csv column number will be checked at the same time
			bufferStr = sr.ReadLine();
			int currentLineIndex = 4;		// Since we use StreamReader to display content in file, we start with 4
			while (null != bufferStr)
			{
				arr = CSVReader.SplitCsvLine(bufferStr);
				// This is only reported; a row with a different width is still parsed column by
				// column.
				if (arr.Length != columnNumber)
				{
					Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVMagicWeaponFormula: {1} != {2}", currentLineIndex, arr.Length, columnNumber));
				}
				Item item = new Item();
				// None of these checks skip the row. A missing column makes the next arr access
				// throw, the catch block logs it, and reading stops with earlier rows kept.
				if (0 >= arr.Length)
				{
					Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVMagicWeaponFormula", currentLineIndex));
				}
				// Columns 0 to 8 are plain integers; an empty cell makes Convert.ToInt32 throw and
				// ends the load.
				item.id= System.Convert.ToInt32(arr[0]);
				if (1 >= arr.Length)				{
					Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVMagicWeaponFormula", currentLineIndex));
				}
				item.nType= System.Convert.ToInt32(arr[1]);
				if (2 >= arr.Length)				{
					Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVMagicWeaponFormula", currentLineIndex));
				}
				item.nQuality= System.Convert.ToInt32(arr[2]);
				if (3 >= arr.Length)				{
					Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVMagicWeaponFormula", currentLineIndex));
				}
				item.nSubType= System.Convert.ToInt32(arr[3]);
				if (4 >= arr.Length)				{
					Debug.LogError(string.Format("Column is less than 5 in Line {0} CSVMagicWeaponFormula", currentLineIndex));
				}
				item.nLevel= System.Convert.ToInt32(arr[4]);
				if (5 >= arr.Length)				{
					Debug.LogError(string.Format("Column is less than 6 in Line {0} CSVMagicWeaponFormula", currentLineIndex));
				}
				item.nCostSoul= System.Convert.ToInt32(arr[5]);
				if (6 >= arr.Length)				{
					Debug.LogError(string.Format("Column is less than 7 in Line {0} CSVMagicWeaponFormula", currentLineIndex));
				}
				item.nMaterialType= System.Convert.ToInt32(arr[6]);
				if (7 >= arr.Length)				{
					Debug.LogError(string.Format("Column is less than 8 in Line {0} CSVMagicWeaponFormula", currentLineIndex));
				}
				item.nMaterialValue= System.Convert.ToInt32(arr[7]);
				if (8 >= arr.Length)				{
					Debug.LogError(string.Format("Column is less than 9 in Line {0} CSVMagicWeaponFormula", currentLineIndex));
				}
				item.nTarCsvID= System.Convert.ToInt32(arr[8]);
				if (9 >= arr.Length)				{
					Debug.LogError(string.Format("Column is less than 10 in Line {0} CSVMagicWeaponFormula", currentLineIndex));
				}
				
				// Up to six '|'-separated integers are read. "7|8" sets slots 0 and 1, and
				// anything after the sixth value is dropped.
				string[] strArrarrTargets = arr[9].Trim().Split(new char[] { '|' });
				for (int i = 0; i <= Max_arrTargetsIndex && i < strArrarrTargets.Length; ++i)
				{
					item.arrTargets[i]= System.Convert.ToInt32(strArrarrTargets[i]);
				}
				if (10 >= arr.Length)				{
					Debug.LogError(string.Format("Column is less than 11 in Line {0} CSVMagicWeaponFormula", currentLineIndex));
				}
				
				// float.Parse uses the invariant culture. A list of 2 values, for example, fills
				// slots 0 and 1 and leaves slots 2 to 5 at 0.0.
				string[] strArrarrBaseEnhance = arr[10].Trim().Split(new char[] { '|' });
				for (int i = 0; i <= Max_arrBaseEnhanceIndex && i < strArrarrBaseEnhance.Length; ++i)
				{
					item.arrBaseEnhance[i]= float.Parse(strArrarrBaseEnhance[i], System.Globalization.CultureInfo.InvariantCulture);
				}
				if (11 >= arr.Length)				{
					Debug.LogError(string.Format("Column is less than 12 in Line {0} CSVMagicWeaponFormula", currentLineIndex));
				}
				
				// The passive ids and passive levels columns (11 and 12) are filled the same
				// bounded way into separate arrays; nothing checks that the two lists have equal
				// length.
				string[] strArrarrPassiveIDs = arr[11].Trim().Split(new char[] { '|' });
				for (int i = 0; i <= Max_arrPassiveIDsIndex && i < strArrarrPassiveIDs.Length; ++i)
				{
					item.arrPassiveIDs[i]= System.Convert.ToInt32(strArrarrPassiveIDs[i]);
				}
				if (12 >= arr.Length)				{
					Debug.LogError(string.Format("Column is less than 13 in Line {0} CSVMagicWeaponFormula", currentLineIndex));
				}
				
				string[] strArrarrPassiveLevs = arr[12].Trim().Split(new char[] { '|' });
				for (int i = 0; i <= Max_arrPassiveLevsIndex && i < strArrarrPassiveLevs.Length; ++i)
				{
					item.arrPassiveLevs[i]= System.Convert.ToInt32(strArrarrPassiveLevs[i]);
				}
				if (13 >= arr.Length)				{
					Debug.LogError(string.Format("Column is less than 14 in Line {0} CSVMagicWeaponFormula", currentLineIndex));
				}
				// The string columns are trimmed of surrounding whitespace and stored as is; an
				// empty cell gives an empty string.
				item.strName=arr[13].Trim();
				if (14 >= arr.Length)				{
					Debug.LogError(string.Format("Column is less than 15 in Line {0} CSVMagicWeaponFormula", currentLineIndex));
				}
				item.strSprite=arr[14].Trim();
				if (15 >= arr.Length)				{
					Debug.LogError(string.Format("Column is less than 16 in Line {0} CSVMagicWeaponFormula", currentLineIndex));
				}
				item.strDesc11=arr[15].Trim();
				
				// The repeat is logged, and then Add throws on the existing key, so parsing stops
				// here and the earlier row with that id stays.
				if (m_kItems.ContainsKey(item.id))
				{
					Debug.LogError(string.Format("The id {0} is duplicated in CSVMagicWeaponFormula, line {1}", item.id, currentLineIndex));
				}
				m_kItems.Add(item.id, item);
				bufferStr = sr.ReadLine();
				currentLineIndex++;
			}
			sr.Close();
			sr.Dispose();
		}
		catch(Exception ex)
		{
			Debug.LogError("CSVMagicWeaponFormula load failed");
			Debug.LogError(ex.Message);
			// If exception happens, also close these operation
			sr.Close();
			sr.Dispose();
		}
		finally
		{
			// Runs on success and on failure alike, releasing the resource; Instance will not
			// parse again even if the asset is reloaded.
			_asset.Unload();
			_asset = null;
		}
	}
	/// <summary>
	/// The value returned is the row's id, equal to csvid when the row exists.
	/// </summary>
	public bool	 Getd(int csvid, out int nValue)
	{
		Item pkItem = GetItem(csvid);
		if (null == pkItem)
		{
			nValue = 0;
			return false;
		}
		
		nValue = pkItem.id;
		return true;
	}
	/// <summary>
	/// Its parameters differ from object.GetType(), so this overloads it rather than replacing it.
	/// </summary>
	public bool	 GetType(int csvid, out int nValue)
	{
		Item pkItem = GetItem(csvid);
		if (null == pkItem)
		{
			nValue = 0;
			return false;
		}
		
		nValue = pkItem.nType;
		return true;
	}
	public bool	 GetQuality(int csvid, out int nValue)
	{
		Item pkItem = GetItem(csvid);
		if (null == pkItem)
		{
			nValue = 0;
			return false;
		}
		
		nValue = pkItem.nQuality;
		return true;
	}
	public bool	 GetSubType(int csvid, out int nValue)
	{
		Item pkItem = GetItem(csvid);
		if (null == pkItem)
		{
			nValue = 0;
			return false;
		}
		
		nValue = pkItem.nSubType;
		return true;
	}
	public bool	 GetLevel(int csvid, out int nValue)
	{
		Item pkItem = GetItem(csvid);
		if (null == pkItem)
		{
			nValue = 0;
			return false;
		}
		
		nValue = pkItem.nLevel;
		return true;
	}
	public bool	 GetCostSoul(int csvid, out int nValue)
	{
		Item pkItem = GetItem(csvid);
		if (null == pkItem)
		{
			nValue = 0;
			return false;
		}
		
		nValue = pkItem.nCostSoul;
		return true;
	}
	public bool	 GetMaterialType(int csvid, out int nValue)
	{
		Item pkItem = GetItem(csvid);
		if (null == pkItem)
		{
			nValue = 0;
			return false;
		}
		
		nValue = pkItem.nMaterialType;
		return true;
	}
	public bool	 GetMaterialValue(int csvid, out int nValue)
	{
		Item pkItem = GetItem(csvid);
		if (null == pkItem)
		{
			nValue = 0;
			return false;
		}
		
		nValue = pkItem.nMaterialValue;
		return true;
	}
	public bool	 GetTarCsvID(int csvid, out int nValue)
	{
		Item pkItem = GetItem(csvid);
		if (null == pkItem)
		{
			nValue = 0;
			return false;
		}
		
		nValue = pkItem.nTarCsvID;
		return true;
	}
	/// <summary>
	/// The string getters give string.Empty and false for an unknown id, and otherwise the trimmed
	/// cell text.
	/// </summary>
	public bool	 GetName(int csvid, out string strValue)
	{
		Item pkItem = GetItem(csvid);
		if (null == pkItem)
		{
			strValue = string.Empty;
			return false;
		}
		
		strValue = pkItem.strName;
		return true;
	}
	public bool	 GetSprite(int csvid, out string strValue)
	{
		Item pkItem = GetItem(csvid);
		if (null == pkItem)
		{
			strValue = string.Empty;
			return false;
		}
		
		strValue = pkItem.strSprite;
		return true;
	}
	public bool	 GetDesc11(int csvid, out string strValue)
	{
		Item pkItem = GetItem(csvid);
		if (null == pkItem)
		{
			strValue = string.Empty;
			return false;
		}
		
		strValue = pkItem.strDesc11;
		return true;
	}
	
	#endregion
	#region Classes
	/// <summary>
	/// One parsed row: id, nType, nQuality, nSubType, nLevel, nCostSoul, nMaterialType,
	/// nMaterialValue and nTarCsvID from columns 0 to 8, four 6-slot lists from columns 9 to 12,
	/// and three strings from columns 13 to 15.
	/// </summary>
	public class Item
	{
		#region Fields
		
		public int							id;
		/// <summary>
		/// The list arrays keep 0 (or 0.0) in slots that their cell did not fill.
		/// </summary>
		public int[] 						arrTargets = new int[6];
		public float[] 						arrBaseEnhance = new float[6];
		public int[] 						arrPassiveIDs = new int[6];
		public int[] 						arrPassiveLevs = new int[6];
		public int							nType;
		public int							nQuality;
		public int							nSubType;
		public int							nLevel;
		public int							nCostSoul;
		public int							nMaterialType;
		public int							nMaterialValue;
		public int							nTarCsvID;
		public string						strName;
		public string						strSprite;
		public string						strDesc11;
		#endregion
	}
	#endregion
}
