/*
 * Reads a table of eight integer columns from a text asset into a dictionary keyed by the first
 * column, behind one cached instance. IsAssetPreloaded must report true before the first Instance
 * call, because the constructor's InitCSV reads the handle that IsAssetPreloaded stored in the
 * shared static field. InitCSV reverses a per-character XOR, skips the header lines, converts each
 * row into an Item and then releases the handle. The getters all look rows up through GetItem and
 * report a missing id as false with 0.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;


public class CSVGiftPackageRefresh
{
	/// <summary>
	/// Fields map to columns 0 to 7 in declaration order, with id in column 0 and nCycleSecond in
	/// column 7.
	/// </summary>
	public class Item
	{
		public int id;	//id
		public int nYear;	//年
		public int nMonth;	//月
		public int nDay;	//日
		public int nHour;	//时
		public int nMinute;	//分
		public int nSecond;	//秒
		public int nCycleSecond;	//循环的间隔秒数
		
	}

	private const string ASSET_PATH_NAME = "CSV/CSVGiftPackageRefresh";
	private static CSVGiftPackageRefresh ms_kInstance;
	/// <summary>
	/// Holds the handle only between a successful IsAssetPreloaded and the finally block of
	/// InitCSV, which unloads it and sets it to null.
	/// </summary>
	private static AssetResource _asset = null;
	public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>(); 

	private CSVGiftPackageRefresh()
	{
		InitCSV();
	}
		
	public static CSVGiftPackageRefresh Instance()
	{
		if (ms_kInstance == null)
		{
			ms_kInstance = new CSVGiftPackageRefresh();
		}
		return ms_kInstance;
	}

	/// <summary>
	/// The first call requests the asset and keeps the handle; later calls only poll IsLoaded. A
	/// missing handle gives false and leaves the field null, so the request is repeated next time.
	/// </summary>
	public static bool IsAssetPreloaded()
	{
		if (_asset == null)
		{
			_asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
			if (_asset == null)
			{
				Debug.LogError("CSVGiftPackageRefresh file is missing, since it is null when IsAssetPreloaded! ");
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
		// With no handle from IsAssetPreloaded, nothing is parsed and the cached instance keeps an
		// empty table.
		if (_asset == null)
		{
			Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVGiftPackageRefresh");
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

		// Every character except 0 and 0xff is XORed with 0xff. For example, 0x30 becomes 0xCF,
		// and 0xCF maps back to 0x30. The two skipped values would otherwise trade places.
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
					Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVGiftPackageRefresh: {1} != {2}", nLineNum, temp.Length, validColumnNum));
				}
				Item item = new Item();
				// These checks log but do not skip the row. An index past the end throws, and the
				// catch stops the load after the rows already added.
				if (0 >= temp.Length)
				{
					Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVGiftPackageRefresh", nLineNum));
				}
				// A non-numeric or empty cell makes Convert.ToInt32 throw FormatException, which
				// ends parsing of all remaining lines.
				item.id = Convert.ToInt32(temp[0]);

				if (1 >= temp.Length)
				{
					Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVGiftPackageRefresh", nLineNum));
				}
				item.nYear = Convert.ToInt32(temp[1]);

				if (2 >= temp.Length)
				{
					Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVGiftPackageRefresh", nLineNum));
				}
				item.nMonth = Convert.ToInt32(temp[2]);

				if (3 >= temp.Length)
				{
					Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVGiftPackageRefresh", nLineNum));
				}
				item.nDay = Convert.ToInt32(temp[3]);

				if (4 >= temp.Length)
				{
					Debug.LogError(string.Format("Column is less than 5 in Line {0} CSVGiftPackageRefresh", nLineNum));
				}
				item.nHour = Convert.ToInt32(temp[4]);

				if (5 >= temp.Length)
				{
					Debug.LogError(string.Format("Column is less than 6 in Line {0} CSVGiftPackageRefresh", nLineNum));
				}
				item.nMinute = Convert.ToInt32(temp[5]);

				if (6 >= temp.Length)
				{
					Debug.LogError(string.Format("Column is less than 7 in Line {0} CSVGiftPackageRefresh", nLineNum));
				}
				item.nSecond = Convert.ToInt32(temp[6]);

				if (7 >= temp.Length)
				{
					Debug.LogError(string.Format("Column is less than 8 in Line {0} CSVGiftPackageRefresh", nLineNum));
				}
				item.nCycleSecond = Convert.ToInt32(temp[7]);

				// After this log, Dictionary.Add throws ArgumentException on the repeated key, so
				// loading stops at that line.
				if (m_kItems.ContainsKey(item.id))
				{
					Debug.LogError(string.Format("The id {0} is duplicated in CSVGiftPackageRefresh, line {1}", item.id, nLineNum));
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
			// Only the message is logged; the rows parsed before the failure stay in m_kItems.
			Debug.LogError("CSVGiftPackageRefresh load failed");
			Debug.LogError(err.Message);
			sr.Close();
			sr.Dispose();
		}
		finally
		{
			// mark it is unused, by doing this, its referencecount will decrease
			_asset.Unload();
			// Clearing the field after Unload means any later IsAssetPreloaded call starts a fresh
			// request.
			_asset = null;
		}
	}
	
	/// <summary>
	/// A found item always yields csvid back, since rows are keyed by their id column.
	/// </summary>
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
	
	public bool GetYear(int csvid, out int nValue)
	{
		Item item = GetItem(csvid);
		if(item == null)
		{
			nValue = 0;
			return false;
		}
		else
		{
			nValue = item.nYear;
			return true;
		}
	}
	
	public bool GetMonth(int csvid, out int nValue)
	{
		Item item = GetItem(csvid);
		if(item == null)
		{
			nValue = 0;
			return false;
		}
		else
		{
			nValue = item.nMonth;
			return true;
		}
	}
	
	public bool GetDay(int csvid, out int nValue)
	{
		Item item = GetItem(csvid);
		if(item == null)
		{
			nValue = 0;
			return false;
		}
		else
		{
			nValue = item.nDay;
			return true;
		}
	}
	
	public bool GetHour(int csvid, out int nValue)
	{
		Item item = GetItem(csvid);
		if(item == null)
		{
			nValue = 0;
			return false;
		}
		else
		{
			nValue = item.nHour;
			return true;
		}
	}
	
	public bool GetMinute(int csvid, out int nValue)
	{
		Item item = GetItem(csvid);
		if(item == null)
		{
			nValue = 0;
			return false;
		}
		else
		{
			nValue = item.nMinute;
			return true;
		}
	}
	
	public bool GetSecond(int csvid, out int nValue)
	{
		Item item = GetItem(csvid);
		if(item == null)
		{
			nValue = 0;
			return false;
		}
		else
		{
			nValue = item.nSecond;
			return true;
		}
	}
	
	/// <summary>
	/// As with every getter here, a missing id gives 0 and false, so callers need the return flag
	/// to tell an absent row from a stored 0.
	/// </summary>
	public bool GetCycleSecond(int csvid, out int nValue)
	{
		Item item = GetItem(csvid);
		if(item == null)
		{
			nValue = 0;
			return false;
		}
		else
		{
			nValue = item.nCycleSecond;
			return true;
		}
	}
}
