/*
 * Loads the card shop display-order table from a packed CSV asset into a dictionary keyed by the
 * first column. It has the same lifecycle as the other CSV tables: IsAssetPreloaded caches the
 * asset handle statically, and the first Instance call parses it once and then unloads it. Each
 * row holds an int id, a trimmed texture string, an int five-draw flag and a trimmed order string.
 * The getters read one column by id and signal a missing id with false.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;


public class CSVCardShopShowOrder
{
	const string ASSET_PATH_NAME = "CSV/CSVCardShopShowOrder";

	/// <summary>
	/// One row; the string columns are stored trimmed and the int columns are parsed with
	/// Convert.ToInt32.
	/// </summary>
	public class Item
	{
		public int id;				//key
		public string strTex;				//贴图ID
		public int nFiveLot;				//是否在五连抽卡池
		public string strOrder;				//正正排序-倒倒排序
	}
	
	/// <summary>
	/// Keyed by column 0; written only during the single InitCSV run.
	/// </summary>
	public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();
	
	private static CSVCardShopShowOrder ms_kInstance;
	
	private CSVCardShopShowOrder()
	{
		InitCSV();
	}

	/// <summary>
	/// Lazy singleton; construction, and so parsing, happens on the first call only.
	/// </summary>
	public static CSVCardShopShowOrder Instance()
	{
		if(ms_kInstance == null)
		{
			ms_kInstance = new CSVCardShopShowOrder();
		}

		return ms_kInstance;		   
	}

	// 只检测文件是否存在，load由系统进行。
	private static AssetResource _asset = null;

	/// <summary>
	/// Call before Instance; returns true only when the loader produced a handle and that handle
	/// reports IsLoaded.
	/// </summary>
	public static bool IsAssetPreloaded()
	{
		if (_asset == null)
		{
			_asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
			if (_asset == null)
			{
				Debug.LogError("CSVCardShopShowOrder file is missing, since it is null when IsAssetPreloaded! ");
			}
		}

		return _asset != null && _asset.IsLoaded;
	}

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
	/// If _asset is still null because IsAssetPreloaded was never called, the instance keeps an
	/// empty table.
	/// </summary>
	private void InitCSV()
	{

		// This logs and returns, leaving the table empty when _asset is null.
		if (_asset == null)
		{
			Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVCardShopShowOrder");
			return;
		}
		if (!_asset.IsLoaded)
		{
			Debug.LogError(" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");

			//CSVCardShopShowOrder 在失败的时候，跳出函数。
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
			// Leaves 0 and 0xFF alone and XORs every other UTF-16 char with 0xFF; the comment
			// above notes why this is done on chars rather than raw bytes.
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

			// The third line's field count becomes the column count that each data row is compared
			// against.
			string line = readerData.ReadLine();
			string[] comment = CSVReader.SplitCsvLine(line);
			int num = comment.Length;

			line = readerData.ReadLine();
			// Starts at 4 because three lines were already consumed; it only labels log output.
			int index = 4;
			while (line != null)
			{
				string[] lines = CSVReader.SplitCsvLine(line);
				if (lines.Length != num)
					Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVCardShopShowOrder: {1} != {2}", index, lines.Length, num));

				Item item = new Item();
				
				if (0 >= lines.Length)
				{
					Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVCardShopShowOrder",index));
				}
				item.id = System.Convert.ToInt32(lines[0]);
				if (1 >= lines.Length)
				{
					Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVCardShopShowOrder",index));
				}
				// Trimmed so padding around the texture string is not stored.
				item.strTex = lines[1].Trim();
				if (2 >= lines.Length)
				{
					Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVCardShopShowOrder",index));
				}
				// Parsed as a plain int with no range check; empty or non-numeric text throws and
				// ends the load in the catch.
				item.nFiveLot = System.Convert.ToInt32(lines[2]);
				if (3 >= lines.Length)
				{
					Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVCardShopShowOrder",index));
				}
				item.strOrder = lines[3].Trim();
				
				// A repeated id is logged, and Add then throws, so rows after it are not loaded.
				if(m_kItems.ContainsKey(item.id))
				{
					Debug.LogError(string.Format("The id {0} is duplicated in CSVCardShopShowOrder, line {1}", item.id, index));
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
			Debug.LogError("CSVCardShopShowOrder load failed");
			Debug.LogError(e.Message);
			readerData.Close();
			readerData.Dispose();
		}
		finally
		{
			// Unloads the asset whether parsing finished or failed.
			_asset.Unload();
			_asset = null;
		}
		return;
	}


	/// <summary>  
	/// 根据主键索引获取cardshopshoworder对象  
	/// </summary>  
	/// <param name="csvid">csvid，数据类型int，在xml中对应的字段是<Index>索引</Index>。</param>
	/// <param name="nValue">0数据类型int，在xml中对应的字段是<Index>索引</Index></param>
	/// <returns>bool, 成功返回true, 否则返回false</returns>  
	public bool Getd(int csvid, out int nValue)
	{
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
	/// 根据主键索引获取cardshopshoworder对象  
	/// </summary>  
	/// <param name="csvid">csvid，数据类型int，在xml中对应的字段是<key>贴图ID</key>。</param>
	/// <param name="strValue">空数据类型string，在xml中对应的字段是<key>贴图ID</key></param>
	/// <returns>bool, 成功返回true, 否则返回false</returns>  
	public bool GetTex(int csvid, out string strValue)
	{
		// A missing id yields string.Empty and false; a row that exists but has an empty cell
		// yields string.Empty and true, so check the return value rather than the string.
		Item kItem = GetItem(csvid);
		if (kItem == null)
		{
			strValue = string.Empty;
			return false;
		}
		strValue = kItem.strTex;
		return true;
		
	}

	/// <summary>  
	/// 根据主键索引获取cardshopshoworder对象  
	/// </summary>  
	/// <param name="csvid">csvid，数据类型int，在xml中对应的字段是<key>是否在五连抽卡池</key>。</param>
	/// <param name="nValue">1数据类型int，在xml中对应的字段是<key>是否在五连抽卡池</key></param>
	/// <returns>bool, 成功返回true, 否则返回false</returns>  
	public bool GetFiveLot(int csvid, out int nValue)
	{
		// Returns the parsed int as stored, with 0 and false for an unknown id.
		Item kItem = GetItem(csvid);
		if (kItem == null)
		{
			nValue = 0;
			return false;
		}
		nValue = kItem.nFiveLot;
		return true;
		
	}

	/// <summary>  
	/// 根据主键索引获取cardshopshoworder对象  
	/// </summary>  
	/// <param name="csvid">csvid，数据类型int，在xml中对应的字段是<key>正正排序-倒倒排序</key>。</param>
	/// <param name="strValue">空数据类型string，在xml中对应的字段是<key>正正排序-倒倒排序</key></param>
	/// <returns>bool, 成功返回true, 否则返回false</returns>  
	public bool GetOrder(int csvid, out string strValue)
	{
		Item kItem = GetItem(csvid);
		if (kItem == null)
		{
			strValue = string.Empty;
			return false;
		}
		strValue = kItem.strOrder;
		return true;
		
	}
	
}
