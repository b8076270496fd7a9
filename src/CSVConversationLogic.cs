/*
 * Parses a masked text asset into a lazily built singleton map from integer id to a row holding a
 * group id and four text fields. The first Instance call runs InitCSV on the asset that
 * IsAssetPreloaded placed in the static _asset field. InitCSV then unloads that asset and clears
 * the field, so the preload has to happen first and the parse happens only once. Each character
 * except 0 and 0xFF is XORed with 0xFF, the text is re-encoded as UTF-8, two lines are skipped,
 * the header fixes the column count, and every later line becomes an Item. Six getters read single
 * fields by id.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Text;

public class CSVConversationLogic
{
    private const string ASSET_PATH_NAME = "CSV/CSVConversationLogic";
    
    private static CSVConversationLogic ms_kInstance;
    private static AssetResource _asset = null;
    
    public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();

    /// <summary>
    /// Row layout: id and nGroupID are integers from columns 0 and 1; strCheckOpen, strTitle,
    /// nContent and nIcon are trimmed strings from columns 2 to 5.
    /// </summary>
    public class Item
    {
        public int id;
        public int nGroupID;
        public string strCheckOpen;
        public string strTitle;
        /// <summary>
        /// Despite the n prefix, nContent and nIcon hold text; nothing here converts them to
        /// numbers.
        /// </summary>
        public string nContent;
        public string nIcon;
        
        public Item()
        {
        }
    }
    
    private CSVConversationLogic()
    {
        // Parsing happens only here, on the first Instance call; Instance never constructs a
        // second object.
        InitCSV();
    }
    
    public static CSVConversationLogic Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVConversationLogic();
        }

        return ms_kInstance;
    }

    public static bool IsAssetPreloaded()
    {
        if (_asset == null)
        {
            // A missing asset is logged, and the null field lets a later call try again.
            _asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
            if (_asset == null)
            {
                Debug.LogError("CSVConversationLogic file is missing, since it is null when IsAssetPreloaded! ");
            }
        }
        // True only when an asset is held and has finished loading; this is the state InitCSV
        // needs.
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
            // With no asset, the constructor finishes with an empty m_kItems that is never filled.
            Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVConversationLogic");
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
        
        // Only the low byte of each char changes, for example 0x3A becomes 0xC5 and 0x5B57 becomes
        // 0x5BA8. Chars 0 and 0xFF are skipped, so neither is turned into the other.
        char[] cs = Encoding.UTF8.GetChars(textAsset.bytes);
        for (int i = 0; i < cs.Length; i++)
        {
            if (cs[i] == 0xff || cs[i] == 0) continue;

            cs[i] = (char)(cs[i] ^ 0xff);
        }
        string resultDecryption = new string(cs);
        
        // The unmasked string is re-encoded into a memory stream so it can be read line by line.
        byte[] bytes = Encoding.UTF8.GetBytes(resultDecryption);
        MemoryStream input = new MemoryStream(bytes);
        StreamReader reader = null;
        
        try
        {
            reader = new StreamReader(input, Encoding.UTF8);
        
            reader.ReadLine();
            reader.ReadLine();
            string Tags = reader.ReadLine();
            
            string[] parts = CSVReader.SplitCsvLine(Tags);
            // The column count comes from the header line, which is the third line of the file,
            // and every data row is compared with it.
            int nColumnTotal = parts.Length;
        
            string strLine = reader.ReadLine();
            int nLine = 4;
            while (strLine != null)
            {
                parts = CSVReader.SplitCsvLine(strLine);
                if(parts.Length != nColumnTotal)
                {
                    // The mismatch is only logged. Too few fields then throw at the first missing
                    // index, which aborts the remaining rows.
                    Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVConversationLogic: {1} != {2}", nLine, parts.Length, nColumnTotal));
                }
                Item kItem = new Item();
                if(0 >= parts.Length)
                    Debug.LogError(string.Format("Column is less than 1 in Line {0} {1}", nLine, "CSVConversationLogic"));
                kItem.id = System.Convert.ToInt32(parts[0]);
                if(1 >= parts.Length)
                    Debug.LogError(string.Format("Column is less than 2 in Line {0} {1}", nLine, "CSVConversationLogic"));
                // Both id and nGroupID go through Convert.ToInt32, and a non-numeric value in
                // either ends the load at this row.
                kItem.nGroupID = System.Convert.ToInt32(parts[1]);
                if(2 >= parts.Length)
                    Debug.LogError(string.Format("Column is less than 3 in Line {0} {1}", nLine, "CSVConversationLogic"));
                // strCheckOpen is stored as trimmed text; nothing in this class evaluates it.
                kItem.strCheckOpen = parts[2].Trim();
                if(3 >= parts.Length)
                    Debug.LogError(string.Format("Column is less than 4 in Line {0} {1}", nLine, "CSVConversationLogic"));
                kItem.strTitle = parts[3].Trim();
                if(4 >= parts.Length)
                    Debug.LogError(string.Format("Column is less than 5 in Line {0} {1}", nLine, "CSVConversationLogic"));
                kItem.nContent = parts[4].Trim();
                if(5 >= parts.Length)
                    Debug.LogError(string.Format("Column is less than 6 in Line {0} {1}", nLine, "CSVConversationLogic"));
                kItem.nIcon = parts[5].Trim();
                if (m_kItems.ContainsKey(kItem.id))
                {
                    Debug.LogError(string.Format("The id {0} is duplicated in CSVConversationLogic, line {1}", kItem.id, nLine));
                }
                // A repeated id makes Add throw after the log, keeping the first row and stopping
                // the parse.
                m_kItems.Add(kItem.id, kItem);
                
                strLine = reader.ReadLine();
                ++nLine;
            }

            reader.Close();
            reader.Dispose();
        }
        catch (System.Exception ex)
        {
            Debug.LogError( "CSVConversationLogic load failed" );
            Debug.LogError( ex.Message );
            reader.Close();
            reader.Dispose();
        }
        finally
        {
            // Always runs, so the asset is released after the single attempt whether or not it
            // succeeded.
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
		// The stored id always equals the key, so this returns csvid back with true when the row
		// exists.
		nValue = kItem.id;
		return true;
	}
			
	public bool GetGroupID(int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if (kItem == null)
		{
			nValue = 0;
			return false;
		}
		// An unknown id gives 0 and false, so the flag is needed to tell it apart from a stored
		// group id of 0.
		nValue = kItem.nGroupID;
		return true;
	}
			
	public bool GetCheckOpen(int csvid, out string strValue)
	{
		Item kItem = GetItem(csvid);
		if (kItem == null)
		{
			strValue = string.Empty;
			return false;
		}
		// For every string getter, a missing id gives string.Empty and false, while a present row
		// may also hold an empty string after trimming.
		strValue = kItem.strCheckOpen;
		return true;
	}
			
	public bool GetTitle(int csvid, out string strValue)
	{
		Item kItem = GetItem(csvid);
		if (kItem == null)
		{
			strValue = string.Empty;
			return false;
		}
		strValue = kItem.strTitle;
		return true;
	}
			
	public bool Getntent(int csvid, out string strValue)
	{
		Item kItem = GetItem(csvid);
		if (kItem == null)
		{
			strValue = string.Empty;
			return false;
		}
		// Getntent returns the nContent column, column 4.
		strValue = kItem.nContent;
		return true;
	}
			
	public bool Geton(int csvid, out string strValue)
	{
		Item kItem = GetItem(csvid);
		if (kItem == null)
		{
			strValue = string.Empty;
			return false;
		}
		// Geton returns the nIcon column, column 5.
		strValue = kItem.nIcon;
		return true;
	}
	
}
