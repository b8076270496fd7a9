/*
 * Loads a table of map positions keyed by integer id, each row holding a map id and three float
 * coordinates, into a lazily created singleton. IsAssetPreloaded fetches the resource into the
 * static _asset. The first Instance call then builds the object, whose constructor runs InitCSV
 * once against that field. InitCSV XOR-transforms the text, measures the column count from the
 * third line, parses each following line into m_kItems, and finally unloads and nulls _asset. The
 * getters return a field through GetItem with a success flag.
 */
using UnityEngine;
using System;
using System.Text;
using System.IO;
using System.Globalization;
using System.Collections.Generic;

public class CSVAccreditEventPos
{
	private const  string ASSET_PATH_NAME  = "CSV/CSVAccreditEventPos";
	private static CSVAccreditEventPos ms_kInstance      = null;
	/// <summary>
	/// Shared between the static preload check and the constructor; it is non-null only between a
	/// successful preload and the end of InitCSV.
	/// </summary>
	private static AssetResource _asset = null;

	 public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();

	 private CSVAccreditEventPos()
	{
		 InitCSV();
	}

	 public static CSVAccreditEventPos Instance()
	{
		if (ms_kInstance == null)
		{
			 ms_kInstance = new CSVAccreditEventPos();
		}
		return ms_kInstance;
	}

	 public static bool IsAssetPreloaded()
	{
		if (_asset == null) 
		{
			// This runs only when nothing is cached, so repeated preload checks reuse one resource
			// until InitCSV clears it.
			_asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
			if (_asset == null) 
			{
				Debug.LogError("CSVAccreditEventPos file is missing, since it is null when IsAssetPreloaded! ");
			}	
		}
		return _asset != null && _asset.IsLoaded;
	}

	 public Item GetItem(int nIndex)
	{
		Item item = null;
		if (m_kItems.TryGetValue(nIndex, out item))
		{
			return item;
		}
		return null;
	}

