/*
 * Loads a masked text asset of id, X and Z columns into a singleton dictionary, with the X and Z
 * columns parsed as floats. A caller first makes IsAssetPreloaded load the static _asset, then
 * calls Instance(). On that first call the constructor runs InitCSV, which unmasks the text, reads
 * it line by line, and unloads the asset in its finally block. Later Instance() calls return the
 * same object without reading the asset again. Lookups go through GetItem, and the getters report
 * a missing id by returning false.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public class CSVFormationSpear
{
	public class Item
	{
		public int id;
		public float fX;
		public float fZ;
	}

	private const string ASSET_PATH_NAME = "CSV/CSVFormationSpear";

	/// <summary>
	/// Created once; a failed or premature load still leaves this set, with whatever rows were
	/// parsed.
	/// </summary>
	private static CSVFormationSpear ms_kInstance = null;
	private static AssetResource _asset = null;

	/// <summary>
	/// Keys are the parsed id column; the values hold the row's two coordinates.
	/// </summary>
	public Dictionary<int,Item> m_kItems = new Dictionary<int,Item>();
	
	private CSVFormationSpear()
	{
		InitCSV();
	}
	
	public static CSVFormationSpear Instance()
	{
		if( ms_kInstance == null )
		{
			ms_kInstance = new CSVFormationSpear();
		}
		return ms_kInstance;
	}
	
	/// <summary>
	/// Attempts the load only while _asset is null, and logs when the loader returns nothing.
	/// </summary>
	public static bool IsAssetPreloaded()
	{
		if (_asset == null)
		{
			_asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
			if (_asset == null)
			{
				Debug.LogError("CSVFormationSpear file is missing, since it is null when IsAssetPreloaded! ");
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
	/// Called from the constructor only. If _asset is missing, not loaded, or not a TextAsset, it
	/// logs where applicable and returns with the dictionary empty.
	/// </summary>
	void InitCSV()
	{
		if (_asset == null)
		{
			Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVFormationSpear");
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
		// Each char other than 0 and 0xff has its low byte inverted by XOR with 0xff; a second XOR
		// restores it.
		for (int i = 0; i < charFileChange.Length; ++i) {
			if (charFileChange[i] != 0xff && charFileChange[i] != 0)
				charFileChange[i] = (char)(charFileChange[i] ^ 0xff);
		}
		
		string strContent = new string(charFileChange);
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
				// Every later row's length is compared with this header count.
				int propertyCount = split.Length;
				
				//after that it is property value line by line
				szReadLine = sr.ReadLine();
				int nLineIndex = 4;//The first effective line
				while( szReadLine != null) 
				{
					{
						//split the line into string arrays
						split = CSVReader.SplitCsvLine(szReadLine);
						// A mismatch is only reported; parsing continues with whatever columns
						// exist.
						if(split.Length != propertyCount)
						{
							Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVFormationSpear: {1} != {2}", nLineIndex, split.Length, propertyCount));
						}
						Item kNewItem = new Item();

						if( 0 >= split.Length )
						{
							Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVFormationSpear", nLineIndex));
						}
						kNewItem.id = Convert.ToInt32(split[0]);

						if( 1 >= split.Length )
						{
							Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVFormationSpear", nLineIndex));
						}
						// float.Parse uses the invariant culture's decimal separator.
						kNewItem.fX = float.Parse(split[1], CultureInfo.InvariantCulture);

						if( 2 >= split.Length )
						{
							Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVFormationSpear", nLineIndex));
						}
						// Text that is not a number makes float.Parse throw, and the row is not
						// added.
						kNewItem.fZ = float.Parse(split[2], CultureInfo.InvariantCulture);

						// A repeated id is logged with the line where it appears.
						if (m_kItems.ContainsKey(kNewItem.id))
						{
							Debug.LogError(string.Format("The id {0} is duplicated in CSVFormationSpear, line {1}", kNewItem.id, nLineIndex));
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
			// Logs the exception message; rows parsed before the failure stay in m_kItems.
			Debug.LogError("CSVFormationSpear load failed");
			Debug.LogError(ex.Message);
			sr.Close();
			sr.Dispose();
		}
		finally
		{
			// Runs after both the success and failure paths, clearing _asset once it is unloaded.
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
	
	/// <summary>
	/// Returns the Z column; a miss gives 0f and false, so the return value, not the coordinate,
	/// signals the miss.
	/// </summary>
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
