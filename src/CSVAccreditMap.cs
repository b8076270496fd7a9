/*
 * Loads a table of rows keyed by integer id, each with a trimmed name and a minimum value, into a
 * lazily created singleton. The file asset is fetched by IsAssetPreloaded into a static field. The
 * constructor parses it through InitCSV the first time Instance is called, so the preload must
 * come first. After two skipped lines and a header that fixes the expected width, each line
 * becomes an Item in m_kItems. The asset is then unloaded. The getters report through their return
 * value whether the id exists.
 */
using UnityEngine;
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;

public class CSVAccreditMap
{
	private const  string ASSET_PATH_NAME  = "CSV/CSVAccreditMap";
	private static CSVAccreditMap ms_kInstance      = null;
	/// <summary>
	/// Cleared in InitCSV's finally block, so it holds a resource only between preload and parsing.
	/// </summary>
	private static AssetResource _asset = null;

	 public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();

	 private CSVAccreditMap()
	{
		 InitCSV();
	}

	 public static CSVAccreditMap Instance()
	{
		if (ms_kInstance == null)
		{
			 ms_kInstance = new CSVAccreditMap();
		}
		return ms_kInstance;
	}

	 public static bool IsAssetPreloaded()
	{
		if (_asset == null) 
		{
			_asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
			if (_asset == null) 
			{
				Debug.LogError("CSVAccreditMap file is missing, since it is null when IsAssetPreloaded! ");
			}	
		}
		// False when the loader returned nothing or the resource has not finished loading.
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
			Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVAccreditMap");
			return;
		}
		if (!_asset.IsLoaded) 
		{
			Debug.LogError(" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
			return;
		}

        // When the asset is not a TextAsset, InitCSV returns before the try, leaving the table
        // empty and _asset still set.
        TextAsset textAsset = _asset.Asset as TextAsset;

        if (textAsset == null)
            return;

        byte[] binary = textAsset.bytes;

        Encoding cs = Encoding.UTF8;
        char[] chars = cs.GetChars(binary);
        // Flips the low eight bits of each char other than 0 and 0xff; for example, 0x7A becomes
        // 0x85.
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
            // The header row's cell count becomes the reference width for every data row.
            int nColumnNum = tmpList.Length;

            eachLine = sr.ReadLine();
            
            int nLine = 4; // 策划读表的时候，行数是从第1行开始，而且还忽略了第二行。所以Log报错行数应该+3
            while (eachLine != null)
            {	
				tmpList = CSVReader.SplitCsvLine(eachLine);

				// Only logged; parsing continues with whatever cells the row has.
				if (tmpList.Length != nColumnNum) 
				{
					Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVAccreditMap: {1} != {2}", nLine, tmpList.Length, nColumnNum));
				}
				Item tmpItem = new Item();
				if (0 >= tmpList.Length) 
				{
					Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVAccreditMap",nLine)); 
				}	
				tmpItem.id = Convert.ToInt32(tmpList[0]);
				if (1 >= tmpList.Length) 
				{
					Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVAccreditMap",nLine)); 
				}	
				// Names are trimmed, so surrounding spaces in the cell are not stored.
				tmpItem.strName = tmpList[1].Trim();
				if (2 >= tmpList.Length) 
				{
					Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVAccreditMap",nLine)); 
				}	
				// A missing third cell throws after the log above, and a non-numeric cell makes
				// Convert.ToInt32 throw; either way the catch block ends the load.
				tmpItem.nFightingMin = Convert.ToInt32(tmpList[2]);
		
				if (m_kItems.ContainsKey(tmpItem.id)) 
				{
					Debug.LogError(string.Format("The id {0} is duplicated in CSVAccreditMap, line {1}",tmpItem.id, nLine));
				}
				// A repeated id makes Add throw after the log, ending the load with the rows added
				// so far.
				m_kItems.Add(tmpItem.id, tmpItem);

				eachLine = sr.ReadLine();
				nLine++;
			}
            sr.Close();
            sr.Dispose();

        }
        catch(Exception exc)
        {
            Debug.LogError("CSVAccreditMap load failed");
            Debug.LogError(exc.Message);
            sr.Close();
            sr.Dispose();

            return;
        }
        finally
        {
            // Runs on both the normal and the exception path, so the asset is released once per
            // parse.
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

	public bool GetName(int csvid ,out string strValue)
	{
		Item tmpValue = GetItem(csvid);
		if(tmpValue == null){
			// A missing row yields string.Empty and false rather than null.
			strValue = string.Empty;
			return false;
		}
		strValue = tmpValue.strName;
		return true;
	}

	public bool GetFightingMin(int csvid ,out int nValue)
	{
		Item tmpValue = GetItem(csvid);
		if(tmpValue == null){
			// An absent id gives 0 and false, so only the return value tells a missing row from a
			// stored 0.
			nValue = 0;
			return false;
		}
		nValue = tmpValue.nFightingMin;
		return true;
	}

	public class Item
	{
	
		public int id;
		public string strName;
		public int nFightingMin;
	}
}
