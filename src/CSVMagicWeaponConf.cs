/*
 * Loads a CSV table from an external text asset into a dictionary of rows keyed by their first
 * column, and answers lookups by that id. A caller must first call IsAssetPreloaded so the static
 * _asset holds a loaded resource. The first Instance call then builds the single object, whose
 * constructor runs InitCSV once: it flips each character back with XOR 255, parses every data row
 * into an Item, and releases the asset. The per-field getters all go through GetItem and report a
 * missing id by returning false with a zero out value.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using System.Collections.Generic;
public class CSVMagicWeaponConf
{
	#region Fields

	private const string                                ASSET_PATH_NAME = "CSV/CSVMagicWeaponConf";
	/// <summary>
	/// Created lazily by Instance and never reset, so the table is parsed at most once per run.
	/// </summary>
	private static CSVMagicWeaponConf                   ms_kInstance = null;
	/// <summary>
	/// Set by IsAssetPreloaded and read by InitCSV, which unloads it and sets it back to null once
	/// parsing starts; the early returns in InitCSV leave it set.
	/// </summary>
	private static AssetResource                        _asset = null;
	/// <summary>
	/// Keyed by Item.id. It stays empty if InitCSV returns early, and it keeps only the rows added
	/// before any exception.
	/// </summary>
	public Dictionary<int, Item>                 m_kItems = new Dictionary<int, Item>();
	
	#endregion
	#region Constructors
	
	private CSVMagicWeaponConf()
	{
		InitCSV();
	}
	
	#endregion
	#region Methods
	
	/// <summary>
	/// Highest index written into Item.nQualityExp, whose 6-slot array covers indices 0 to 5.
	/// </summary>
	public static readonly int Max_nQualityExpIndex = 5;
	public static readonly int Max_nQualityCostSoulIndex = 5;
	
	/// <summary>
	/// No lock is taken. The first call fixes the contents for good, so calling this before
	/// IsAssetPreloaded has returned true leaves an empty table that every later call keeps
	/// returning.
	/// </summary>
	public static CSVMagicWeaponConf Instance()
	{
		if (ms_kInstance == null)
		{
			ms_kInstance = new CSVMagicWeaponConf();
		}
		return ms_kInstance;
	}
	
	/// <summary>
	/// Only tries the load while _asset is null, so repeated calls reuse the same resource. It
	/// returns true only once that resource reports IsLoaded, which may take more than one call.
	/// </summary>
	public static  bool IsAssetPreloaded()
	{
		if (_asset == null)
		{
			_asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
			if (_asset == null)
			{
				Debug.LogError("CSVMagicWeaponConf file is missing, since it is null when IsAssetPreloaded! ");
			}
		}
		return (_asset != null) && _asset.IsLoaded;
	}
	
	/// <summary>
	/// Returns null instead of throwing when the id is absent; every getter below relies on this.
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
	/// Expected layout: two lines that are skipped, then a line whose field count becomes the
	/// expected width, then one data row per line until ReadLine returns null.
	/// </summary>
	private void InitCSV()
	{
		if (_asset == null)
		{
			Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVMagicWeaponConf");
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
		// Each UTF-16 char other than 0 and 255 is XORed with 255, which flips its low 8 bits. For
		// example, 'A' (0x41) becomes 0xBE, and 0xBE becomes 0x41 again; chars 0 and 255 pass
		// through unchanged.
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
		// The text is encoded to UTF-8 again so it can be read line by line through a
		// StreamReader.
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
				// A width mismatch is only logged; the row is still parsed.
				if (arr.Length != columnNumber)
				{
					Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVMagicWeaponConf: {1} != {2}", currentLineIndex, arr.Length, columnNumber));
				}
				Item item = new Item();
				// These column checks only log. Reading arr at a missing index then throws, and
				// the catch block ends the load, leaving the rows added so far in m_kItems.
				if (0 >= arr.Length)
				{
					Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVMagicWeaponConf", currentLineIndex));
				}
				// Convert.ToInt32 throws FormatException on an empty or non-numeric cell, which
				// also ends the load through the catch block.
				item.id= System.Convert.ToInt32(arr[0]);
				if (1 >= arr.Length)				{
					Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVMagicWeaponConf", currentLineIndex));
				}
				
				// A cell such as "10|20|30" fills slots 0 to 2 and leaves slots 3 to 5 at 0;
				// values past slot 5 are ignored.
				string[] strArrnQualityExp = arr[1].Trim().Split(new char[] { '|' });
				for (int i = 0; i <= Max_nQualityExpIndex && i < strArrnQualityExp.Length; ++i)
				{
					item.nQualityExp[i]= System.Convert.ToInt32(strArrnQualityExp[i]);
				}
				if (2 >= arr.Length)				{
					Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVMagicWeaponConf", currentLineIndex));
				}
				
				// Same bounded fill as nQualityExp, read from column 2.
				string[] strArrnQualityCostSoul = arr[2].Trim().Split(new char[] { '|' });
				for (int i = 0; i <= Max_nQualityCostSoulIndex && i < strArrnQualityCostSoul.Length; ++i)
				{
					item.nQualityCostSoul[i]= System.Convert.ToInt32(strArrnQualityCostSoul[i]);
				}
				if (3 >= arr.Length)				{
					Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVMagicWeaponConf", currentLineIndex));
				}
				// Double.Parse uses the invariant culture's decimal separator.
				item.fUpgradeCostSoul= Double.Parse(arr[3], System.Globalization.CultureInfo.InvariantCulture);
				if (4 >= arr.Length)				{
					Debug.LogError(string.Format("Column is less than 5 in Line {0} CSVMagicWeaponConf", currentLineIndex));
				}
				item.fUpgradeCostDiamond= Double.Parse(arr[4], System.Globalization.CultureInfo.InvariantCulture);
				if (5 >= arr.Length)				{
					Debug.LogError(string.Format("Column is less than 6 in Line {0} CSVMagicWeaponConf", currentLineIndex));
				}
				item.fVip0Diamond2Exp= Double.Parse(arr[5], System.Globalization.CultureInfo.InvariantCulture);
				if (6 >= arr.Length)				{
					Debug.LogError(string.Format("Column is less than 7 in Line {0} CSVMagicWeaponConf", currentLineIndex));
				}
				item.fDecomposeExpRate= Double.Parse(arr[6], System.Globalization.CultureInfo.InvariantCulture);
				if (7 >= arr.Length)				{
					Debug.LogError(string.Format("Column is less than 8 in Line {0} CSVMagicWeaponConf", currentLineIndex));
				}
				item.fDecompseBloodRate= Double.Parse(arr[7], System.Globalization.CultureInfo.InvariantCulture);
				if (8 >= arr.Length)				{
					Debug.LogError(string.Format("Column is less than 9 in Line {0} CSVMagicWeaponConf", currentLineIndex));
				}
				item.fDecomposeMaterialRate= Double.Parse(arr[8], System.Globalization.CultureInfo.InvariantCulture);
				if (9 >= arr.Length)				{
					Debug.LogError(string.Format("Column is less than 10 in Line {0} CSVMagicWeaponConf", currentLineIndex));
				}
				item.nEnhancemaxLev= System.Convert.ToInt32(arr[9]);
				
				// A duplicate id is logged, and then Dictionary.Add throws ArgumentException.
				// Loading stops at that row, and the first row with that id is kept.
				if (m_kItems.ContainsKey(item.id))
				{
					Debug.LogError(string.Format("The id {0} is duplicated in CSVMagicWeaponConf, line {1}", item.id, currentLineIndex));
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
			Debug.LogError("CSVMagicWeaponConf load failed");
			Debug.LogError(ex.Message);
			// If exception happens, also close these operation
			sr.Close();
			sr.Dispose();
		}
		finally
		{
			// Runs after both success and failure, so the asset is released. A later
			// IsAssetPreloaded call would load it again, but Instance never parses a second time.
			_asset.Unload();
			_asset = null;
		}
	}
	/// <summary>
	/// Returns the item's own id, which equals csvid whenever the lookup succeeds.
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
	/// Like the other getters here, this yields false and 0 when csvid is not in the table.
	/// </summary>
	public bool	 GetUpgradeCostSoul(int csvid, out double fValue)
	{
		Item pkItem = GetItem(csvid);
		if (null == pkItem)
		{
			fValue = 0;
			return false;
		}
		
		fValue = pkItem.fUpgradeCostSoul;
		return true;
	}
	public bool	 GetUpgradeCostDiamond(int csvid, out double fValue)
	{
		Item pkItem = GetItem(csvid);
		if (null == pkItem)
		{
			fValue = 0;
			return false;
		}
		
		fValue = pkItem.fUpgradeCostDiamond;
		return true;
	}
	public bool	 GetVip0Diamond2Exp(int csvid, out double fValue)
	{
		Item pkItem = GetItem(csvid);
		if (null == pkItem)
		{
			fValue = 0;
			return false;
		}
		
		fValue = pkItem.fVip0Diamond2Exp;
		return true;
	}
	public bool	 GetDecomposeExpRate(int csvid, out double fValue)
	{
		Item pkItem = GetItem(csvid);
		if (null == pkItem)
		{
			fValue = 0;
			return false;
		}
		
		fValue = pkItem.fDecomposeExpRate;
		return true;
	}
	public bool	 GetDecompseBloodRate(int csvid, out double fValue)
	{
		Item pkItem = GetItem(csvid);
		if (null == pkItem)
		{
			fValue = 0;
			return false;
		}
		
		fValue = pkItem.fDecompseBloodRate;
		return true;
	}
	public bool	 GetDecomposeMaterialRate(int csvid, out double fValue)
	{
		Item pkItem = GetItem(csvid);
		if (null == pkItem)
		{
			fValue = 0;
			return false;
		}
		
		fValue = pkItem.fDecomposeMaterialRate;
		return true;
	}
	public bool	 GetEnhancemaxLev(int csvid, out int nValue)
	{
		Item pkItem = GetItem(csvid);
		if (null == pkItem)
		{
			nValue = 0;
			return false;
		}
		
		nValue = pkItem.nEnhancemaxLev;
		return true;
	}
	
	#endregion
	#region Classes
	/// <summary>
	/// One parsed row. Each field comes from a fixed column index in InitCSV, starting with id in
	/// column 0 and ending with nEnhancemaxLev in column 9.
	/// </summary>
	public class Item
	{
		#region Fields
		
		public int							id;
		/// <summary>
		/// Filled from column 1 split on '|'; slots with no value stay 0.
		/// </summary>
		public int[] 						nQualityExp = new int[6];
		/// <summary>
		/// Filled from column 2 in the same way as nQualityExp.
		/// </summary>
		public int[] 						nQualityCostSoul = new int[6];
		public double						fUpgradeCostSoul;
		public double						fUpgradeCostDiamond;
		public double						fVip0Diamond2Exp;
		public double						fDecomposeExpRate;
		public double						fDecompseBloodRate;
		public double						fDecomposeMaterialRate;
		public int							nEnhancemaxLev;
		#endregion
	}
	#endregion
}
