/*
 * Loads a masked text asset of two integer columns into a singleton dictionary that maps each
 * row's first column to its second. IsAssetPreloaded must load the static asset before the first
 * Instance() call, because the constructor parses whatever _asset holds at that moment. After
 * parsing, the asset is unloaded and _asset is set to null. GetItem and the two getters only read
 * the dictionary, and a missing id comes back as false with 0.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CSVFirstCard
{
	public class Item
	{
		public int id;
		public int nCardID;
	}

	private const string ASSET_PATH_NAME = "CSV/CSVFirstCard";

	/// <summary>
	/// Built on the first Instance() call and kept for the life of the program, even when loading
	/// failed and the dictionary is empty.
	/// </summary>
	private static CSVFirstCard ms_kInstance = null;
	private static AssetResource _asset = null;

	public Dictionary<int,Item> m_kItems = new Dictionary<int,Item>();
	
	private CSVFirstCard()
	{
		InitCSV();
	}
	
	public static CSVFirstCard Instance()
	{
		if( ms_kInstance == null )
		{
			ms_kInstance = new CSVFirstCard();
		}
		return ms_kInstance;
	}
	
	/// <summary>
	/// Returns false both when the load finds no asset and when the asset exists but is not yet
	/// loaded; only the first case is logged.
	/// </summary>
	public static bool IsAssetPreloaded()
	{
		if (_asset == null)
		{
			_asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
			if (_asset == null)
			{
				Debug.LogError("CSVFirstCard file is missing, since it is null when IsAssetPreloaded! ");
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
	/// Requires _asset to be set and loaded. The early returns leave m_kItems empty and do not
	/// clear _asset.
	/// </summary>
	void InitCSV()
	{
		if (_asset == null)
		{
			Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVFirstCard");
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
		// XOR with 0xff flips a char's low byte and is its own inverse; chars equal to 0 or 0xff
		// are skipped and pass through as they are.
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
				int propertyCount = split.Length;
				
				//after that it is property value line by line
				szReadLine = sr.ReadLine();
				int nLineIndex = 4;//The first effective line
				while( szReadLine != null) 
				{
					{
						//split the line into string arrays
						split = CSVReader.SplitCsvLine(szReadLine);
						if(split.Length != propertyCount)
						{
							Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVFirstCard: {1} != {2}", nLineIndex, split.Length, propertyCount));
						}
						Item kNewItem = new Item();

						if( 0 >= split.Length )
						{
							Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVFirstCard", nLineIndex));
						}
						// Convert.ToInt32 throws on text that is not an integer, and the catch
						// below ends the load at that row.
						kNewItem.id = Convert.ToInt32(split[0]);

						if( 1 >= split.Length )
						{
							Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVFirstCard", nLineIndex));
						}
						kNewItem.nCardID = Convert.ToInt32(split[1]);

						// A repeated id is logged with its line number before the row is added.
						if (m_kItems.ContainsKey(kNewItem.id))
						{
							Debug.LogError(string.Format("The id {0} is duplicated in CSVFirstCard, line {1}", kNewItem.id, nLineIndex));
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
			// Rows parsed before the failing one remain in the dictionary.
			Debug.LogError("CSVFirstCard load failed");
			Debug.LogError(ex.Message);
			sr.Close();
			sr.Dispose();
		}
		finally
		{
			// Unloading here ties the asset's lifetime to this one parse.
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
	/// The out value is the second column of the matching row; a miss gives 0 and false, so callers
	/// should test the return value.
	/// </summary>
	public bool GetCardID(int csvid, out int nValue)
	{
		Item info = GetItem(csvid);
		if (info == null)
		{
			nValue = 0;
			return false;
		}
		nValue = info.nCardID;
		return true;
	}
	

}
