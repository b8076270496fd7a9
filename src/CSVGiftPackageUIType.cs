/*
 * Reads a five-column table, mixing integer and text cells, from a text asset into a dictionary
 * keyed by the first column, behind one lazily built instance. The first Instance call parses
 * whatever handle IsAssetPreloaded left in the shared static field, so that method must have
 * returned true first. Parsing reverses a per-character XOR, skips the header lines, trims text
 * cells, converts number cells and then unloads the handle. Getters return false with 0 or
 * string.Empty for a missing id.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;


public class CSVGiftPackageUIType
{
	/// <summary>
	/// Columns 0 to 4 map in declaration order: id and showPrompt are converted to int, and the
	/// three strings are stored trimmed.
	/// </summary>
	public class Item
	{
		public int id;	//id
		public string name;	//显示名
		public string smallImg;	//小icon
		public string bigImg;	//大icon
		public int showPrompt;	//右下角是否显示提示
		
	}

	private const string ASSET_PATH_NAME = "CSV/CSVGiftPackageUIType";
	private static CSVGiftPackageUIType ms_kInstance;
	/// <summary>
	/// Set by IsAssetPreloaded and cleared in InitCSV's finally block, so it is null again once the
	/// table has been read.
	/// </summary>
	private static AssetResource _asset = null;
	public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>(); 

	private CSVGiftPackageUIType()
	{
		InitCSV();
	}
		
	public static CSVGiftPackageUIType Instance()
	{
		if (ms_kInstance == null)
		{
			ms_kInstance = new CSVGiftPackageUIType();
		}
		return ms_kInstance;
	}

	/// <summary>
	/// Returns true only once the handle exists and reports IsLoaded; a null handle is logged and
	/// retried on the next call.
	/// </summary>
	public static bool IsAssetPreloaded()
	{
		if (_asset == null)
		{
			_asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
			if (_asset == null)
			{
				Debug.LogError("CSVGiftPackageUIType file is missing, since it is null when IsAssetPreloaded! ");
				return false;
			}
		}

		return _asset.IsLoaded;
	}

	public Item GetItem(int nIndex)
	{
		Item item;
		if ( m_kItems.TryGetValue(nIndex, out item) )
		{
			return item;
		}
		return null;
	}


	// 读入CSV文件
	void InitCSV()
	{
		if (_asset == null)
		{
			Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVGiftPackageUIType");
			return;
		}

		// Make sure its asset is loaded by CsvManager.PreloadAssets(...)
		if (!_asset.IsLoaded)
		{
			Debug.LogError(" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
			return;
		}

		TextAsset txt = _asset.Asset as TextAsset;
		if (txt == null)
		{
			return;
		}

		// Characters other than 0 and 0xff are XORed with 0xff; for example, 0x61 becomes 0x9E and
		// back again.
		char[] unicharbytes = Encoding.UTF8.GetChars(txt.bytes);
		for (int i = 0; i < unicharbytes.Length; i++)
		{
			if (unicharbytes[i] == 0xff || unicharbytes[i] == 0)
			{
				continue;
			}
			unicharbytes[i] = (char)(unicharbytes[i] ^ (char)0xff);
		}

		string csvtext = new string(unicharbytes);
		byte[] bytes = Encoding.UTF8.GetBytes(csvtext);

		MemoryStream csvms = new MemoryStream(bytes);
		StreamReader sr = null;
		
		try
		{
			sr = new StreamReader(csvms, Encoding.UTF8);
			// Two lines are skipped and the third fixes the expected column count, so the first
			// data row is numbered 4.
			sr.ReadLine();
			sr.ReadLine();
			string line = sr.ReadLine();
			string[] temp = CSVReader.SplitCsvLine(line);
			int validColumnNum = temp.Length;

			line = sr.ReadLine();
			int nLineNum = 4;
			while (line != null)
			{
				temp = CSVReader.SplitCsvLine(line);
				if (temp.Length != validColumnNum)
				{
					Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVGiftPackageUIType: {1} != {2}", nLineNum, temp.Length, validColumnNum));
				}
				Item item = new Item();
				if (0 >= temp.Length)
				{
					Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVGiftPackageUIType", nLineNum));
				}
				item.id = Convert.ToInt32(temp[0]);

				if (1 >= temp.Length)
				{
					Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVGiftPackageUIType", nLineNum));
				}
				// Surrounding whitespace is trimmed, so a cell holding only spaces is stored as an
				// empty string.
				item.name = temp[1].Trim();

				if (2 >= temp.Length)
				{
					Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVGiftPackageUIType", nLineNum));
				}
				item.smallImg = temp[2].Trim();

				if (3 >= temp.Length)
				{
					Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVGiftPackageUIType", nLineNum));
				}
				item.bigImg = temp[3].Trim();

				if (4 >= temp.Length)
				{
					Debug.LogError(string.Format("Column is less than 5 in Line {0} CSVGiftPackageUIType", nLineNum));
				}
				item.showPrompt = Convert.ToInt32(temp[4]);

				// The duplicate is logged, and then Add throws ArgumentException, stopping the
				// load at that row.
				if (m_kItems.ContainsKey(item.id))
				{
					Debug.LogError(string.Format("The id {0} is duplicated in CSVGiftPackageUIType, line {1}", item.id, nLineNum));
				}
				m_kItems.Add(item.id, item);
				line = sr.ReadLine();
				nLineNum++;
			}
			sr.Close();
			sr.Dispose();
		}
		catch (Exception err)
		{
			// Conversion, index or duplicate errors all end parsing here; earlier rows stay in the
			// table.
			Debug.LogError("CSVGiftPackageUIType load failed");
			Debug.LogError(err.Message);
			sr.Close();
			sr.Dispose();
		}
		finally
		{
			// mark it is unused, by doing this, its referencecount will decrease
			_asset.Unload();
			// Once cleared, a later IsAssetPreloaded call requests the asset anew.
			_asset = null;
		}
	}
	
	public bool Getd(int csvid, out int nValue)
	{
		Item item = GetItem(csvid);
		if(item == null)
		{
			nValue = 0;
			return false;
		}
		else
		{
			nValue = item.id;
			return true;
		}
	}
	
	/// <summary>
	/// A missing id and a blank name both yield an empty string, so only the return value shows
	/// whether the row exists.
	/// </summary>
	public bool Gete(int csvid, out string strValue)
	{
		Item item = GetItem(csvid);
		if(item == null)
		{
			strValue = string.Empty;
			return false;
		}
		else
		{
			strValue = item.name;
			return true;
		}
	}
	
	public bool GetllImg(int csvid, out string strValue)
	{
		Item item = GetItem(csvid);
		if(item == null)
		{
			strValue = string.Empty;
			return false;
		}
		else
		{
			strValue = item.smallImg;
			return true;
		}
	}
	
	public bool GetImg(int csvid, out string strValue)
	{
		Item item = GetItem(csvid);
		if(item == null)
		{
			strValue = string.Empty;
			return false;
		}
		else
		{
			strValue = item.bigImg;
			return true;
		}
	}
	
	/// <summary>
	/// Reads column 4 as an int; an unknown id gives 0 and false.
	/// </summary>
	public bool GethowPrompt(int csvid, out int nValue)
	{
		Item item = GetItem(csvid);
		if(item == null)
		{
			nValue = 0;
			return false;
		}
		else
		{
			nValue = item.showPrompt;
			return true;
		}
	}
}
