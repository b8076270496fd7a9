/*
 * Builds a singleton table of float coordinate pairs, keyed by an integer id, from a masked text
 * asset. IsAssetPreloaded loads the static asset first; the first Instance() call then runs
 * InitCSV through the private constructor. InitCSV flips chars with XOR, re-encodes the text,
 * skips two lines, takes the column count from the header, and parses each row into an Item before
 * unloading the asset. GetX and GetZ look rows up through GetItem and report a missing id by
 * returning false.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CSVFormationCavalry
{
	public class Item
	{
		public int id;
		public float fX;
		public float fZ;
	}

	private const string ASSET_PATH_NAME = "CSV/CSVFormationCavalry";

	/// <summary>
	/// Stays set after the first Instance() call, so a table that failed to load is not retried
	/// through this accessor.
	/// </summary>
	private static CSVFormationCavalry ms_kInstance = null;
	private static AssetResource _asset = null;

	/// <summary>
	/// Maps each row's id to its two parsed floats.
	/// </summary>
	public Dictionary<int,Item> m_kItems = new Dictionary<int,Item>();
	
	private CSVFormationCavalry()
	{
		InitCSV();
	}
	
	public static CSVFormationCavalry Instance()
	{
		if( ms_kInstance == null )
		{
			ms_kInstance = new CSVFormationCavalry();
		}
		return ms_kInstance;
	}
	
	/// <summary>
	/// Returns false when the asset cannot be found, and also when it is found but not loaded.
	/// </summary>
	public static bool IsAssetPreloaded()
	{
		if (_asset == null)
		{
			_asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
			if (_asset == null)
			{
				Debug.LogError("CSVFormationCavalry file is missing, since it is null when IsAssetPreloaded! ");
			}
		}
		return _asset != null && _asset.IsLoaded;
	}
	
	public Item GetItem( int nIndex )
	{
		Item kElement = null;
		if (m_kItems.TryGetValue(nIndex, out kElement))
		{
			return kElement;
		}
		return null;
	}

	/// <summary>
	/// Needs a loaded TextAsset in _asset. On its three early returns nothing is parsed and _asset
	/// keeps its value.
	/// </summary>
	void InitCSV()
	{
		if (_asset == null)
		{
			Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVFormationCavalry");
			return;
		}
		if (!_asset.IsLoaded)
		{
			Debug.LogError(" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
			return;
		}
		TextAsset pkBytes = _asset.Asset as TextAsset;
		if (pkBytes == null)
		{
			return;
		}
		
		
		
		// decode content
		char[] charFileChange = Encoding.UTF8.GetChars(pkBytes.bytes);
		// XOR with 0xff flips each char's low eight bits and is reversed by repeating it; chars
		// equal to 0 or 0xff are left as they are.
		for (int i = 0; i < charFileChange.Length; ++i) {
			if (charFileChange[i] != 0xff && charFileChange[i] != 0)
				charFileChange[i] = (char)(charFileChange[i] ^ 0xff);
		}
		
		string strContent = new string(charFileChange);
		// Re-encodes the unmasked chars as UTF-8 so StreamReader can split them into lines.
		byte[] bytes = Encoding.UTF8.GetBytes(strContent);
		MemoryStream byteArrayStream = new MemoryStream(bytes);
		System.IO.StreamReader sr = null;
		
		try
		{
			{
				sr = new StreamReader( byteArrayStream, System.Text.Encoding.UTF8 );
				
				//skip 2 lines of general info
				string szReadLine;
				string[] split;
				for(int i = 0; i < 2; ++i)
				{
					sr.ReadLine();
				}
				
				//3rd line is property names
				szReadLine = sr.ReadLine();
				split = CSVReader.SplitCsvLine(szReadLine);
				int propertyCount = split.Length;
				
				//after that it is property value line by line
				szReadLine = sr.ReadLine();
				int nLineIndex = 4;//The first effective line
				while( szReadLine != null) 
				{
					{
						//split the line into string arrays
						split = CSVReader.SplitCsvLine(szReadLine);
						// A row whose count differs from the header's is logged and then parsed by
						// position anyway.
						if(split.Length != propertyCount)
						{
							Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVFormationCavalry: {1} != {2}", nLineIndex, split.Length, propertyCount));
						}
						Item kNewItem = new Item();

						if( 0 >= split.Length )
						{
							Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVFormationCavalry", nLineIndex));
						}
						kNewItem.id = Convert.ToInt32(split[0]);

						if( 1 >= split.Length )
						{
							Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVFormationCavalry", nLineIndex));
						}
						// float.Parse uses the invariant culture, so "1.5" reads the same on every
						// locale.
						kNewItem.fX = float.Parse(split[1], System.Globalization.CultureInfo.InvariantCulture);

						if( 2 >= split.Length )
						{
							Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVFormationCavalry", nLineIndex));
						}
						// Same parsing as fX; text that is not a number throws a FormatException,
						// which the catch below reports by message only.
						kNewItem.fZ = float.Parse(split[2], System.Globalization.CultureInfo.InvariantCulture);

						// A repeated id is logged together with its line number.
						if (m_kItems.ContainsKey(kNewItem.id))
						{
							Debug.LogError(string.Format("The id {0} is duplicated in CSVFormationCavalry, line {1}", kNewItem.id, nLineIndex));
						}
						m_kItems.Add(kNewItem.id, kNewItem);
					}
					szReadLine = sr.ReadLine();
					++nLineIndex;
				}
						//close the buffer
				sr.Close();
				sr.Dispose();

			}
		} catch (Exception ex) {
			// Items parsed before the failing row remain available.
			Debug.LogError("CSVFormationCavalry load failed");
			Debug.LogError(ex.Message);
			sr.Close();
			sr.Dispose();
		}
		finally
		{
			// Releases the asset whether the loop finished or threw.
			_asset.Unload();
			_asset = null ;
		}
	}

	public bool Getd(int csvid, out int nValue)
	{
		Item info = GetItem(csvid);
		if (info == null)
		{
			nValue = 0;
			return false;
		}
		nValue = info.id;
		return true;
	}
	
	/// <summary>
	/// A miss returns false with 0f, and 0f is also a valid coordinate, so callers must check the
	/// return value.
	/// </summary>
	public bool GetX(int csvid, out float fValue)
	{
		Item info = GetItem(csvid);
		if (info == null)
		{
			fValue = 0;
			return false;
		}
		fValue = info.fX;
		return true;
	}
	
	public bool GetZ(int csvid, out float fValue)
	{
		Item info = GetItem(csvid);
		if (info == null)
		{
			fValue = 0;
			return false;
		}
		fValue = info.fZ;
		return true;
	}
	

}