	 private void InitCSV()
    {
		// This logs and returns, leaving the table empty when _asset is null.
		if (_asset == null) 
		{
			Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVAccreditEventPos");
			return;
		}
		if (!_asset.IsLoaded) 
		{
			Debug.LogError(" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
			return;
		}

        TextAsset textAsset = _asset.Asset as TextAsset;

        if (textAsset == null)
            return;

        byte[] binary = textAsset.bytes;

        Encoding cs = Encoding.UTF8;
        char[] chars = cs.GetChars(binary);
        // Chars 0 and 0xff are left as they are and every other char has its low eight bits
        // flipped; for example, 0x30 becomes 0xCF.
        for (int i = 0; i < chars.Length; i++)
        {
            if (chars[i] == 0xff || chars[i] == 0)
                continue;
            chars[i] ^= (char)0xff;
        }

        string s = new string(chars);
        // Turning the chars back into UTF-8 bytes lets StreamReader split lines on the transformed
        // text instead of on the raw asset bytes.
        byte[] binary1 = Encoding.UTF8.GetBytes(s);

        MemoryStream stream = new MemoryStream(binary1);

        StreamReader sr = null;

        try
        {
            sr = new StreamReader(stream, Encoding.UTF8);

            // Two lines are discarded, and the third only supplies nColumnNum, the width each data
            // row is compared against.
            sr.ReadLine();
            sr.ReadLine();
            string eachLine = sr.ReadLine();
            string[] tmpList = CSVReader.SplitCsvLine(eachLine);
            int nColumnNum = tmpList.Length;

            eachLine = sr.ReadLine();
            
            int nLine = 4; // 策划读表的时候，行数是从第1行开始，而且还忽略了第二行。所以Log报错行数应该+3
            while (eachLine != null)
            {	
				tmpList = CSVReader.SplitCsvLine(eachLine);

				// A mismatch does not skip the row; a short row still goes through the per-column
				// checks below.
				if (tmpList.Length != nColumnNum) 
				{
					Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVAccreditEventPos: {1} != {2}", nLine, tmpList.Length, nColumnNum));
				}
				Item tmpItem = new Item();
				if (0 >= tmpList.Length) 
				{
					Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVAccreditEventPos",nLine)); 
				}	
				tmpItem.id = Convert.ToInt32(tmpList[0]);
				if (1 >= tmpList.Length) 
				{
					Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVAccreditEventPos",nLine)); 
				}	
				tmpItem.nMapID = Convert.ToInt32(tmpList[1]);
				if (2 >= tmpList.Length) 
				{
					Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVAccreditEventPos",nLine)); 
				}	
				// float.Parse uses the invariant culture, so the decimal separator does not
				// follow the device locale.
				tmpItem.fPosX = float.Parse(tmpList[2], CultureInfo.InvariantCulture);
				// If fewer than four cells exist, this log is followed by an out-of-range index
				// that throws into the catch block; float.Parse also throws on non-numeric text.
				if (3 >= tmpList.Length) 
				{
					Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVAccreditEventPos",nLine)); 
				}	
				tmpItem.fPosY = float.Parse(tmpList[3], CultureInfo.InvariantCulture);
				if (4 >= tmpList.Length) 
				{
					Debug.LogError(string.Format("Column is less than 5 in Line {0} CSVAccreditEventPos",nLine)); 
				}	
				tmpItem.fPosZ = float.Parse(tmpList[4], CultureInfo.InvariantCulture);
		
				if (m_kItems.ContainsKey(tmpItem.id)) 
				{
					Debug.LogError(string.Format("The id {0} is duplicated in CSVAccreditEventPos, line {1}",tmpItem.id, nLine));
				}
				// Add throws when the id is already present, so a duplicate stops the load after
				// the rows read so far.
				m_kItems.Add(tmpItem.id, tmpItem);

				eachLine = sr.ReadLine();
				nLine++;
			}
            sr.Close();
            sr.Dispose();

        }
        catch(Exception exc)
        {
            Debug.LogError("CSVAccreditEventPos load failed");
            Debug.LogError(exc.Message);
            sr.Close();
            sr.Dispose();

            return;
        }
        finally
        {
            // Also runs on the catch path, so the asset is unloaded whether parsing ends normally
            // or by an exception.
            _asset.Unload();
            _asset = null;
        }
        
	} 

	public bool Getd(int csvid ,out int nValue)
	{
		Item tmpValue = GetItem(csvid);
		if(tmpValue == null){
			nValue = 0;
			return false;
		}
		nValue = tmpValue.id;
		return true;
	}

	public bool GetMapID(int csvid ,out int nValue)
	{
		Item tmpValue = GetItem(csvid);
		if(tmpValue == null){
			nValue = 0;
			return false;
		}
		nValue = tmpValue.nMapID;
		return true;
	}

	public bool GetPosX(int csvid ,out float fValue)
	{
		Item tmpValue = GetItem(csvid);
		if(tmpValue == null){
			// An unknown id yields 0f and false, so the return value must be checked before a 0
			// coordinate is trusted as real.
			fValue = 0f;
			return false;
		}
		fValue = tmpValue.fPosX;
		return true;
	}

	public bool GetPosY(int csvid ,out float fValue)
	{
		Item tmpValue = GetItem(csvid);
		if(tmpValue == null){
			fValue = 0f;
			return false;
		}
		fValue = tmpValue.fPosY;
		return true;
	}

	public bool GetPosZ(int csvid ,out float fValue)
	{
		Item tmpValue = GetItem(csvid);
		if(tmpValue == null){
			fValue = 0f;
			return false;
		}
		fValue = tmpValue.fPosZ;
		return true;
	}

	public class Item
	{
	
		public int id;
		public int nMapID;
		public float fPosX;
		public float fPosY;
		public float fPosZ;
	}
}
