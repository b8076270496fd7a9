/*
 * Builds a lookup table of rows from a CSV text asset, keyed by the integer in each row's first
 * column. IsAssetPreloaded has to succeed first, because it stores the loaded resource in the
 * static _asset. The first Instance call then constructs the only object, and its constructor runs
 * InitCSV to undo the XOR on the text, split each line into columns and fill an Item per row. The
 * getters look a row up through GetItem and return false with 0 when the id is unknown.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using System.Collections.Generic;
public class CSVMagicWeaponEnhance
{
	#region Fields

	private const string                                ASSET_PATH_NAME = "CSV/CSVMagicWeaponEnhance";
	/// <summary>
	/// Assigned once by Instance; nothing clears it, so later calls never reparse the file.
	/// </summary>
	private static CSVMagicWeaponEnhance                   ms_kInstance = null;
	/// <summary>
	/// Shared between IsAssetPreloaded, which loads it, and InitCSV, which unloads it and nulls it
	/// in the finally block; it is cleared only if parsing reached the try block.
	/// </summary>
	private static AssetResource                        _asset = null;
	/// <summary>
	/// Holds every row parsed before the end of the file or the first exception; it is empty if
	/// InitCSV bailed out before parsing.
	/// </summary>
	public Dictionary<int, Item>                 m_kItems = new Dictionary<int, Item>();
	
	#endregion
	#region Constructors
	
	private CSVMagicWeaponEnhance()
	{
		InitCSV();
	}
	
	#endregion
	#region Methods
	
	/// <summary>
	/// Each of these six limits is the last index filled in its 3-slot Item array, so at most three
	/// values are taken per list cell.
	/// </summary>
	public static readonly int Max_arrKnifeIndex = 2;
	public static readonly int Max_arrSwordIndex = 2;
	public static readonly int Max_arrSpearIndex = 2;
	public static readonly int Max_arrBowIndex = 2;
	public static readonly int Max_arrFdFanIndex = 2;
	public static readonly int Max_arrCommonIndex = 2;
	
	/// <summary>
	/// Has no locking. If this runs before the asset is loaded, InitCSV returns early, and the
	/// empty table created then is returned from then on.
	/// </summary>
	public static CSVMagicWeaponEnhance Instance()
	{
		if (ms_kInstance == null)
		{
			ms_kInstance = new CSVMagicWeaponEnhance();
		}
		return ms_kInstance;
	}
	
	/// <summary>
	/// Asks the loader only while no resource is held. True means a resource exists and reports
	/// IsLoaded, which is the precondition InitCSV checks.
	/// </summary>
	public static  bool IsAssetPreloaded()
	{
		if (_asset == null)
		{
			_asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
			if (_asset == null)
			{
				Debug.LogError("CSVMagicWeaponEnhance file is missing, since it is null when IsAssetPreloaded! ");
			}
		}
		return (_asset != null) && _asset.IsLoaded;
	}
	
	/// <summary>
	/// Yields null for an unknown id rather than throwing.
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
	
	private void InitCSV()
	{
		if (_asset == null)
		{
			Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVMagicWeaponEnhance");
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
		// XOR with 255 is its own inverse. Char 0x6F becomes 0x90, and 0x90 goes back to 0x6F.
		// Chars equal to 0 or 255 are skipped and stay as they are.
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
		// Going back to bytes lets the StreamReader split the text on line breaks.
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
				// This is logged without skipping the row, so shorter rows still reach the column
				// reads below.
				if (arr.Length != columnNumber)
				{
					Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVMagicWeaponEnhance: {1} != {2}", currentLineIndex, arr.Length, columnNumber));
				}
				Item item = new Item();
				// The missing-column checks only log. An index past the end of arr throws right
				// after, and the catch block stops reading, keeping earlier rows.
				if (0 >= arr.Length)
				{
					Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVMagicWeaponEnhance", currentLineIndex));
				}
				// Empty or non-numeric text makes Convert.ToInt32 throw, which is handled like any
				// other parse failure in the catch block.
				item.id= System.Convert.ToInt32(arr[0]);
				if (1 >= arr.Length)				{
					Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVMagicWeaponEnhance", currentLineIndex));
				}
				
				// With Max_arrKnifeIndex at 2, "4|5" fills slots 0 and 1 and leaves slot 2 at 0,
				// and "1|2|3|4" drops the 4.
				string[] strArrarrKnife = arr[1].Trim().Split(new char[] { '|' });
				for (int i = 0; i <= Max_arrKnifeIndex && i < strArrarrKnife.Length; ++i)
				{
					item.arrKnife[i]= System.Convert.ToInt32(strArrarrKnife[i]);
				}
				if (2 >= arr.Length)				{
					Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVMagicWeaponEnhance", currentLineIndex));
				}
				
				// The sword, spear, bow, FdFan and common columns (2 to 6) use the same bounded
				// fill into their own 3-slot arrays.
				string[] strArrarrSword = arr[2].Trim().Split(new char[] { '|' });
				for (int i = 0; i <= Max_arrSwordIndex && i < strArrarrSword.Length; ++i)
				{
					item.arrSword[i]= System.Convert.ToInt32(strArrarrSword[i]);
				}
				if (3 >= arr.Length)				{
					Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVMagicWeaponEnhance", currentLineIndex));
				}
				
				string[] strArrarrSpear = arr[3].Trim().Split(new char[] { '|' });
				for (int i = 0; i <= Max_arrSpearIndex && i < strArrarrSpear.Length; ++i)
				{
					item.arrSpear[i]= System.Convert.ToInt32(strArrarrSpear[i]);
				}
				if (4 >= arr.Length)				{
					Debug.LogError(string.Format("Column is less than 5 in Line {0} CSVMagicWeaponEnhance", currentLineIndex));
				}
				
				string[] strArrarrBow = arr[4].Trim().Split(new char[] { '|' });
				for (int i = 0; i <= Max_arrBowIndex && i < strArrarrBow.Length; ++i)
				{
					item.arrBow[i]= System.Convert.ToInt32(strArrarrBow[i]);
				}
				if (5 >= arr.Length)				{
					Debug.LogError(string.Format("Column is less than 6 in Line {0} CSVMagicWeaponEnhance", currentLineIndex));
				}
				
				string[] strArrarrFdFan = arr[5].Trim().Split(new char[] { '|' });
				for (int i = 0; i <= Max_arrFdFanIndex && i < strArrarrFdFan.Length; ++i)
				{
					item.arrFdFan[i]= System.Convert.ToInt32(strArrarrFdFan[i]);
				}
				if (6 >= arr.Length)				{
					Debug.LogError(string.Format("Column is less than 7 in Line {0} CSVMagicWeaponEnhance", currentLineIndex));
				}
				
				string[] strArrarrCommon = arr[6].Trim().Split(new char[] { '|' });
				for (int i = 0; i <= Max_arrCommonIndex && i < strArrarrCommon.Length; ++i)
				{
					item.arrCommon[i]= System.Convert.ToInt32(strArrarrCommon[i]);
				}
				if (7 >= arr.Length)				{
					Debug.LogError(string.Format("Column is less than 8 in Line {0} CSVMagicWeaponEnhance", currentLineIndex));
				}
				// Columns 7, 8 and 10 hold single integers; column 9 holds a float.
				item.nCostCardSoul= System.Convert.ToInt32(arr[7]);
				if (8 >= arr.Length)				{
					Debug.LogError(string.Format("Column is less than 9 in Line {0} CSVMagicWeaponEnhance", currentLineIndex));
				}
				item.nCostBlood= System.Convert.ToInt32(arr[8]);
				if (9 >= arr.Length)				{
					Debug.LogError(string.Format("Column is less than 10 in Line {0} CSVMagicWeaponEnhance", currentLineIndex));
				}
				// float.Parse uses the invariant culture's decimal separator.
				item.fRate= float.Parse(arr[9], System.Globalization.CultureInfo.InvariantCulture);
				if (10 >= arr.Length)				{
					Debug.LogError(string.Format("Column is less than 11 in Line {0} CSVMagicWeaponEnhance", currentLineIndex));
				}
				item.nLevDown= System.Convert.ToInt32(arr[10]);
				
				// The duplicate is logged before Add, which then throws on the repeated key, so
				// that row and every row after it are not loaded.
				if (m_kItems.ContainsKey(item.id))
				{
					Debug.LogError(string.Format("The id {0} is duplicated in CSVMagicWeaponEnhance, line {1}", item.id, currentLineIndex));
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
			Debug.LogError("CSVMagicWeaponEnhance load failed");
			Debug.LogError(ex.Message);
			// If exception happens, also close these operation
			sr.Close();
			sr.Dispose();
		}
		finally
		{
			// Unloads even when parsing failed, so the resource is released exactly once per
			// InitCSV that reaches the try block.
			_asset.Unload();
			_asset = null;
		}
	}
	/// <summary>
	/// Gives back the stored id, the same value as csvid when found.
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
	/// Returns false and 0 for an unknown id, as all getters here do.
	/// </summary>
	public bool	 GetCostCardSoul(int csvid, out int nValue)
	{
		Item pkItem = GetItem(csvid);
		if (null == pkItem)
		{
			nValue = 0;
			return false;
		}
		
		nValue = pkItem.nCostCardSoul;
		return true;
	}
	public bool	 GetCostBlood(int csvid, out int nValue)
	{
		Item pkItem = GetItem(csvid);
		if (null == pkItem)
		{
			nValue = 0;
			return false;
		}
		
		nValue = pkItem.nCostBlood;
		return true;
	}
	/// <summary>
	/// Returns the fRate parsed from column 9 with the invariant culture, so the file must use '.'
	/// as the decimal point.
	/// </summary>
	public bool	 GetRate(int csvid, out float fValue)
	{
		Item pkItem = GetItem(csvid);
		if (null == pkItem)
		{
			fValue = 0;
			return false;
		}
		
		fValue = pkItem.fRate;
		return true;
	}
	public bool	 GetLevDown(int csvid, out int nValue)
	{
		Item pkItem = GetItem(csvid);
		if (null == pkItem)
		{
			nValue = 0;
			return false;
		}
		
		nValue = pkItem.nLevDown;
		return true;
	}
	
	#endregion
	#region Classes
	/// <summary>
	/// One row of the table: id from column 0, six 3-slot integer arrays from columns 1 to 6, then
	/// nCostCardSoul, nCostBlood, fRate and nLevDown.
	/// </summary>
	public class Item
	{
		#region Fields
		
		public int							id;
		/// <summary>
		/// Slots past the values in the cell keep their default 0.
		/// </summary>
		public int[] 						arrKnife = new int[3];
		public int[] 						arrSword = new int[3];
		public int[] 						arrSpear = new int[3];
		public int[] 						arrBow = new int[3];
		public int[] 						arrFdFan = new int[3];
		public int[] 						arrCommon = new int[3];
		public int							nCostCardSoul;
		public int							nCostBlood;
		public float						fRate;
		public int							nLevDown;
		#endregion
	}
	#endregion
}
