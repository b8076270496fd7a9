/*
 * Parses the card style bonus table from a packed CSV asset into rows keyed by integer id, each
 * with a trimmed style name and three integer bonus columns. The static handle set by
 * IsAssetPreloaded must exist before the first Instance call, whose constructor runs InitCSV
 * exactly once. InitCSV restores the text, skips two lines, counts the columns in the third, and
 * adds one Item per remaining line. It logs row problems, stops at the first exception, and always
 * unloads the asset afterwards. Getter methods map an id to one column, returning false with a
 * default when the id is absent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;


public class CSVCardStyleBonus
{
	const string ASSET_PATH_NAME = "CSV/CSVCardStyleBonus";

	/// <summary>
	/// One row: column 0 is id, column 1 the trimmed name, columns 2 to 4 the three ints.
	/// </summary>
	public class Item
	{
		public int id;				//key
		public string strStyleName;				//加成类别
		public int nWuliBonus;				//步数军功加成
		public int nZhiliBonus;				//法术军功加成
		public int nBingliBonus;				//兵力加成
	}
	
	/// <summary>
	/// Rows survive for the life of the singleton; nothing here clears or reloads them.
	/// </summary>
	public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();
	
	private static CSVCardStyleBonus ms_kInstance;
	
	private CSVCardStyleBonus()
	{
		InitCSV();
	}

	/// <summary>
	/// The first caller triggers parsing; every later caller shares the result.
	/// </summary>
	public static CSVCardStyleBonus Instance()
	{
		if(ms_kInstance == null)
		{
			ms_kInstance = new CSVCardStyleBonus();
		}

		return ms_kInstance;		   
	}

	// 只检测文件是否存在，load由系统进行。
	private static AssetResource _asset = null;

	/// <summary>
	/// Caches the loader's handle in _asset until InitCSV clears it; logs when the loader returns
	/// null.
	/// </summary>
	public static bool IsAssetPreloaded()
	{
		if (_asset == null)
		{
			_asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
			if (_asset == null)
			{
				Debug.LogError("CSVCardStyleBonus file is missing, since it is null when IsAssetPreloaded! ");
			}
		}

		return _asset != null && _asset.IsLoaded;
	}

	/// <summary>
	/// Dictionary lookup that maps a missing key to null.
	/// </summary>
	public Item GetItem(int nIndex)
	{
		Item kItem;
		if(m_kItems.TryGetValue(nIndex, out kItem))
		{
			return kItem;
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Three early exits, null handle, unloaded handle or non-text asset, all leave the table
	/// empty.
	/// </summary>
	private void InitCSV()
	{

		// This logs and returns, leaving the table empty when _asset is null.
		if (_asset == null)
		{
			Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVCardStyleBonus");
			return;
		}
		if (!_asset.IsLoaded)
		{
			Debug.LogError(" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");

			//CSVCardStyleBonus 在失败的时候，跳出函数。
			return;
		}

		TextAsset asset = _asset.Asset as TextAsset;
		if (asset == null)
		{
			return;
		}

		// decrypt xor
		// 将byte转成char，这里使用UTF8的形式因此不能直接xor
		char[] chars = System.Text.Encoding.UTF8.GetChars(asset.bytes);
		// xor
		for(int i=0; i<chars.Length; i++)
		{
			// Example: a char 0x30 becomes 0xCF and a char 0xCF becomes 0x30, while 0 and 0xFF
			// pass through unchanged.
			if (chars[i]==0xFF || chars[i]==0)
				continue;
			chars[i] = (char)(chars[i]^0xFF);
		}
		// 再从char转换成byte
		string data = new string(chars);
		byte[] byteData = System.Text.Encoding.UTF8.GetBytes(data);
		MemoryStream ms = new MemoryStream(byteData);
		StreamReader readerData = null;
		try {
			readerData = new StreamReader(ms, System.Text.Encoding.UTF8);

			readerData.ReadLine();
			readerData.ReadLine();

			// Expected column count comes from this third line; for this table's layout, data rows
			// need five fields.
			string line = readerData.ReadLine();
			string[] comment = CSVReader.SplitCsvLine(line);
			int num = comment.Length;

			line = readerData.ReadLine();
			int index = 4;
			while (line != null)
			{
				string[] lines = CSVReader.SplitCsvLine(line);
				if (lines.Length != num)
					Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVCardStyleBonus: {1} != {2}", index, lines.Length, num));

				Item item = new Item();
				
				// These checks log but do not skip, so a row with fewer than five fields still
				// reaches an out-of-range index and falls into the catch.
				if (0 >= lines.Length)
				{
					Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVCardStyleBonus",index));
				}
				item.id = System.Convert.ToInt32(lines[0]);
				if (1 >= lines.Length)
				{
					Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVCardStyleBonus",index));
				}
				item.strStyleName = lines[1].Trim();
				if (2 >= lines.Length)
				{
					Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVCardStyleBonus",index));
				}
				item.nWuliBonus = System.Convert.ToInt32(lines[2]);
				if (3 >= lines.Length)
				{
					Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVCardStyleBonus",index));
				}
				item.nZhiliBonus = System.Convert.ToInt32(lines[3]);
				if (4 >= lines.Length)
				{
					Debug.LogError(string.Format("Column is less than 5 in Line {0} CSVCardStyleBonus",index));
				}
				// After column 4 any extra fields are ignored; only the earlier count check
				// reports them.
				item.nBingliBonus = System.Convert.ToInt32(lines[4]);
				
				// Duplicate ids are logged here, and Add then throws, which ends parsing.
				if(m_kItems.ContainsKey(item.id))
				{
					Debug.LogError(string.Format("The id {0} is duplicated in CSVCardStyleBonus, line {1}", item.id, index));
				}
				m_kItems.Add(item.id, item);

				line = readerData.ReadLine();
				index++;
			}
				
			readerData.Close();
			readerData.Dispose();
		}
		catch (Exception e)
		{
			Debug.LogError("CSVCardStyleBonus load failed");
			Debug.LogError(e.Message);
			readerData.Close();
			readerData.Dispose();
		}
		finally
		{
			// The handle is unloaded and cleared in every outcome of the try, so the asset is
			// parsed only once.
			_asset.Unload();
			_asset = null;
		}
		return;
	}


	/// <summary>  
	/// 根据主键索引获取cardstylebonus对象  
	/// </summary>  
	/// <param name="csvid">csvid，数据类型int，在xml中对应的字段是<key></key>。</param>
	/// <param name="nValue">1数据类型int，在xml中对应的字段是<key></key></param>
	/// <returns>bool, 成功返回true, 否则返回false</returns>  
	public bool Getd(int csvid, out int nValue)
	{
		// Returns the stored id, so a successful call just echoes csvid back.
		Item kItem = GetItem(csvid);
		if (kItem == null)
		{
			nValue = 0;
			return false;
		}
		nValue = kItem.id;
		return true;
		
	}

	/// <summary>  
	/// 根据主键索引获取cardstylebonus对象  
	/// </summary>  
	/// <param name="csvid">csvid，数据类型int，在xml中对应的字段是<key></key>。</param>
	/// <param name="strValue">加成类别数据类型string，在xml中对应的字段是<key></key></param>
	/// <returns>bool, 成功返回true, 否则返回false</returns>  
	public bool GetStyleName(int csvid, out string strValue)
	{
		// A missing row gives string.Empty with false.
		Item kItem = GetItem(csvid);
		if (kItem == null)
		{
			strValue = string.Empty;
			return false;
		}
		strValue = kItem.strStyleName;
		return true;
		
	}

	/// <summary>  
	/// 根据主键索引获取cardstylebonus对象  
	/// </summary>  
	/// <param name="csvid">csvid，数据类型int，在xml中对应的字段是<key></key>。</param>
	/// <param name="nValue">步数军功加成数据类型int，在xml中对应的字段是<key></key></param>
	/// <returns>bool, 成功返回true, 否则返回false</returns>  
	public bool GetWuliBonus(int csvid, out int nValue)
	{
		// Each bonus getter returns the raw parsed int; a missing row gives 0 with false, so 0
		// alone does not show that the id is absent.
		Item kItem = GetItem(csvid);
		if (kItem == null)
		{
			nValue = 0;
			return false;
		}
		nValue = kItem.nWuliBonus;
		return true;
		
	}

	/// <summary>  
	/// 根据主键索引获取cardstylebonus对象  
	/// </summary>  
	/// <param name="csvid">csvid，数据类型int，在xml中对应的字段是<key></key>。</param>
	/// <param name="nValue">法术军功加成数据类型int，在xml中对应的字段是<key></key></param>
	/// <returns>bool, 成功返回true, 否则返回false</returns>  
	public bool GetZhiliBonus(int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if (kItem == null)
		{
			nValue = 0;
			return false;
		}
		nValue = kItem.nZhiliBonus;
		return true;
		
	}

	/// <summary>  
	/// 根据主键索引获取cardstylebonus对象  
	/// </summary>  
	/// <param name="csvid">csvid，数据类型int，在xml中对应的字段是<key></key>。</param>
	/// <param name="nValue">兵力加成数据类型int，在xml中对应的字段是<key></key></param>
	/// <returns>bool, 成功返回true, 否则返回false</returns>  
	public bool GetBingliBonus(int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if (kItem == null)
		{
			nValue = 0;
			return false;
		}
		nValue = kItem.nBingliBonus;
		return true;
		
	}
	
}
