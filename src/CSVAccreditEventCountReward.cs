/*
 * Loads a table of rows keyed by integer id, each with a count and a trimmed reward string, into a
 * lazily created singleton. IsAssetPreloaded must run before the first Instance call, because it
 * fills the static _asset that the private constructor reads once through InitCSV. InitCSV
 * transforms the asset's text, skips two lines, takes the column count from the third, parses
 * every later line into m_kItems, and then unloads and clears _asset. Each typed getter looks rows
 * up through GetItem.
 */
using UnityEngine;
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;

public class CSVAccreditEventCountReward
{
	private const  string ASSET_PATH_NAME  = "CSV/CSVAccreditEventCountReward";
	/// <summary>
	/// Created on the first Instance call and never replaced, so if the asset was not ready then,
	/// the table stays empty from then on.
	/// </summary>
	private static CSVAccreditEventCountReward ms_kInstance      = null;
	private static AssetResource _asset = null;

	 /// <summary>
	 /// Keyed by each row's first column and filled only by InitCSV.
	 /// </summary>
	 public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();

	 private CSVAccreditEventCountReward()
	{
		 InitCSV();
	}

	 public static CSVAccreditEventCountReward Instance()
	{
		if (ms_kInstance == null)
		{
			 ms_kInstance = new CSVAccreditEventCountReward();
		}
		return ms_kInstance;
	}

	 public static bool IsAssetPreloaded()
	{
		// A load happens only when nothing is cached; once InitCSV clears _asset, a later call
		// loads the file again.
		if (_asset == null) 
		{
			_asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
			if (_asset == null) 
			{
				Debug.LogError("CSVAccreditEventCountReward file is missing, since it is null when IsAssetPreloaded! ");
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
			Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVAccreditEventCountReward");
			return;
		}
		if (!_asset.IsLoaded) 
		{
			Debug.LogError(" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
			return;
		}

        TextAsset textAsset = _asset.Asset as TextAsset;

        // This return comes before the try, so the finally block does not run and _asset stays
        // loaded and non-null.
        if (textAsset == null)
            return;

        byte[] binary = textAsset.bytes;

        Encoding cs = Encoding.UTF8;
        char[] chars = cs.GetChars(binary);
        // Every char except 0 and 0xff is XORed with 0xff, so 0x41 becomes 0xBE and 0x100 becomes
        // 0x1FF; the result is re-encoded to UTF-8 for the reader below.
        for (int i = 0; i < chars.Length; i++)
        {
            if (chars[i] == 0xff || chars[i] == 0)
                continue;
            chars[i] ^= (char)0xff;
        }

        string s = new string(chars);
        byte[] binary1 = Encoding.UTF8.GetBytes(s);

        MemoryStream stream = new MemoryStream(binary1);

        StreamReader sr = null;

        try
        {
            sr = new StreamReader(stream, Encoding.UTF8);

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

				// A width mismatch is only logged, and the row is still parsed.
				if (tmpList.Length != nColumnNum) 
				{
					Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVAccreditEventCountReward: {1} != {2}", nLine, tmpList.Length, nColumnNum));
				}
				Item tmpItem = new Item();
				// Each check logs before the index is read, but an index past the end still throws
				// and sends control to the catch block; rows already added stay in m_kItems.
				if (0 >= tmpList.Length) 
				{
					Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVAccreditEventCountReward",nLine)); 
				}	
				tmpItem.id = Convert.ToInt32(tmpList[0]);
				if (1 >= tmpList.Length) 
				{
					Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVAccreditEventCountReward",nLine)); 
				}	
				tmpItem.nCount = Convert.ToInt32(tmpList[1]);
				if (2 >= tmpList.Length) 
				{
					Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVAccreditEventCountReward",nLine)); 
				}		
				tmpItem.strResourceReward = tmpList[2].Trim();
		
				// Dictionary.Add throws on a duplicate key, so after this log the catch block ends
				// the load and later rows are not read.
				if (m_kItems.ContainsKey(tmpItem.id)) 
				{
					Debug.LogError(string.Format("The id {0} is duplicated in CSVAccreditEventCountReward, line {1}",tmpItem.id, nLine));
				}
				m_kItems.Add(tmpItem.id, tmpItem);

				eachLine = sr.ReadLine();
				nLine++;
			}
            sr.Close();
            sr.Dispose();

        }
        catch(Exception exc)
        {
            Debug.LogError("CSVAccreditEventCountReward load failed");
            Debug.LogError(exc.Message);
            sr.Close();
            sr.Dispose();

            return;
        }
        finally
        {
            // Runs after success and also after the catch block's return, so the asset is released
            // whichever way parsing ends.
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
		// The stored id equals csvid whenever the lookup succeeds; for example, Getd(12, out v)
		// gives v = 12 and true.
		nValue = tmpValue.id;
		return true;
	}

	public bool GetCount(int csvid ,out int nValue)
	{
		Item tmpValue = GetItem(csvid);
		// A missing row gives 0 and false, so only the return value separates an absent row from a
		// stored count of 0.
		if(tmpValue == null){
			nValue = 0;
			return false;
		}
		nValue = tmpValue.nCount;
		return true;
	}

	public bool GetResourceReward(int csvid ,out string strValue)
	{
		Item tmpValue = GetItem(csvid);
		if(tmpValue == null){
			strValue = string.Empty;
			return false;
		}
		strValue = tmpValue.strResourceReward;
		return true;
	}

	public class Item
	{
	
		public int id;
		public int nCount;
		public string strResourceReward;
	}
}
