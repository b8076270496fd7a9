/*
 * Reads a masked text asset of five-column rows into a dictionary keyed by each row's first
 * column, and serves per-field lookups by that key. IsAssetPreloaded loads the asset into the
 * static _asset field. The first Instance() call then builds the singleton, whose constructor runs
 * InitCSV to unmask the bytes, parse the rows and unload the asset. If Instance() runs before a
 * successful preload, the singleton is still cached, with an empty dictionary, and is never
 * rebuilt. Each getter goes through GetItem and reports a missing id by returning false.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CSVFacebookInviteConfig
{
	public class Item
	{
		public int id;
		public int nNeedCount;
		public string nRewardType;
		public string strTitle;
		public string strDesc;
	}

	private const string ASSET_PATH_NAME = "CSV/CSVFacebookInviteConfig";

	/// <summary>
	/// Created lazily by Instance(); once set it is returned on every later call, whether or not
	/// parsing succeeded.
	/// </summary>
	private static CSVFacebookInviteConfig ms_kInstance = null;
	/// <summary>
	/// Shared by the static preload check and the constructor: IsAssetPreloaded sets it, and
	/// InitCSV's finally block clears it once parsing has begun.
	/// </summary>
	private static AssetResource _asset = null;

	/// <summary>
	/// Filled only by InitCSV, keyed by each row's id column; it is public, so callers can also
	/// read or change it directly.
	/// </summary>
	public Dictionary<int,Item> m_kItems = new Dictionary<int,Item>();
	
	private CSVFacebookInviteConfig()
	{
		InitCSV();
	}
	
	public static CSVFacebookInviteConfig Instance()
	{
		if( ms_kInstance == null )
		{
			ms_kInstance = new CSVFacebookInviteConfig();
		}
		return ms_kInstance;
	}
	
	/// <summary>
	/// True only when the asset exists and reports IsLoaded. A missing asset is logged, and _asset
	/// stays null, so the next call tries the load again.
	/// </summary>
	public static bool IsAssetPreloaded()
	{
		if (_asset == null)
		{
			_asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
			if (_asset == null)
			{
				Debug.LogError("CSVFacebookInviteConfig file is missing, since it is null when IsAssetPreloaded! ");
			}
		}
		return _asset != null && _asset.IsLoaded;
	}
	
	/// <summary>
	/// Wraps TryGetValue so that a missing id yields null instead of an exception.
	/// </summary>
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
	/// Called once, from the private constructor. When the asset is null, not loaded, or not a
	/// TextAsset, it returns before the try block, so _asset is not unloaded on those paths.
	/// </summary>
	void InitCSV()
	{
		if (_asset == null)
		{
			Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVFacebookInviteConfig");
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
		// Every char other than 0 and 0xff gets its low eight bits flipped by XOR with 0xff, so
		// 0x20 becomes 0xDF and XOR again restores 0x20; higher bits of wider chars are left
		// unchanged.
		for (int i = 0; i < charFileChange.Length; ++i) {
			if (charFileChange[i] != 0xff && charFileChange[i] != 0)
				charFileChange[i] = (char)(charFileChange[i] ^ 0xff);
		}
		
		string strContent = new string(charFileChange);
		// The unmasked text is turned back into UTF-8 bytes so StreamReader can read it line by
		// line from memory.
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
						// A row whose column count differs from the header's is logged, but it is
						// still parsed.
						if(split.Length != propertyCount)
						{
							Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVFacebookInviteConfig: {1} != {2}", nLineIndex, split.Length, propertyCount));
						}
						Item kNewItem = new Item();

						if( 0 >= split.Length )
						{
							Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVFacebookInviteConfig", nLineIndex));
						}
						kNewItem.id = Convert.ToInt32(split[0]);

						if( 1 >= split.Length )
						{
							Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVFacebookInviteConfig", nLineIndex));
						}
						kNewItem.nNeedCount = Convert.ToInt32(split[1]);

						if( 2 >= split.Length )
						{
							Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVFacebookInviteConfig", nLineIndex));
						}
						// Trim strips surrounding whitespace from the text columns; the two
						// numeric columns above go to Convert.ToInt32 as they are.
						kNewItem.nRewardType = split[2].Trim();

						if( 3 >= split.Length )
						{
							Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVFacebookInviteConfig", nLineIndex));
						}
						kNewItem.strTitle = split[3].Trim();

						if( 4 >= split.Length )
						{
							Debug.LogError(string.Format("Column is less than 5 in Line {0} CSVFacebookInviteConfig", nLineIndex));
						}
						kNewItem.strDesc = split[4].Trim();

						// A repeated id is reported with its line number before the row is added.
						if (m_kItems.ContainsKey(kNewItem.id))
						{
							Debug.LogError(string.Format("The id {0} is duplicated in CSVFacebookInviteConfig, line {1}", kNewItem.id, nLineIndex));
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
			// Any exception from parsing ends the loop; rows already added stay in m_kItems.
			Debug.LogError("CSVFacebookInviteConfig load failed");
			Debug.LogError(ex.Message);
			sr.Close();
			sr.Dispose();
		}
		finally
		{
			// Runs on success and on failure, so the asset is released and the finished singleton
			// never reads it again.
			_asset.Unload();
			_asset = null ;
		}
	}

	/// <summary>
	/// The out value is the row's id, which equals the key passed in, so this only confirms that
	/// the row exists; a miss gives 0 and false.
	/// </summary>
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
	
	public bool GetNeedCount(int csvid, out int nValue)
	{
		Item info = GetItem(csvid);
		if (info == null)
		{
			nValue = 0;
			return false;
		}
		nValue = info.nNeedCount;
		return true;
	}
	
	/// <summary>
	/// On a miss the out string is string.Empty rather than null.
	/// </summary>
	public bool GetwardType(int csvid, out string strValue)
	{
		Item info = GetItem(csvid);
		if (info == null)
		{
			strValue = string.Empty;
			return false;
		}
		strValue = info.nRewardType;
		return true;
	}
	
	public bool GetTitle(int csvid, out string strValue)
	{
		Item info = GetItem(csvid);
		if (info == null)
		{
			strValue = string.Empty;
			return false;
		}
		strValue = info.strTitle;
		return true;
	}
	
	public bool GetDesc(int csvid, out string strValue)
	{
		Item info = GetItem(csvid);
		if (info == null)
		{
			strValue = string.Empty;
			return false;
		}
		strValue = info.strDesc;
		return true;
	}
	

}
