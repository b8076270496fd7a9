/*
 * Turns a masked text asset into an id-keyed singleton table whose rows carry two integers and one
 * text field. IsAssetPreloaded loads the asset into a static field, the first Instance call runs
 * InitCSV, and that method parses the asset once, then unloads it and nulls the field, so loading
 * must come before first use. Parsing unmasks each character, re-encodes the result as UTF-8,
 * skips two lines, uses the header to fix the column count and maps each later line to an Item.
 * GetItem and the four getters then read from that dictionary by id.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Text;

public class CSVCompetitorTextInfo
{
    private const string ASSET_PATH_NAME = "CSV/CSVCompetitorTextInfo";
    
    private static CSVCompetitorTextInfo ms_kInstance;
    private static AssetResource _asset = null;
    
    public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();

    /// <summary>
    /// Row layout: id, nType and nParam are parsed as integers from columns 0 to 2, and strText is
    /// the trimmed column 3.
    /// </summary>
    public class Item
    {
        public int id;
        public int nType;
        public int nParam;
        public string strText;
        
        public Item()
        {
        }
    }
    
    private CSVCompetitorTextInfo()
    {
        // A failure during this single parse leaves the singleton with whatever rows were added
        // before it.
        InitCSV();
    }
    
    public static CSVCompetitorTextInfo Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVCompetitorTextInfo();
        }

        return ms_kInstance;
    }

    public static bool IsAssetPreloaded()
    {
        if (_asset == null)
        {
            // If the asset cannot be found, the error is logged and the method returns false.
            _asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
            if (_asset == null)
            {
                Debug.LogError("CSVCompetitorTextInfo file is missing, since it is null when IsAssetPreloaded! ");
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
            // Returning early here leaves m_kItems empty, and the asset is never parsed for this
            // instance.
            Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVCompetitorTextInfo");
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
        
        // The char-wise XOR with 0xFF reverses itself, for example 0x7A becomes 0x85 and back
        // again. 0 and 0xFF are left as they are.
        char[] cs = Encoding.UTF8.GetChars(textAsset.bytes);
        for (int i = 0; i < cs.Length; i++)
        {
            if (cs[i] == 0xff || cs[i] == 0) continue;

            cs[i] = (char)(cs[i] ^ 0xff);
        }
        string resultDecryption = new string(cs);
        
        // The unmasked chars are encoded again so the reader can split lines from a byte stream.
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
            // The header width is the reference for every row; the header's field names are not
            // used.
            int nColumnTotal = parts.Length;
        
            string strLine = reader.ReadLine();
            // Line numbering begins at 4 because the two skipped lines and the header come first.
            int nLine = 4;
            while (strLine != null)
            {
                parts = CSVReader.SplitCsvLine(strLine);
                if(parts.Length != nColumnTotal)
                {
                    // A mismatch is logged but does not stop parsing by itself; a missing index
                    // further down does.
                    Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVCompetitorTextInfo: {1} != {2}", nLine, parts.Length, nColumnTotal));
                }
                Item kItem = new Item();
                if(0 >= parts.Length)
                    Debug.LogError(string.Format("Column is less than 1 in Line {0} {1}", nLine, "CSVCompetitorTextInfo"));
                kItem.id = System.Convert.ToInt32(parts[0]);
                if(1 >= parts.Length)
                    Debug.LogError(string.Format("Column is less than 2 in Line {0} {1}", nLine, "CSVCompetitorTextInfo"));
                // nType and nParam must also be integer text, and a parse failure in either aborts
                // the rest of the file.
                kItem.nType = System.Convert.ToInt32(parts[1]);
                if(2 >= parts.Length)
                    Debug.LogError(string.Format("Column is less than 3 in Line {0} {1}", nLine, "CSVCompetitorTextInfo"));
                kItem.nParam = System.Convert.ToInt32(parts[2]);
                if(3 >= parts.Length)
                    Debug.LogError(string.Format("Column is less than 4 in Line {0} {1}", nLine, "CSVCompetitorTextInfo"));
                // The text column is trimmed, so leading and trailing spaces in the file are lost.
                kItem.strText = parts[3].Trim();
                if (m_kItems.ContainsKey(kItem.id))
                {
                    Debug.LogError(string.Format("The id {0} is duplicated in CSVCompetitorTextInfo, line {1}", kItem.id, nLine));
                }
                // A duplicate id makes Add throw after this log, ending the load with the first
                // row kept.
                m_kItems.Add(kItem.id, kItem);
                
                strLine = reader.ReadLine();
                ++nLine;
            }

            reader.Close();
            reader.Dispose();
        }
        catch (System.Exception ex)
        {
            Debug.LogError( "CSVCompetitorTextInfo load failed" );
            Debug.LogError( ex.Message );
            reader.Close();
            reader.Dispose();
        }
        finally
        {
            // Both the unload and the null assignment run even when an exception was caught.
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
		// Returns the key itself, so this only reports whether the row exists.
		nValue = kItem.id;
		return true;
	}
			
	public bool GetType(int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if (kItem == null)
		{
			nValue = 0;
			return false;
		}
		// This overload takes an id and an out parameter and returns the row's nType, or 0 with
		// false when the row is missing.
		nValue = kItem.nType;
		return true;
	}
			
	public bool GetParam(int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if (kItem == null)
		{
			nValue = 0;
			return false;
		}
		// Missing rows yield 0 and false, which callers must check, since 0 may also be a real
		// stored value.
		nValue = kItem.nParam;
		return true;
	}
			
	public bool GetText(int csvid, out string strValue)
	{
		Item kItem = GetItem(csvid);
		if (kItem == null)
		{
			strValue = string.Empty;
			return false;
		}
		// strText is never null for a parsed row, because Trim returns a new string; a missing row
		// gives string.Empty and false.
		strValue = kItem.strText;
		return true;
	}
	
}
