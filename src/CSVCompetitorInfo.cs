/*
 * Reads a table of five text-valued columns keyed by integer id and exposes it through a lazily
 * created singleton. The static _asset must be filled by a successful IsAssetPreloaded call before
 * Instance first runs, because the constructor's InitCSV consumes that asset, unloads it and
 * resets the field. InitCSV flips the low byte of each character, re-encodes the text, skips two
 * lines, takes the column count from the header line and turns each remaining line into an Item.
 * The time fields are kept as trimmed strings and are not parsed here; each getter copies one of
 * them out by id.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Text;

public class CSVCompetitorInfo
{
    private const string ASSET_PATH_NAME = "CSV/CSVCompetitorInfo";
    
    private static CSVCompetitorInfo ms_kInstance;
    private static AssetResource _asset = null;
    
    public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();

    /// <summary>
    /// One row: id from column 0, then the four time strings from columns 1 to 4, each trimmed.
    /// </summary>
    public class Item
    {
        public int id;
        public string strPrimaryTime;
        public string strAdvancedTime;
        public string strStartTime;
        public string strEndTime;
        
        public Item()
        {
        }
    }
    
    private CSVCompetitorInfo()
    {
        // The only parse happens here, so a failed load is not retried by later Instance calls.
        InitCSV();
    }
    
    public static CSVCompetitorInfo Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVCompetitorInfo();
        }

        return ms_kInstance;
    }

    public static bool IsAssetPreloaded()
    {
        if (_asset == null)
        {
            // A null result from TryLoadExternalAsset is logged, and the field stays null for a
            // later retry.
            _asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
            if (_asset == null)
            {
                Debug.LogError("CSVCompetitorInfo file is missing, since it is null when IsAssetPreloaded! ");
            }
        }
        // Returns false both when the asset is missing and when it exists but has not finished
        // loading.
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
            // Reached when Instance runs without a prior successful IsAssetPreloaded; the table
            // then stays empty.
            Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVCompetitorInfo");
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
        
        // For each char except 0 and 0xFF, XOR with 0xFF flips the low byte and leaves the high
        // byte alone, for example 0x0041 becomes 0x00BE and 0x00BE becomes 0x0041.
        char[] cs = Encoding.UTF8.GetChars(textAsset.bytes);
        for (int i = 0; i < cs.Length; i++)
        {
            if (cs[i] == 0xff || cs[i] == 0) continue;

            cs[i] = (char)(cs[i] ^ 0xff);
        }
        string resultDecryption = new string(cs);
        
        // Re-encoding lets StreamReader read the unmasked text from memory, one line at a time.
        byte[] bytes = Encoding.UTF8.GetBytes(resultDecryption);
        MemoryStream input = new MemoryStream(bytes);
        StreamReader reader = null;
        
        try
        {
            reader = new StreamReader(input, Encoding.UTF8);
        
            reader.ReadLine();
            reader.ReadLine();
            string Tags = reader.ReadLine();
            
            // Every data row is compared with this header width; for example, a header of five
            // fields and a row of four fields logs "4 != 5".
            string[] parts = CSVReader.SplitCsvLine(Tags);
            int nColumnTotal = parts.Length;
        
            string strLine = reader.ReadLine();
            int nLine = 4;
            while (strLine != null)
            {
                parts = CSVReader.SplitCsvLine(strLine);
                // A row that is too short logs here and then throws at its first missing column,
                // ending the load. A row that is too long only logs, and its extra fields are
                // dropped.
                if(parts.Length != nColumnTotal)
                {
                    Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVCompetitorInfo: {1} != {2}", nLine, parts.Length, nColumnTotal));
                }
                Item kItem = new Item();
                if(0 >= parts.Length)
                    Debug.LogError(string.Format("Column is less than 1 in Line {0} {1}", nLine, "CSVCompetitorInfo"));
                // An id that does not parse throws, so this row and every row after it are
                // skipped.
                kItem.id = System.Convert.ToInt32(parts[0]);
                if(1 >= parts.Length)
                    Debug.LogError(string.Format("Column is less than 2 in Line {0} {1}", nLine, "CSVCompetitorInfo"));
                // Trim strips surrounding whitespace, and an empty cell becomes an empty string
                // rather than null.
                kItem.strPrimaryTime = parts[1].Trim();
                if(2 >= parts.Length)
                    Debug.LogError(string.Format("Column is less than 3 in Line {0} {1}", nLine, "CSVCompetitorInfo"));
                kItem.strAdvancedTime = parts[2].Trim();
                if(3 >= parts.Length)
                    Debug.LogError(string.Format("Column is less than 4 in Line {0} {1}", nLine, "CSVCompetitorInfo"));
                kItem.strStartTime = parts[3].Trim();
                if(4 >= parts.Length)
                    Debug.LogError(string.Format("Column is less than 5 in Line {0} {1}", nLine, "CSVCompetitorInfo"));
                kItem.strEndTime = parts[4].Trim();
                if (m_kItems.ContainsKey(kItem.id))
                {
                    Debug.LogError(string.Format("The id {0} is duplicated in CSVCompetitorInfo, line {1}", kItem.id, nLine));
                }
                // On a repeated id, Add throws after the log, so the earlier row is kept and
                // loading stops.
                m_kItems.Add(kItem.id, kItem);
                
                strLine = reader.ReadLine();
                ++nLine;
            }

            reader.Close();
            reader.Dispose();
        }
        catch (System.Exception ex)
        {
            Debug.LogError( "CSVCompetitorInfo load failed" );
            Debug.LogError( ex.Message );
            reader.Close();
            reader.Dispose();
        }
        finally
        {
            // Unloading in finally releases the asset whether or not parsing finished.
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
		// Echoes the requested id back, so a true result only confirms that the row exists.
		nValue = kItem.id;
		return true;
	}
			
	public bool GetPrimaryTime(int csvid, out string strValue)
	{
		Item kItem = GetItem(csvid);
		if (kItem == null)
		{
			// Missing rows give string.Empty and false. Because a present row can also hold an
			// empty cell, the return value is the only way to tell the two apart.
			strValue = string.Empty;
			return false;
		}
		strValue = kItem.strPrimaryTime;
		return true;
	}
			
	public bool GetAdvancedTime(int csvid, out string strValue)
	{
		Item kItem = GetItem(csvid);
		if (kItem == null)
		{
			strValue = string.Empty;
			return false;
		}
		// The text is returned exactly as stored, trimmed but not parsed or validated as a time.
		strValue = kItem.strAdvancedTime;
		return true;
	}
			
	public bool GetStartTime(int csvid, out string strValue)
	{
		Item kItem = GetItem(csvid);
		if (kItem == null)
		{
			strValue = string.Empty;
			return false;
		}
		// The same lookup pattern is used for the start-time column, column 3.
		strValue = kItem.strStartTime;
		return true;
	}
			
	public bool GetEndTime(int csvid, out string strValue)
	{
		Item kItem = GetItem(csvid);
		if (kItem == null)
		{
			strValue = string.Empty;
			return false;
		}
		// The same pattern again, for the end-time column, column 4.
		strValue = kItem.strEndTime;
		return true;
	}
	
}
