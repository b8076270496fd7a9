/*
 * Loads a masked text asset of three integer columns into a singleton dictionary keyed by the
 * first column, and exposes the other two columns through getters. The order of calls matters:
 * IsAssetPreloaded fills the static _asset, then the first Instance() call constructs the object
 * and runs InitCSV. InitCSV unmasks the chars, skips two lines, reads the header to fix the
 * expected column count, and parses each later line into an Item. Afterwards the asset is
 * unloaded, so the table is built only once.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CSVFixedCardSoul
{
	public class Item
	{
		public int id;
		public int fixedCardSoul;
		public int nfixedBlood;
	}

	private const string ASSET_PATH_NAME = "CSV/CSVFixedCardSoul";

	/// <summary>
	/// Once assigned, it is reused by every call, even when InitCSV returned early and left the
	/// table empty.
	/// </summary>
	private static CSVFixedCardSoul ms_kInstance = null;
	private static AssetResource _asset = null;

	/// <summary>
	/// Keyed by the id column; InitCSV is the only writer shown.
	/// </summary>
	public Dictionary<int,Item> m_kItems = new Dictionary<int,Item>();
	
	private CSVFixedCardSoul()
	{
		InitCSV();
	}
	
	public static CSVFixedCardSoul Instance()
	{
		if( ms_kInstance == null )
		{
			ms_kInstance = new CSVFixedCardSoul();
		}
		return ms_kInstance;
	}
	
	/// <summary>
	/// A null result is logged and retried on later calls; a non-null asset is kept until InitCSV
	/// clears it.
	/// </summary>
	public static bool IsAssetPreloaded()
	{
		if (_asset == null)
		{
			_asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
			if (_asset == null)
			{
				Debug.LogError("CSVFixedCardSoul file is missing, since it is null when IsAssetPreloaded! ");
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
	/// Runs from the constructor, so a failure here still leaves a cached, possibly empty,
	/// singleton.
	/// </summary>
	void InitCSV()
	{
		if (_asset == null)
		{
			Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVFixedCardSoul");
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
		// Flips the low byte of each char except 0 and 0xff; for example 0x41 becomes 0xBE, and
		// XOR with 0xff again gives 0x41.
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
				// The header's column count is the reference that every data row is compared
				// against.
				int propertyCount = split.Length;
				
				//after that it is property value line by line
				szReadLine = sr.ReadLine();
				int nLineIndex = 4;//The first effective line
				while( szReadLine != null) 
				{
					{
						//split the line into string arrays
						split = CSVReader.SplitCsvLine(szReadLine);
						// A mismatch is only logged; the row is still parsed by position.
						if(split.Length != propertyCount)
						{
							Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVFixedCardSoul: {1} != {2}", nLineIndex, split.Length, propertyCount));
						}
						Item kNewItem = new Item();

						if( 0 >= split.Length )
						{
							Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVFixedCardSoul", nLineIndex));
						}
						kNewItem.id = Convert.ToInt32(split[0]);

						if( 1 >= split.Length )
						{
							Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVFixedCardSoul", nLineIndex));
						}
						kNewItem.fixedCardSoul = Convert.ToInt32(split[1]);

						if( 2 >= split.Length )
						{
							Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVFixedCardSoul", nLineIndex));
						}
						// Convert.ToInt32 throws for text that is not a number or that lies
						// outside the int range; either one ends the parse through the catch
						// below.
						kNewItem.nfixedBlood = Convert.ToInt32(split[2]);

						// A repeated id is reported together with the line it appears on.
						if (m_kItems.ContainsKey(kNewItem.id))
						{
							Debug.LogError(string.Format("The id {0} is duplicated in CSVFixedCardSoul, line {1}", kNewItem.id, nLineIndex));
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
			Debug.LogError("CSVFixedCardSoul load failed");
			Debug.LogError(ex.Message);
			sr.Close();
			sr.Dispose();
		}
		finally
		{
			// Runs whether parsing finished or failed, releasing the asset and clearing the static
			// reference.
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
	/// On a miss the out value is 0, which can also be a real column value, so the return value is
	/// what tells the two cases apart.
	/// </summary>
	public bool GetixedCardSoul(int csvid, out int nValue)
	{
		Item info = GetItem(csvid);
		if (info == null)
		{
			nValue = 0;
			return false;
		}
		nValue = info.fixedCardSoul;
		return true;
	}
	
	public bool GetfixedBlood(int csvid, out int nValue)
	{
		Item info = GetItem(csvid);
		if (info == null)
		{
			nValue = 0;
			return false;
		}
		nValue = info.nfixedBlood;
		return true;
	}
	

}
