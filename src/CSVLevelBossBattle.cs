/*
 * Loads a boss-battle table from a text asset into a dictionary keyed by the first column and
 * serves per-column lookups. A caller first runs IsAssetPreloaded, which loads the asset into the
 * static _asset. The first Instance call then builds the singleton, and its constructor runs
 * InitCSV to transform the bytes, parse each row into an Item and release the asset. Every getter
 * goes through GetItem and reports a missing id by returning false with 0 or an empty string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class CSVLevelBossBattle
{
	private const string ASSET_PATH_NAME = "CSV/CSVLevelBossBattle";

	/// <summary>
	/// Built lazily by Instance and never reset, so the table is parsed at most once per run. A
	/// table left empty by a failed load stays cached.
	/// </summary>
	private static CSVLevelBossBattle ms_kInstance;

	/// <summary>
	/// Shared by IsAssetPreloaded, which fills it, and InitCSV, which reads it and then unloads and
	/// clears it in its finally block.
	/// </summary>
	private static AssetResource _asset;

	/// <summary>
	/// Keyed by Item.id from column 0. Because the field is public, callers can also read or change
	/// entries directly.
	/// </summary>
	public Dictionary<int, CSVLevelBossBattle.Item> m_kItems = new Dictionary<int, CSVLevelBossBattle.Item>();

	/// <summary>
	/// Construction only happens through Instance. The table is filled here, so _asset must already
	/// be loaded when Instance is first called.
	/// </summary>
	private CSVLevelBossBattle()
	{
		this.InitCSV();
	}

	/// <summary>
	/// Returns the cached table. On the first call the constructor parses the asset, so call
	/// IsAssetPreloaded beforehand or the instance stays empty.
	/// </summary>
	public static CSVLevelBossBattle Instance()
	{
		if (CSVLevelBossBattle.ms_kInstance == null)
		{
			CSVLevelBossBattle.ms_kInstance = new CSVLevelBossBattle();
		}
		return CSVLevelBossBattle.ms_kInstance;
	}

	/// <summary>
	/// Loads the asset only when _asset is null, so repeated calls while it is held just recheck
	/// IsLoaded. It returns false both when the loader gives null (after logging) and when the
	/// asset exists but is not loaded yet, so a caller can poll until it is true.
	/// </summary>
	public static bool IsAssetPreloaded()
	{
		if (CSVLevelBossBattle._asset == null)
		{
			CSVLevelBossBattle._asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
			if (CSVLevelBossBattle._asset == null)
			{
				Debug.LogError("CSVLevelBossBattle file is missing, since it is null when IsAssetPreloaded! ");
			}
		}
		return CSVLevelBossBattle._asset != null && CSVLevelBossBattle._asset.IsLoaded;
	}

	/// <summary>
	/// TryGetValue keeps an unknown id to one hash lookup that returns null, instead of throwing
	/// KeyNotFoundException.
	/// </summary>
	public CSVLevelBossBattle.Item GetItem(int nIndex)
	{
		CSVLevelBossBattle.Item result;
		if (this.m_kItems.TryGetValue(nIndex, out result))
		{
			return result;
		}
		return null;
	}

	/// <summary>
	/// Runs once, from the constructor. It transforms the asset's characters, re-encodes them to
	/// UTF-8, reads them line by line, maps columns 0 to 16 into an Item and adds it under its id.
	/// </summary>
	private void InitCSV()
	{
		if (CSVLevelBossBattle._asset == null)
		{
			Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVLevelBossBattle");
			return;
		}
		// This exit and the non-text exit below both come before the try, so the asset is not
		// unloaded and _asset still holds it.
		if (!CSVLevelBossBattle._asset.IsLoaded)
		{
			Debug.LogError(" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
			return;
		}
		// A non-text asset gives null here, and the method returns without logging, leaving the
		// table empty.
		TextAsset textAsset = CSVLevelBossBattle._asset.Asset as TextAsset;
		if (textAsset == null)
		{
			return;
		}
		// The bytes are decoded as UTF-8, then every char other than U+0000 and U+00FF has its low
		// eight bits flipped by XOR with 0xFF. For example 0x41 becomes 0xBE and U+4E00 becomes
		// U+4EFF. The two skipped values are exactly the pair that would swap into each other.
		char[] chars = Encoding.UTF8.GetChars(textAsset.bytes);
		for (int i = 0; i < chars.Length; i++)
		{
			if (chars[i] != '\0' && chars[i] != '\u00ff')
			{
				chars[i] ^= '\u00ff';
			}
		}
		string @string = new string(chars);
		// The transformed text is turned back into UTF-8 bytes so a StreamReader can split it into
		// lines; ReadLine accepts \n, \r or \r\n endings.
		byte[] bytes = Encoding.UTF8.GetBytes(@string);
		MemoryStream stream = new MemoryStream(bytes);
		StreamReader streamReader = null;
		try
		{
			streamReader = new StreamReader(stream, Encoding.UTF8);
			// The first two lines are discarded. The third is split only to count columns, so data
			// rows start at the fourth line.
			streamReader.ReadLine();
			streamReader.ReadLine();
			string text = streamReader.ReadLine();
			string[] array = CSVReader.SplitCsvLine(text);
			int num = array.Length;
			text = streamReader.ReadLine();
			int num2 = 4;
			while (text != null)
			{
				array = CSVReader.SplitCsvLine(text);
				// A width mismatch only logs. The row is still parsed, extra columns are ignored,
				// and a short row fails further down.
				if (array.Length != num)
				{
					Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVLevelBossBattle: {1} != {2}", new object[]
					{
						num2,
						array.Length,
						num
					}));
				}
				CSVLevelBossBattle.Item item = new CSVLevelBossBattle.Item();
				// Each bounds check only logs and does not skip the read after it. A row of 10
				// columns logs at index 10, then array[10] throws IndexOutOfRangeException, which
				// the catch reports; rows added before it stay in m_kItems.
				if (0 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVLevelBossBattle", num2));
				}
				// Convert.ToInt32 throws FormatException for text such as an empty cell or "1.5",
				// and that also ends the load through the catch.
				item.id = Convert.ToInt32(array[0]);
				if (1 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVLevelBossBattle", num2));
				}
				item.nSubLevel1 = Convert.ToInt32(array[1]);
				if (2 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVLevelBossBattle", num2));
				}
				item.nSubLevel2 = Convert.ToInt32(array[2]);
				if (3 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVLevelBossBattle", num2));
				}
				item.nSubLevel3 = Convert.ToInt32(array[3]);
				if (4 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 5 in Line {0} CSVLevelBossBattle", num2));
				}
				item.nSubLevel4 = Convert.ToInt32(array[4]);
				if (5 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 6 in Line {0} CSVLevelBossBattle", num2));
				}
				item.nSubLevel5 = Convert.ToInt32(array[5]);
				if (6 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 7 in Line {0} CSVLevelBossBattle", num2));
				}
				item.nSubCard1 = Convert.ToInt32(array[6]);
				if (7 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 8 in Line {0} CSVLevelBossBattle", num2));
				}
				item.nSubCard2 = Convert.ToInt32(array[7]);
				if (8 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 9 in Line {0} CSVLevelBossBattle", num2));
				}
				item.nSubCard3 = Convert.ToInt32(array[8]);
				if (9 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 10 in Line {0} CSVLevelBossBattle", num2));
				}
				item.nSubCard4 = Convert.ToInt32(array[9]);
				if (10 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 11 in Line {0} CSVLevelBossBattle", num2));
				}
				item.nSubCard5 = Convert.ToInt32(array[10]);
				if (11 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 12 in Line {0} CSVLevelBossBattle", num2));
				}
				item.nGetCardID1 = Convert.ToInt32(array[11]);
				if (12 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 13 in Line {0} CSVLevelBossBattle", num2));
				}
				item.nGetCardID2 = Convert.ToInt32(array[12]);
				if (13 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 14 in Line {0} CSVLevelBossBattle", num2));
				}
				item.nGetCardID3 = Convert.ToInt32(array[13]);
				if (14 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 15 in Line {0} CSVLevelBossBattle", num2));
				}
				item.nGetCardID4 = Convert.ToInt32(array[14]);
				if (15 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 16 in Line {0} CSVLevelBossBattle", num2));
				}
				item.nGetCardID5 = Convert.ToInt32(array[15]);
				if (16 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 17 in Line {0} CSVLevelBossBattle", num2));
				}
				// This is the only string column and the only one trimmed; the integer cells go to
				// Convert.ToInt32 as split.
				item.nBossIcon = array[16].Trim();
				// A duplicate id is logged, and Dictionary.Add then throws ArgumentException. The
				// first row with that id is kept, and the load stops at the duplicate.
				if (this.m_kItems.ContainsKey(item.id))
				{
					Debug.LogError(string.Format("The id {0} is duplicated in CSVLevelBossBattle, line {1}", item.id, num2));
				}
				this.m_kItems.Add(item.id, item);
				text = streamReader.ReadLine();
				num2++;
			}
			streamReader.Close();
			streamReader.Dispose();
		}
		catch (Exception ex)
		{
			// Any exception lands here. Rows parsed before it stay in the table, and only the
			// message is logged.
			Debug.LogError("CSVLevelBossBattle load failed");
			Debug.LogError(ex.Message);
			streamReader.Close();
			streamReader.Dispose();
		}
		finally
		{
			// Runs after success or failure. It releases the asset and clears _asset, so a later
			// IsAssetPreloaded call loads the asset again.
			CSVLevelBossBattle._asset.Unload();
			CSVLevelBossBattle._asset = null;
		}
	}

	/// <summary>
	/// Returns the row's id, which equals csvid whenever the lookup succeeds, or false with 0 for
	/// an unknown id.
	/// </summary>
	public bool Getd(int csvid, out int nValue)
	{
		CSVLevelBossBattle.Item item = this.GetItem(csvid);
		if (item == null)
		{
			nValue = 0;
			return false;
		}
		nValue = item.id;
		return true;
	}

	/// <summary>
	/// Every getter from here on follows one pattern: look up csvid through GetItem, copy one field
	/// and return true, or write 0 and return false. A stored 0 and a missing row both give 0, so
	/// check the return value.
	/// </summary>
	public bool GetSubLevel1(int csvid, out int nValue)
	{
		CSVLevelBossBattle.Item item = this.GetItem(csvid);
		if (item == null)
		{
			nValue = 0;
			return false;
		}
		nValue = item.nSubLevel1;
		return true;
	}

	public bool GetSubLevel2(int csvid, out int nValue)
	{
		CSVLevelBossBattle.Item item = this.GetItem(csvid);
		if (item == null)
		{
			nValue = 0;
			return false;
		}
		nValue = item.nSubLevel2;
		return true;
	}

	public bool GetSubLevel3(int csvid, out int nValue)
	{
		CSVLevelBossBattle.Item item = this.GetItem(csvid);
		if (item == null)
		{
			nValue = 0;
			return false;
		}
		nValue = item.nSubLevel3;
		return true;
	}

	public bool GetSubLevel4(int csvid, out int nValue)
	{
		CSVLevelBossBattle.Item item = this.GetItem(csvid);
		if (item == null)
		{
			nValue = 0;
			return false;
		}
		nValue = item.nSubLevel4;
		return true;
	}

	public bool GetSubLevel5(int csvid, out int nValue)
	{
		CSVLevelBossBattle.Item item = this.GetItem(csvid);
		if (item == null)
		{
			nValue = 0;
			return false;
		}
		nValue = item.nSubLevel5;
		return true;
	}

	public bool GetSubCard1(int csvid, out int nValue)
	{
		CSVLevelBossBattle.Item item = this.GetItem(csvid);
		if (item == null)
		{
			nValue = 0;
			return false;
		}
		nValue = item.nSubCard1;
		return true;
	}

	public bool GetSubCard2(int csvid, out int nValue)
	{
		CSVLevelBossBattle.Item item = this.GetItem(csvid);
		if (item == null)
		{
			nValue = 0;
			return false;
		}
		nValue = item.nSubCard2;
		return true;
	}

	public bool GetSubCard3(int csvid, out int nValue)
	{
		CSVLevelBossBattle.Item item = this.GetItem(csvid);
		if (item == null)
		{
			nValue = 0;
			return false;
		}
		nValue = item.nSubCard3;
		return true;
	}

	public bool GetSubCard4(int csvid, out int nValue)
	{
		CSVLevelBossBattle.Item item = this.GetItem(csvid);
		if (item == null)
		{
			nValue = 0;
			return false;
		}
		nValue = item.nSubCard4;
		return true;
	}

	public bool GetSubCard5(int csvid, out int nValue)
	{
		CSVLevelBossBattle.Item item = this.GetItem(csvid);
		if (item == null)
		{
			nValue = 0;
			return false;
		}
		nValue = item.nSubCard5;
		return true;
	}

	public bool GetGetCardID1(int csvid, out int nValue)
	{
		CSVLevelBossBattle.Item item = this.GetItem(csvid);
		if (item == null)
		{
			nValue = 0;
			return false;
		}
		nValue = item.nGetCardID1;
		return true;
	}

	public bool GetGetCardID2(int csvid, out int nValue)
	{
		CSVLevelBossBattle.Item item = this.GetItem(csvid);
		if (item == null)
		{
			nValue = 0;
			return false;
		}
		nValue = item.nGetCardID2;
		return true;
	}

	public bool GetGetCardID3(int csvid, out int nValue)
	{
		CSVLevelBossBattle.Item item = this.GetItem(csvid);
		if (item == null)
		{
			nValue = 0;
			return false;
		}
		nValue = item.nGetCardID3;
		return true;
	}

	public bool GetGetCardID4(int csvid, out int nValue)
	{
		CSVLevelBossBattle.Item item = this.GetItem(csvid);
		if (item == null)
		{
			nValue = 0;
			return false;
		}
		nValue = item.nGetCardID4;
		return true;
	}

	public bool GetGetCardID5(int csvid, out int nValue)
	{
		CSVLevelBossBattle.Item item = this.GetItem(csvid);
		if (item == null)
		{
			nValue = 0;
			return false;
		}
		nValue = item.nGetCardID5;
		return true;
	}

	/// <summary>
	/// Copies nBossIcon, read from column 16 as text. A missing row gives string.Empty and false.
	/// </summary>
	public bool GetssIcon(int csvid, out string strValue)
	{
		CSVLevelBossBattle.Item item = this.GetItem(csvid);
		if (item == null)
		{
			strValue = string.Empty;
			return false;
		}
		strValue = item.nBossIcon;
		return true;
	}

	/// <summary>
	/// One parsed row, filled in column order 0 to 16. Only nBossIcon holds a string; all the
	/// others are integers.
	/// </summary>
	public class Item
	{
		public int id;

		public int nSubLevel1;

		public int nSubLevel2;

		public int nSubLevel3;

		public int nSubLevel4;

		public int nSubLevel5;

		public int nSubCard1;

		public int nSubCard2;

		public int nSubCard3;

		public int nSubCard4;

		public int nSubCard5;

		public int nGetCardID1;

		public int nGetCardID2;

		public int nGetCardID3;

		public int nGetCardID4;

		public int nGetCardID5;

		public string nBossIcon;
	}
}
