/*
 * Builds an in-memory table of card recommendation rows from a packed CSV asset, keyed by the
 * integer in each row's first column. The required order is IsAssetPreloaded first, then Instance.
 * IsAssetPreloaded stores the asset handle in a static field, and the private constructor called
 * from Instance reads that handle once through InitCSV. InitCSV restores the text, skips two
 * lines, takes the column count from the third, and parses every remaining line into an Item. It
 * then unloads the asset. The Get methods look up one row by id and copy out a single column.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;


public class CSVCardRecommend
{
	const string ASSET_PATH_NAME = "CSV/CSVCardRecommend";

	/// <summary>
	/// One parsed data row, with its six integer columns in file order, columns 0 through 5.
	/// </summary>
	public class Item
	{
		public int id;				//index
		public int nCardId;				//卡牌id
		public int nRecommendId1;				//推荐卡牌1
		public int nRecommendId2;				//推荐卡牌2
		public int nRecommendId3;				//推荐卡牌3
		public int nRecommendId4;				//推荐卡牌4
	}
	
	/// <summary>
	/// Filled only by InitCSV, once per process, because the singleton is never rebuilt; stays
	/// empty if the asset was not ready when Instance first ran.
	/// </summary>
	public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();
	
	private static CSVCardRecommend ms_kInstance;
	
	private CSVCardRecommend()
	{
		InitCSV();
	}

	/// <summary>
	/// Creates the object on the first call only, which is also the only time InitCSV runs; later
	/// calls return the same object even if its table ended up empty.
	/// </summary>
	public static CSVCardRecommend Instance()
	{
		if(ms_kInstance == null)
		{
			ms_kInstance = new CSVCardRecommend();
		}

		return ms_kInstance;		   
	}

	// 只检测文件是否存在，load由系统进行。
	private static AssetResource _asset = null;

	/// <summary>
	/// Must run before the first Instance call, since InitCSV reads _asset; it asks the loader only
	/// while _asset is null and reports true only when a handle exists and is loaded.
	/// </summary>
	public static bool IsAssetPreloaded()
	{
		if (_asset == null)
		{
			_asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
			if (_asset == null)
			{
				Debug.LogError("CSVCardRecommend file is missing, since it is null when IsAssetPreloaded! ");
			}
		}

		return _asset != null && _asset.IsLoaded;
	}

	/// <summary>
	/// Returns null, not an exception, when the id is absent; every Get method relies on that null
	/// to return false.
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
	/// Reads _asset left by IsAssetPreloaded, so if Instance is called first this logs and the
	/// table stays empty for good.
	/// </summary>
	private void InitCSV()
	{

		// This logs and returns, leaving the table empty when _asset is null.
		if (_asset == null)
		{
			Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVCardRecommend");
			return;
		}
		if (!_asset.IsLoaded)
		{
			Debug.LogError(" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");

			//CSVCardRecommend 在失败的时候，跳出函数。
			return;
		}

		// Returning here happens before the try block, so the finally does not run and _asset
		// keeps its handle.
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
			// Characters 0 and 0xFF are left as they are; any other char has its low eight bits
			// flipped, for example 0x41 becomes 0xBE, and applying the same step twice restores
			// it.
			if (chars[i]==0xFF || chars[i]==0)
				continue;
			chars[i] = (char)(chars[i]^0xFF);
		}
		// 再从char转换成byte
		string data = new string(chars);
		// The transformed chars are encoded back to UTF-8 bytes so StreamReader can split them
		// into lines.
		byte[] byteData = System.Text.Encoding.UTF8.GetBytes(data);
		MemoryStream ms = new MemoryStream(byteData);
		StreamReader readerData = null;
		try {
			readerData = new StreamReader(ms, System.Text.Encoding.UTF8);

			// The first two lines are skipped, and the third only supplies the expected column
			// count.
			readerData.ReadLine();
			readerData.ReadLine();

			string line = readerData.ReadLine();
			string[] comment = CSVReader.SplitCsvLine(line);
			int num = comment.Length;

			line = readerData.ReadLine();
			int index = 4;
			while (line != null)
			{
				string[] lines = CSVReader.SplitCsvLine(line);
				// A column-count mismatch is only logged; the row is still parsed with whatever
				// columns it has.
				if (lines.Length != num)
					Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVCardRecommend: {1} != {2}", index, lines.Length, num));

				Item item = new Item();
				
				if (0 >= lines.Length)
				{
					Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVCardRecommend",index));
				}
				// For a short row the check above only logs, then the index throws; that
				// exception, or a FormatException from non-numeric text, jumps to the catch, ends
				// the load and keeps the rows added so far.
				item.id = System.Convert.ToInt32(lines[0]);
				if (1 >= lines.Length)
				{
					Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVCardRecommend",index));
				}
				item.nCardId = System.Convert.ToInt32(lines[1]);
				if (2 >= lines.Length)
				{
					Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVCardRecommend",index));
				}
				item.nRecommendId1 = System.Convert.ToInt32(lines[2]);
				if (3 >= lines.Length)
				{
					Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVCardRecommend",index));
				}
				item.nRecommendId2 = System.Convert.ToInt32(lines[3]);
				if (4 >= lines.Length)
				{
					Debug.LogError(string.Format("Column is less than 5 in Line {0} CSVCardRecommend",index));
				}
				item.nRecommendId3 = System.Convert.ToInt32(lines[4]);
				if (5 >= lines.Length)
				{
					Debug.LogError(string.Format("Column is less than 6 in Line {0} CSVCardRecommend",index));
				}
				item.nRecommendId4 = System.Convert.ToInt32(lines[5]);
				
				// A duplicate id is logged, then Add throws, which also ends the load at this row.
				if(m_kItems.ContainsKey(item.id))
				{
					Debug.LogError(string.Format("The id {0} is duplicated in CSVCardRecommend, line {1}", item.id, index));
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
			Debug.LogError("CSVCardRecommend load failed");
			Debug.LogError(e.Message);
			readerData.Close();
			readerData.Dispose();
		}
		finally
		{
			// Runs after both success and failure, so the asset is released after one parse and
			// IsAssetPreloaded would have to fetch it again.
			_asset.Unload();
			_asset = null;
		}
		return;
	}


	/// <summary>  
	/// 根据主键索引获取cardrecommend对象  
	/// </summary>  
	/// <param name="csvid">csvid，数据类型int，在xml中对应的字段是<Index>索引</Index>。</param>
	/// <param name="nValue">0数据类型int，在xml中对应的字段是<Index>索引</Index></param>
	/// <returns>bool, 成功返回true, 否则返回false</returns>  
	public bool Getd(int csvid, out int nValue)
	{
		// On success nValue is the row's own id, which equals csvid, so Getd(12, out v) gives true
		// and 12 when row 12 exists.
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
	/// 根据主键索引获取cardrecommend对象  
	/// </summary>  
	/// <param name="csvid">csvid，数据类型int，在xml中对应的字段是<CardId>卡牌id</CardId>。</param>
	/// <param name="nValue">0数据类型int，在xml中对应的字段是<CardId>卡牌id</CardId></param>
	/// <returns>bool, 成功返回true, 否则返回false</returns>  
	public bool GetCardId(int csvid, out int nValue)
	{
		// Each column getter follows the same pattern: it returns false with 0 for an unknown id,
		// otherwise true with that column.
		Item kItem = GetItem(csvid);
		if (kItem == null)
		{
			nValue = 0;
			return false;
		}
		nValue = kItem.nCardId;
		return true;
		
	}

	/// <summary>  
	/// 根据主键索引获取cardrecommend对象  
	/// </summary>  
	/// <param name="csvid">csvid，数据类型int，在xml中对应的字段是<RecommendId1>推荐卡牌1</RecommendId1>。</param>
	/// <param name="nValue">0数据类型int，在xml中对应的字段是<RecommendId1>推荐卡牌1</RecommendId1></param>
	/// <returns>bool, 成功返回true, 否则返回false</returns>  
	public bool GetRecommendId1(int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if (kItem == null)
		{
			nValue = 0;
			return false;
		}
		nValue = kItem.nRecommendId1;
		return true;
		
	}

	/// <summary>  
	/// 根据主键索引获取cardrecommend对象  
	/// </summary>  
	/// <param name="csvid">csvid，数据类型int，在xml中对应的字段是<RecommendId2>推荐卡牌2</RecommendId2>。</param>
	/// <param name="nValue">0数据类型int，在xml中对应的字段是<RecommendId2>推荐卡牌2</RecommendId2></param>
	/// <returns>bool, 成功返回true, 否则返回false</returns>  
	public bool GetRecommendId2(int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if (kItem == null)
		{
			nValue = 0;
			return false;
		}
		nValue = kItem.nRecommendId2;
		return true;
		
	}

	/// <summary>  
	/// 根据主键索引获取cardrecommend对象  
	/// </summary>  
	/// <param name="csvid">csvid，数据类型int，在xml中对应的字段是<RecommendId3>推荐卡牌3</RecommendId3>。</param>
	/// <param name="nValue">0数据类型int，在xml中对应的字段是<RecommendId3>推荐卡牌3</RecommendId3></param>
	/// <returns>bool, 成功返回true, 否则返回false</returns>  
	public bool GetRecommendId3(int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if (kItem == null)
		{
			nValue = 0;
			return false;
		}
		nValue = kItem.nRecommendId3;
		return true;
		
	}

	/// <summary>  
	/// 根据主键索引获取cardrecommend对象  
	/// </summary>  
	/// <param name="csvid">csvid，数据类型int，在xml中对应的字段是<RecommendId4>推荐卡牌4</RecommendId4>。</param>
	/// <param name="nValue">0数据类型int，在xml中对应的字段是<RecommendId4>推荐卡牌4</RecommendId4></param>
	/// <returns>bool, 成功返回true, 否则返回false</returns>  
	public bool GetRecommendId4(int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if (kItem == null)
		{
			nValue = 0;
			return false;
		}
		nValue = kItem.nRecommendId4;
		return true;
		
	}
	
}
