/*
 * Loads a warrior table from a text asset into a dictionary keyed by column 0 and exposes one
 * lookup per column. IsAssetPreloaded must load the static _asset before the first Instance call,
 * because the private constructor runs InitCSV at once. InitCSV flips the characters of the file,
 * parses rows of 22 columns into Item objects and then unloads the asset. Integer, float and
 * string columns are parsed in different ways, and each getter reports an unknown id by returning
 * false with 0, 0f or string.Empty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public class CSVLevelWarriors
{
	private const string ASSET_PATH_NAME = "CSV/CSVLevelWarriors";

	/// <summary>
	/// Created on the first Instance call and kept for the rest of the run. A load that found no
	/// asset leaves an empty table cached here.
	/// </summary>
	private static CSVLevelWarriors ms_kInstance;

	/// <summary>
	/// Loaded by IsAssetPreloaded and consumed by InitCSV, whose finally block unloads it and sets
	/// it back to null.
	/// </summary>
	private static AssetResource _asset;

	/// <summary>
	/// Rows keyed by Item.id. The field is public, so code outside this class can add or replace
	/// rows after loading.
	/// </summary>
	public Dictionary<int, CSVLevelWarriors.Item> m_kItems = new Dictionary<int, CSVLevelWarriors.Item>();

	/// <summary>
	/// Private, so only Instance can construct it. The parse runs here, so _asset must already be
	/// loaded at that moment.
	/// </summary>
	private CSVLevelWarriors()
	{
		this.InitCSV();
	}

	/// <summary>
	/// Lazily creates the singleton. Calling it before IsAssetPreloaded has loaded the asset gives
	/// a permanently empty table.
	/// </summary>
	public static CSVLevelWarriors Instance()
	{
		if (CSVLevelWarriors.ms_kInstance == null)
		{
			CSVLevelWarriors.ms_kInstance = new CSVLevelWarriors();
		}
		return CSVLevelWarriors.ms_kInstance;
	}

	/// <summary>
	/// Asks the loader only while _asset is null, so later calls just report IsLoaded on the held
	/// asset. It is false for a missing file, which is logged, and for an asset that has not
	/// finished loading.
	/// </summary>
	public static bool IsAssetPreloaded()
	{
		if (CSVLevelWarriors._asset == null)
		{
			CSVLevelWarriors._asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
			if (CSVLevelWarriors._asset == null)
			{
				Debug.LogError("CSVLevelWarriors file is missing, since it is null when IsAssetPreloaded! ");
			}
		}
		return CSVLevelWarriors._asset != null && CSVLevelWarriors._asset.IsLoaded;
	}

	/// <summary>
	/// An unknown id returns null instead of throwing; every typed getter below relies on that null
	/// check.
	/// </summary>
	public CSVLevelWarriors.Item GetItem(int nIndex)
	{
		CSVLevelWarriors.Item result;
		if (this.m_kItems.TryGetValue(nIndex, out result))
		{
			return result;
		}
		return null;
	}

	/// <summary>
	/// Runs once, from the constructor. Early exits before the try leave the table empty. Inside
	/// the try, each data row becomes one Item, and any exception stops the loop but keeps the rows
	/// already added.
	/// </summary>
	private void InitCSV()
	{
		if (CSVLevelWarriors._asset == null)
		{
			Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVLevelWarriors");
			return;
		}
		// Both this exit and the non-text one below happen before the try, so the finally does not
		// run and the asset stays held in _asset.
		if (!CSVLevelWarriors._asset.IsLoaded)
		{
			Debug.LogError(" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
			return;
		}
		// An asset that is not a TextAsset gives null, and the method returns silently with no
		// rows.
		TextAsset textAsset = CSVLevelWarriors._asset.Asset as TextAsset;
		if (textAsset == null)
		{
			return;
		}
		// After UTF-8 decoding, each char except U+0000 and U+00FF is XORed with 0xFF, flipping
		// only its low eight bits. For example 'a' (0x61) becomes 0x9E. The skipped pair are the
		// two values that would turn into each other.
		char[] chars = Encoding.UTF8.GetChars(textAsset.bytes);
		for (int i = 0; i < chars.Length; i++)
		{
			if (chars[i] != '\0' && chars[i] != '\u00ff')
			{
				chars[i] ^= '\u00ff';
			}
		}
		string @string = new string(chars);
		// Re-encoding the flipped characters as UTF-8 gives the byte stream that StreamReader
		// reads, so its line breaks are the flipped ones.
		byte[] bytes = Encoding.UTF8.GetBytes(@string);
		MemoryStream stream = new MemoryStream(bytes);
		StreamReader streamReader = null;
		try
		{
			streamReader = new StreamReader(stream, Encoding.UTF8);
			// Two leading lines are skipped. The third fixes the expected column count num, and
			// the fourth is the first data row.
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
				// Logged only. Parsing goes on, so surplus columns are ignored and a short row
				// throws at its first missing index.
				if (array.Length != num)
				{
					Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVLevelWarriors: {1} != {2}", new object[]
					{
						num2,
						array.Length,
						num
					}));
				}
				CSVLevelWarriors.Item item = new CSVLevelWarriors.Item();
				// The column checks log and then index anyway. With 9 columns, index 9 logs and
				// then array[9] throws IndexOutOfRangeException, so the catch ends the load.
				if (0 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVLevelWarriors", num2));
				}
				// Integer columns go through Convert.ToInt32, which follows the current culture,
				// while the float columns below use the invariant culture.
				item.id = Convert.ToInt32(array[0]);
				if (1 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVLevelWarriors", num2));
				}
				item.nType = Convert.ToInt32(array[1]);
				if (2 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVLevelWarriors", num2));
				}
				// Columns 2, 3 and 17 to 21 are strings and are trimmed of surrounding whitespace;
				// a cell made only of spaces becomes an empty string.
				item.strTypeName = array[2].Trim();
				if (3 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVLevelWarriors", num2));
				}
				item.strName = array[3].Trim();
				if (4 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 5 in Line {0} CSVLevelWarriors", num2));
				}
				item.nCountry = Convert.ToInt32(array[4]);
				if (5 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 6 in Line {0} CSVLevelWarriors", num2));
				}
				item.nQuality = Convert.ToInt32(array[5]);
				if (6 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 7 in Line {0} CSVLevelWarriors", num2));
				}
				item.nCardLevel = Convert.ToInt32(array[6]);
				if (7 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 8 in Line {0} CSVLevelWarriors", num2));
				}
				item.nLevel = Convert.ToInt32(array[7]);
				if (8 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 9 in Line {0} CSVLevelWarriors", num2));
				}
				// float.Parse uses the invariant culture. A data file written with '.' decimals
				// therefore parses the same on every device locale. A bad value throws and
				// ends the load.
				item.fForce = float.Parse(array[8], CultureInfo.InvariantCulture);
				if (9 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 10 in Line {0} CSVLevelWarriors", num2));
				}
				item.fIntelligence = float.Parse(array[9], CultureInfo.InvariantCulture);
				if (10 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 11 in Line {0} CSVLevelWarriors", num2));
				}
				item.fTroops = float.Parse(array[10], CultureInfo.InvariantCulture);
				if (11 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 12 in Line {0} CSVLevelWarriors", num2));
				}
				item.fMoral = float.Parse(array[11], CultureInfo.InvariantCulture);
				if (12 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 13 in Line {0} CSVLevelWarriors", num2));
				}
				item.nSkill = Convert.ToInt32(array[12]);
				if (13 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 14 in Line {0} CSVLevelWarriors", num2));
				}
				item.nPassiveSkill1 = Convert.ToInt32(array[13]);
				if (14 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 15 in Line {0} CSVLevelWarriors", num2));
				}
				item.nPassiveSkill2 = Convert.ToInt32(array[14]);
				if (15 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 16 in Line {0} CSVLevelWarriors", num2));
				}
				item.nPassiveSkill3 = Convert.ToInt32(array[15]);
				if (16 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 17 in Line {0} CSVLevelWarriors", num2));
				}
				item.nGender = Convert.ToInt32(array[16]);
				if (17 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 18 in Line {0} CSVLevelWarriors", num2));
				}
				item.strAtlas = array[17].Trim();
				if (18 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 19 in Line {0} CSVLevelWarriors", num2));
				}
				item.strSprite = array[18].Trim();
				if (19 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 20 in Line {0} CSVLevelWarriors", num2));
				}
				item.strCard = array[19].Trim();
				if (20 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 21 in Line {0} CSVLevelWarriors", num2));
				}
				item.strSkillVoice = array[20].Trim();
				if (21 >= array.Length)
				{
					Debug.LogError(string.Format("Column is less than 22 in Line {0} CSVLevelWarriors", num2));
				}
				item.strDeathVoice = array[21].Trim();
				// A repeated id is logged, then Add throws ArgumentException. The earlier row
				// stays, and no later rows are read.
				if (this.m_kItems.ContainsKey(item.id))
				{
					Debug.LogError(string.Format("The id {0} is duplicated in CSVLevelWarriors, line {1}", item.id, num2));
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
			// Reached from any parse or lookup failure. Rows added before the failing line remain
			// in m_kItems.
			Debug.LogError("CSVLevelWarriors load failed");
			Debug.LogError(ex.Message);
			streamReader.Close();
			streamReader.Dispose();
		}
		finally
		{
			// Runs in every case once the try is entered, releasing the asset so a later
			// IsAssetPreloaded call loads it afresh.
			CSVLevelWarriors._asset.Unload();
			CSVLevelWarriors._asset = null;
		}
	}

	/// <summary>
	/// The value written is the row's own id, so on success it equals csvid. Its use is as a
	/// presence check that returns true or false.
	/// </summary>
	public bool Getd(int csvid, out int nValue)
	{
		CSVLevelWarriors.Item item = this.GetItem(csvid);
		if (item == null)
		{
			nValue = 0;
			return false;
		}
		nValue = item.id;
		return true;
	}

	/// <summary>
	/// An overload of object.GetType with a different signature, so a call to GetType() with no
	/// arguments still returns the runtime type.
	/// </summary>
	public bool GetType(int csvid, out int nValue)
	{
		CSVLevelWarriors.Item item = this.GetItem(csvid);
		if (item == null)
		{
			nValue = 0;
			return false;
		}
		nValue = item.nType;
		return true;
	}

	/// <summary>
	/// String getters write string.Empty on a miss. A present row whose cell was blank also gives
	/// an empty string, but returns true.
	/// </summary>
	public bool GetTypeName(int csvid, out string strValue)
	{
		CSVLevelWarriors.Item item = this.GetItem(csvid);
		if (item == null)
		{
			strValue = string.Empty;
			return false;
		}
		strValue = item.strTypeName;
		return true;
	}

	public bool GetName(int csvid, out string strValue)
	{
		CSVLevelWarriors.Item item = this.GetItem(csvid);
		if (item == null)
		{
			strValue = string.Empty;
			return false;
		}
		strValue = item.strName;
		return true;
	}

	public bool GetCountry(int csvid, out int nValue)
	{
		CSVLevelWarriors.Item item = this.GetItem(csvid);
		if (item == null)
		{
			nValue = 0;
			return false;
		}
		nValue = item.nCountry;
		return true;
	}

	public bool GetQuality(int csvid, out int nValue)
	{
		CSVLevelWarriors.Item item = this.GetItem(csvid);
		if (item == null)
		{
			nValue = 0;
			return false;
		}
		nValue = item.nQuality;
		return true;
	}

	public bool GetCardLevel(int csvid, out int nValue)
	{
		CSVLevelWarriors.Item item = this.GetItem(csvid);
		if (item == null)
		{
			nValue = 0;
			return false;
		}
		nValue = item.nCardLevel;
		return true;
	}

	public bool GetLevel(int csvid, out int nValue)
	{
		CSVLevelWarriors.Item item = this.GetItem(csvid);
		if (item == null)
		{
			nValue = 0;
			return false;
		}
		nValue = item.nLevel;
		return true;
	}

	/// <summary>
	/// Float getters write 0f on a miss. Since a row can also store 0, only the bool tells the two
	/// apart.
	/// </summary>
	public bool GetForce(int csvid, out float fValue)
	{
		CSVLevelWarriors.Item item = this.GetItem(csvid);
		if (item == null)
		{
			fValue = 0f;
			return false;
		}
		fValue = item.fForce;
		return true;
	}

	public bool GetIntelligence(int csvid, out float fValue)
	{
		CSVLevelWarriors.Item item = this.GetItem(csvid);
		if (item == null)
		{
			fValue = 0f;
			return false;
		}
		fValue = item.fIntelligence;
		return true;
	}

	public bool GetTroops(int csvid, out float fValue)
	{
		CSVLevelWarriors.Item item = this.GetItem(csvid);
		if (item == null)
		{
			fValue = 0f;
			return false;
		}
		fValue = item.fTroops;
		return true;
	}

	public bool GetMoral(int csvid, out float fValue)
	{
		CSVLevelWarriors.Item item = this.GetItem(csvid);
		if (item == null)
		{
			fValue = 0f;
			return false;
		}
		fValue = item.fMoral;
		return true;
	}

	/// <summary>
	/// Integer getters from here on write 0 and return false for an unknown id, or copy the field
	/// and return true.
	/// </summary>
	public bool GetSkill(int csvid, out int nValue)
	{
		CSVLevelWarriors.Item item = this.GetItem(csvid);
		if (item == null)
		{
			nValue = 0;
			return false;
		}
		nValue = item.nSkill;
		return true;
	}

	public bool GetPassiveSkill1(int csvid, out int nValue)
	{
		CSVLevelWarriors.Item item = this.GetItem(csvid);
		if (item == null)
		{
			nValue = 0;
			return false;
		}
		nValue = item.nPassiveSkill1;
		return true;
	}

	public bool GetPassiveSkill2(int csvid, out int nValue)
	{
		CSVLevelWarriors.Item item = this.GetItem(csvid);
		if (item == null)
		{
			nValue = 0;
			return false;
		}
		nValue = item.nPassiveSkill2;
		return true;
	}

	public bool GetPassiveSkill3(int csvid, out int nValue)
	{
		CSVLevelWarriors.Item item = this.GetItem(csvid);
		if (item == null)
		{
			nValue = 0;
			return false;
		}
		nValue = item.nPassiveSkill3;
		return true;
	}

	public bool GetGender(int csvid, out int nValue)
	{
		CSVLevelWarriors.Item item = this.GetItem(csvid);
		if (item == null)
		{
			nValue = 0;
			return false;
		}
		nValue = item.nGender;
		return true;
	}

	/// <summary>
	/// Returns the trimmed column 17 text. The remaining string getters read columns 18 to 21 the
	/// same way.
	/// </summary>
	public bool GetAtlas(int csvid, out string strValue)
	{
		CSVLevelWarriors.Item item = this.GetItem(csvid);
		if (item == null)
		{
			strValue = string.Empty;
			return false;
		}
		strValue = item.strAtlas;
		return true;
	}

	public bool GetSprite(int csvid, out string strValue)
	{
		CSVLevelWarriors.Item item = this.GetItem(csvid);
		if (item == null)
		{
			strValue = string.Empty;
			return false;
		}
		strValue = item.strSprite;
		return true;
	}

	public bool GetCard(int csvid, out string strValue)
	{
		CSVLevelWarriors.Item item = this.GetItem(csvid);
		if (item == null)
		{
			strValue = string.Empty;
			return false;
		}
		strValue = item.strCard;
		return true;
	}

	public bool GetSkillVoice(int csvid, out string strValue)
	{
		CSVLevelWarriors.Item item = this.GetItem(csvid);
		if (item == null)
		{
			strValue = string.Empty;
			return false;
		}
		strValue = item.strSkillVoice;
		return true;
	}

	public bool GetDeathVoice(int csvid, out string strValue)
	{
		CSVLevelWarriors.Item item = this.GetItem(csvid);
		if (item == null)
		{
			strValue = string.Empty;
			return false;
		}
		strValue = item.strDeathVoice;
		return true;
	}

	/// <summary>
	/// One row of the table, with fields filled in column order 0 to 21. The four f fields are
	/// parsed with the invariant culture, the strings are trimmed and the rest are integers.
	/// </summary>
	public class Item
	{
		public int id;

		public int nType;

		public string strTypeName;

		public string strName;

		public int nCountry;

		public int nQuality;

		public int nCardLevel;

		public int nLevel;

		public float fForce;

		public float fIntelligence;

		public float fTroops;

		public float fMoral;

		public int nSkill;

		public int nPassiveSkill1;

		public int nPassiveSkill2;

		public int nPassiveSkill3;

		public int nGender;

		public string strAtlas;

		public string strSprite;

		public string strCard;

		public string strSkillVoice;

		public string strDeathVoice;
	}
}
