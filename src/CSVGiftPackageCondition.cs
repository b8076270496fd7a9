/*
 * Loads a table of fifteen integer columns from a text asset into a dictionary keyed by the first
 * column, and serves lookups through one lazily created instance. A caller first polls the static
 * IsAssetPreloaded, which requests the asset, stores its handle in the shared static field and
 * reports whether loading has finished. The first Instance call then builds the object, whose
 * InitCSV reverses a per-character XOR, parses each data row into an Item, and finally unloads the
 * handle and clears the field. Each Get method wraps GetItem and returns false with a zero value
 * when the id is absent.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;


public class CSVGiftPackageCondition
{
	/// <summary>
	/// One parsed data row; the fields are filled from columns 0 to 14 in declaration order, so id
	/// is column 0 and nParam12 is column 14.
	/// </summary>
	public class Item
	{
		public int id;	//id
		public int nType;	//类型
		public int bHide;	//是否隐藏
		public int nParam1;	//参数1CsvID_GiftPackRefresh.csv
		public int nParam2;	//参数2
		public int nParam3;	//参数3
		public int nParam4;	//参数4
		public int nParam5;	//参数5
		public int nParam6;	//参数6
		public int nParam7;	//参数7
		public int nParam8;	//参数8
		public int nParam9;	//参数9
		public int nParam10;	//参数10
		public int nParam11;	//参数11
		public int nParam12;	//参数12
		
	}

	private const string ASSET_PATH_NAME = "CSV/CSVGiftPackageCondition";
	private static CSVGiftPackageCondition ms_kInstance;
	/// <summary>
	/// Shared by IsAssetPreloaded and InitCSV; it stays non-null from a successful IsAssetPreloaded
	/// until InitCSV enters its try block, whose finally sets it back to null.
	/// </summary>
	private static AssetResource _asset = null;
	/// <summary>
	/// Filled only by InitCSV, which runs only from the constructor, so the table is read once and
	/// stays empty if the asset was not ready when the instance was built.
	/// </summary>
	public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>(); 

	private CSVGiftPackageCondition()
	{
		InitCSV();
	}
		
	/// <summary>
	/// The table is read at the moment of the first call; if IsAssetPreloaded had not yet returned
	/// true by then, the cached instance keeps an empty table for good.
	/// </summary>
	public static CSVGiftPackageCondition Instance()
	{
		if (ms_kInstance == null)
		{
			ms_kInstance = new CSVGiftPackageCondition();
		}
		return ms_kInstance;
	}

	/// <summary>
	/// Poll this until it returns true before the first Instance call. The first call requests the
	/// asset; later calls only check IsLoaded on the same handle. When the loader returns no
	/// handle, the field stays null, so the next call asks again.
	/// </summary>
	public static bool IsAssetPreloaded()
	{
		if (_asset == null)
		{
			_asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
			if (_asset == null)
			{
				Debug.LogError("CSVGiftPackageCondition file is missing, since it is null when IsAssetPreloaded! ");
				return false;
			}
		}

		return _asset.IsLoaded;
	}

	/// <summary>
	/// Returns null rather than throwing for an unknown id; every typed getter below uses that null
	/// to take its false branch.
	/// </summary>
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
		// A null handle is logged and the table is left empty.
		if (_asset == null)
		{
			Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVGiftPackageCondition");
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

		// Decodes the bytes as UTF-8, then XORs every character except 0 and 0xff with 0xff, which
		// flips its low eight bits. For example, 0x41 becomes 0xBE, and 0xBE would turn back into
		// 0x41. Skipping 0 and 0xff keeps those two fixed, since the XOR would otherwise swap
		// them.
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
		// The transformed text is encoded back to UTF-8 so that a StreamReader can read it line by
		// line.
		byte[] bytes = Encoding.UTF8.GetBytes(csvtext);

		MemoryStream csvms = new MemoryStream(bytes);
		StreamReader sr = null;
		
		try
		{
			sr = new StreamReader(csvms, Encoding.UTF8);
			// The first two lines are skipped unread, and the third is split only to count its
			// columns. That count is the width each data row is compared against.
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
					Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVGiftPackageCondition: {1} != {2}", nLineNum, temp.Length, validColumnNum));
				}
				Item item = new Item();
				// Each of these checks only logs. Reading temp past its length then throws
				// IndexOutOfRangeException, which the catch turns into a stopped load that keeps
				// the rows already added.
				if (0 >= temp.Length)
				{
					Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVGiftPackageCondition", nLineNum));
				}
				// Convert.ToInt32 throws FormatException for a cell that is empty or not a number,
				// which also ends the whole load in the catch block.
				item.id = Convert.ToInt32(temp[0]);

				if (1 >= temp.Length)
				{
					Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVGiftPackageCondition", nLineNum));
				}
				item.nType = Convert.ToInt32(temp[1]);

				if (2 >= temp.Length)
				{
					Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVGiftPackageCondition", nLineNum));
				}
				item.bHide = Convert.ToInt32(temp[2]);

				if (3 >= temp.Length)
				{
					Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVGiftPackageCondition", nLineNum));
				}
				item.nParam1 = Convert.ToInt32(temp[3]);

				if (4 >= temp.Length)
				{
					Debug.LogError(string.Format("Column is less than 5 in Line {0} CSVGiftPackageCondition", nLineNum));
				}
				item.nParam2 = Convert.ToInt32(temp[4]);

				if (5 >= temp.Length)
				{
					Debug.LogError(string.Format("Column is less than 6 in Line {0} CSVGiftPackageCondition", nLineNum));
				}
				item.nParam3 = Convert.ToInt32(temp[5]);

				if (6 >= temp.Length)
				{
					Debug.LogError(string.Format("Column is less than 7 in Line {0} CSVGiftPackageCondition", nLineNum));
				}
				item.nParam4 = Convert.ToInt32(temp[6]);

				if (7 >= temp.Length)
				{
					Debug.LogError(string.Format("Column is less than 8 in Line {0} CSVGiftPackageCondition", nLineNum));
				}
				item.nParam5 = Convert.ToInt32(temp[7]);

				if (8 >= temp.Length)
				{
					Debug.LogError(string.Format("Column is less than 9 in Line {0} CSVGiftPackageCondition", nLineNum));
				}
				item.nParam6 = Convert.ToInt32(temp[8]);

				if (9 >= temp.Length)
				{
					Debug.LogError(string.Format("Column is less than 10 in Line {0} CSVGiftPackageCondition", nLineNum));
				}
				item.nParam7 = Convert.ToInt32(temp[9]);

				if (10 >= temp.Length)
				{
					Debug.LogError(string.Format("Column is less than 11 in Line {0} CSVGiftPackageCondition", nLineNum));
				}
				item.nParam8 = Convert.ToInt32(temp[10]);

				if (11 >= temp.Length)
				{
					Debug.LogError(string.Format("Column is less than 12 in Line {0} CSVGiftPackageCondition", nLineNum));
				}
				item.nParam9 = Convert.ToInt32(temp[11]);

				if (12 >= temp.Length)
				{
					Debug.LogError(string.Format("Column is less than 13 in Line {0} CSVGiftPackageCondition", nLineNum));
				}
				item.nParam10 = Convert.ToInt32(temp[12]);

				if (13 >= temp.Length)
				{
					Debug.LogError(string.Format("Column is less than 14 in Line {0} CSVGiftPackageCondition", nLineNum));
				}
				item.nParam11 = Convert.ToInt32(temp[13]);

				if (14 >= temp.Length)
				{
					Debug.LogError(string.Format("Column is less than 15 in Line {0} CSVGiftPackageCondition", nLineNum));
				}
				item.nParam12 = Convert.ToInt32(temp[14]);

				// A repeated id is logged, and then Dictionary.Add throws ArgumentException, so
				// parsing stops at the first duplicate while earlier rows remain.
				if (m_kItems.ContainsKey(item.id))
				{
					Debug.LogError(string.Format("The id {0} is duplicated in CSVGiftPackageCondition, line {1}", item.id, nLineNum));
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
			// Any split or conversion error lands here, and only the message is logged. The
			// dictionary keeps every row added before the failing line.
			Debug.LogError("CSVGiftPackageCondition load failed");
			Debug.LogError(err.Message);
			sr.Close();
			sr.Dispose();
		}
		finally
		{
			// mark it is unused, by doing this, its referencecount will decrease
			_asset.Unload();
			// The finally block runs on success and on failure alike. Once the field is cleared, a
			// later IsAssetPreloaded call would request the asset again.
			_asset = null;
		}
	}
	
	/// <summary>
	/// When found, the returned value equals csvid itself, because each item is stored under its
	/// own id column.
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
	
	/// <summary>
	/// Takes arguments, so it sits alongside object.GetType() as an overload instead of replacing
	/// it.
	/// </summary>
	public bool GetType(int csvid, out int nValue)
	{
		Item item = GetItem(csvid);
		if(item == null)
		{
			nValue = 0;
			return false;
		}
		else
		{
			nValue = item.nType;
			return true;
		}
	}
	
	/// <summary>
	/// nValue is 0 both for a missing id and for a row whose column holds 0; only the return value
	/// tells the two apart.
	/// </summary>
	public bool GetHide(int csvid, out int nValue)
	{
		Item item = GetItem(csvid);
		if(item == null)
		{
			nValue = 0;
			return false;
		}
		else
		{
			nValue = item.bHide;
			return true;
		}
	}
	
	/// <summary>
	/// GetParam1 through GetParam12 each read one of the twelve parameter fields, which come from
	/// columns 3 to 14 of the row in order.
	/// </summary>
	public bool GetParam1(int csvid, out int nValue)
	{
		Item item = GetItem(csvid);
		if(item == null)
		{
			nValue = 0;
			return false;
		}
		else
		{
			nValue = item.nParam1;
			return true;
		}
	}
	
	public bool GetParam2(int csvid, out int nValue)
	{
		Item item = GetItem(csvid);
		if(item == null)
		{
			nValue = 0;
			return false;
		}
		else
		{
			nValue = item.nParam2;
			return true;
		}
	}
	
	public bool GetParam3(int csvid, out int nValue)
	{
		Item item = GetItem(csvid);
		if(item == null)
		{
			nValue = 0;
			return false;
		}
		else
		{
			nValue = item.nParam3;
			return true;
		}
	}
	
	public bool GetParam4(int csvid, out int nValue)
	{
		Item item = GetItem(csvid);
		if(item == null)
		{
			nValue = 0;
			return false;
		}
		else
		{
			nValue = item.nParam4;
			return true;
		}
	}
	
	public bool GetParam5(int csvid, out int nValue)
	{
		Item item = GetItem(csvid);
		if(item == null)
		{
			nValue = 0;
			return false;
		}
		else
		{
			nValue = item.nParam5;
			return true;
		}
	}
	
	public bool GetParam6(int csvid, out int nValue)
	{
		Item item = GetItem(csvid);
		if(item == null)
		{
			nValue = 0;
			return false;
		}
		else
		{
			nValue = item.nParam6;
			return true;
		}
	}
	
	public bool GetParam7(int csvid, out int nValue)
	{
		Item item = GetItem(csvid);
		if(item == null)
		{
			nValue = 0;
			return false;
		}
		else
		{
			nValue = item.nParam7;
			return true;
		}
	}
	
	public bool GetParam8(int csvid, out int nValue)
	{
		Item item = GetItem(csvid);
		if(item == null)
		{
			nValue = 0;
			return false;
		}
		else
		{
			nValue = item.nParam8;
			return true;
		}
	}
	
	public bool GetParam9(int csvid, out int nValue)
	{
		Item item = GetItem(csvid);
		if(item == null)
		{
			nValue = 0;
			return false;
		}
		else
		{
			nValue = item.nParam9;
			return true;
		}
	}
	
	public bool GetParam10(int csvid, out int nValue)
	{
		Item item = GetItem(csvid);
		if(item == null)
		{
			nValue = 0;
			return false;
		}
		else
		{
			nValue = item.nParam10;
			return true;
		}
	}
	
	public bool GetParam11(int csvid, out int nValue)
	{
		Item item = GetItem(csvid);
		if(item == null)
		{
			nValue = 0;
			return false;
		}
		else
		{
			nValue = item.nParam11;
			return true;
		}
	}
	
	public bool GetParam12(int csvid, out int nValue)
	{
		Item item = GetItem(csvid);
		if(item == null)
		{
			nValue = 0;
			return false;
		}
		else
		{
			nValue = item.nParam12;
			return true;
		}
	}
}
