/*
 * Builds a singleton table of float bonuses keyed by integer id from a masked text asset. A caller
 * first uses IsAssetPreloaded to get the asset into the static _asset field; the first Instance
 * call then constructs the object, and InitCSV unmasks the characters, re-encodes them as UTF-8
 * and parses the lines into m_kItems, and finally unloads and clears _asset. After that, GetItem,
 * Getd and GetBonus look up ids in the dictionary without touching the asset again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Text;

public class CSVCommanderSuicongBonus
{
    private const string ASSET_PATH_NAME = "CSV/CSVCommanderSuicongBonus";
    
    private static CSVCommanderSuicongBonus ms_kInstance;
    private static AssetResource _asset = null;
    
    public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();

    /// <summary>
    /// One row of the table: an integer id from column 0 and a float bonus from column 1.
    /// </summary>
    public class Item
    {
        public int id;
        public float fBonus;
        
        public Item()
        {
        }
    }
    
    private CSVCommanderSuicongBonus()
    {
        // Constructing the singleton is what triggers the only parse, so the asset must already be
        // loaded by IsAssetPreloaded at this point.
        InitCSV();
    }
    
    public static CSVCommanderSuicongBonus Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVCommanderSuicongBonus();
        }

        return ms_kInstance;
    }

    public static bool IsAssetPreloaded()
    {
        if (_asset == null)
        {
            // A null result is logged and leaves _asset null, so the method returns false and can
            // be called again later.
            _asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
            if (_asset == null)
            {
                Debug.LogError("CSVCommanderSuicongBonus file is missing, since it is null when IsAssetPreloaded! ");
            }
        }
        return _asset != null && _asset.IsLoaded;
    }

    public Item GetItem(int nIndex)
    {
        Item kItem = null;

        if (m_kItems.TryGetValue(nIndex, out kItem))
        {
            return kItem;
        }
        
        return null;
    }

    private void InitCSV()
    {
        if(_asset == null)
        {
            Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVCommanderSuicongBonus");
            // An early return here means m_kItems stays empty for the lifetime of the singleton.
            return;
        }
    
        if (!_asset.IsLoaded)
        {
            Debug.LogError(" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
            return;
        }

        TextAsset textAsset = _asset.Asset as TextAsset;
        if (textAsset == null)
        {
            return;
        }
        
        // Unmasking works on UTF-16 chars: each one other than 0 and 0xFF is XORed with 0xFF, so
        // 0x30 becomes 0xCF and 0xCF becomes 0x30. Applying the XOR twice gives back the original
        // value.
        char[] cs = Encoding.UTF8.GetChars(textAsset.bytes);
        for (int i = 0; i < cs.Length; i++)
        {
            if (cs[i] == 0xff || cs[i] == 0) continue;

            cs[i] = (char)(cs[i] ^ 0xff);
        }
        string resultDecryption = new string(cs);
        
        // The unmasked string is turned back into UTF-8 bytes so StreamReader can split it into
        // lines.
        byte[] bytes = Encoding.UTF8.GetBytes(resultDecryption);
        MemoryStream input = new MemoryStream(bytes);
        StreamReader reader = null;
        
        try
        {
            reader = new StreamReader(input, Encoding.UTF8);
        
            reader.ReadLine();
            reader.ReadLine();
            string Tags = reader.ReadLine();
            
            // The header line's field count becomes nColumnTotal; its contents are otherwise
            // unused.
            string[] parts = CSVReader.SplitCsvLine(Tags);
            int nColumnTotal = parts.Length;
        
            string strLine = reader.ReadLine();
            // Starts at 4 because three lines were already consumed, so the log messages refer to
            // real file lines.
            int nLine = 4;
            while (strLine != null)
            {
                parts = CSVReader.SplitCsvLine(strLine);
                if(parts.Length != nColumnTotal)
                {
                    // This is only a warning. Extra columns are ignored, and missing ones throw at
                    // the index below.
                    Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVCommanderSuicongBonus: {1} != {2}", nLine, parts.Length, nColumnTotal));
                }
                Item kItem = new Item();
                if(0 >= parts.Length)
                    Debug.LogError(string.Format("Column is less than 1 in Line {0} {1}", nLine, "CSVCommanderSuicongBonus"));
                // A bad id throws into the catch, and every row after it is lost.
                kItem.id = System.Convert.ToInt32(parts[0]);
                if(1 >= parts.Length)
                    Debug.LogError(string.Format("Column is less than 2 in Line {0} {1}", nLine, "CSVCommanderSuicongBonus"));
                // float.Parse uses the invariant culture, so the file's decimal separator is a dot
                // on every device. A parse failure aborts the rest of the load.
                kItem.fBonus = float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture);
                if (m_kItems.ContainsKey(kItem.id))
                {
                    Debug.LogError(string.Format("The id {0} is duplicated in CSVCommanderSuicongBonus, line {1}", kItem.id, nLine));
                }
                // If the id is already present, Add throws after the duplicate log, which ends the
                // load and keeps the earlier row.
                m_kItems.Add(kItem.id, kItem);
                
                strLine = reader.ReadLine();
                ++nLine;
            }

            reader.Close();
            reader.Dispose();
        }
        catch (System.Exception ex)
        {
            Debug.LogError( "CSVCommanderSuicongBonus load failed" );
            Debug.LogError( ex.Message );
            reader.Close();
            reader.Dispose();
        }
        finally
        {
            // Clearing _asset here means a second InitCSV would see null, but the singleton never
            // runs it twice.
            _asset.Unload();
            _asset = null;
        }
    }


			
	public bool Getd(int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if (kItem == null)
		{
			nValue = 0;
			return false;
		}
		// The value written is the lookup key itself, so true plus nValue == csvid is the only
		// successful result.
		nValue = kItem.id;
		return true;
	}
			
	public bool GetBonus(int csvid, out float fValue)
	{
		Item kItem = GetItem(csvid);
		if (kItem == null)
		{
			fValue = 0;
			return false;
		}
		// A missing row yields 0 and false; a stored bonus of 0.0 yields 0 and true.
		fValue = kItem.fBonus;
		return true;
	}
	
}
