/*
 * Loads a table of integer morale bonuses keyed by integer id from a text asset and serves lookups
 * through a lazily created singleton. IsAssetPreloaded has to return true before the first
 * Instance call, because the private constructor runs InitCSV, which parses whatever the static
 * _asset field holds and then unloads it and clears the field. The asset's characters are
 * unmasked, re-encoded as UTF-8 and read line by line: two lines are skipped, a header fixes the
 * column count, then each row becomes one Item. GetItem, Getd and GetMoraleBonus only read the
 * dictionary that this single parse fills.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Text;

public class CSVCommanderShinvBonus
{
    private const string ASSET_PATH_NAME = "CSV/CSVCommanderShinvBonus";
    
    private static CSVCommanderShinvBonus ms_kInstance;
    private static AssetResource _asset = null;
    
    public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();

    /// <summary>
    /// One parsed row; InitCSV fills id from column 0 and nMoraleBonus from column 1.
    /// </summary>
    public class Item
    {
        public int id;
        public int nMoraleBonus;
        
        public Item()
        {
        }
    }
    
    private CSVCommanderShinvBonus()
    {
        // Runs only once, on the first Instance call, so whatever this parse leaves in m_kItems
        // (full, partial or empty) is what every later lookup sees.
        InitCSV();
    }
    
    public static CSVCommanderShinvBonus Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVCommanderShinvBonus();
        }

        return ms_kInstance;
    }

    public static bool IsAssetPreloaded()
    {
        if (_asset == null)
        {
            // If the loader returns null the field stays null, so a later call tries the load
            // again.
            _asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
            if (_asset == null)
            {
                Debug.LogError("CSVCommanderShinvBonus file is missing, since it is null when IsAssetPreloaded! ");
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
        // Returning here skips the finally block and leaves m_kItems empty, and the singleton
        // keeps that empty table because Instance never rebuilds it.
        if(_asset == null)
        {
            Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVCommanderShinvBonus");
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
        
        // Every UTF-16 char except 0 and 0xFF has its low eight bits flipped, for example 0x0F
        // becomes 0xF0 and 0x4E2D becomes 0x4ED2. Skipping 0 and 0xFF stops them from turning into
        // each other.
        char[] cs = Encoding.UTF8.GetChars(textAsset.bytes);
        for (int i = 0; i < cs.Length; i++)
        {
            if (cs[i] == 0xff || cs[i] == 0) continue;

            cs[i] = (char)(cs[i] ^ 0xff);
        }
        string resultDecryption = new string(cs);
        
        byte[] bytes = Encoding.UTF8.GetBytes(resultDecryption);
        MemoryStream input = new MemoryStream(bytes);
        StreamReader reader = null;
        
        try
        {
            reader = new StreamReader(input, Encoding.UTF8);
        
            reader.ReadLine();
            reader.ReadLine();
            // Only the header's field count is used; it sets the width that each data row is
            // checked against.
            string Tags = reader.ReadLine();
            
            string[] parts = CSVReader.SplitCsvLine(Tags);
            int nColumnTotal = parts.Length;
        
            string strLine = reader.ReadLine();
            // nLine is the 1-based file line of strLine, counting the two skipped lines and the
            // header, so the logged line numbers match the file.
            int nLine = 4;
            while (strLine != null)
            {
                parts = CSVReader.SplitCsvLine(strLine);
                // A width mismatch is only logged. A row that is too short then fails at its first
                // missing index, which throws into the catch and ends the load.
                if(parts.Length != nColumnTotal)
                {
                    Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVCommanderShinvBonus: {1} != {2}", nLine, parts.Length, nColumnTotal));
                }
                Item kItem = new Item();
                if(0 >= parts.Length)
                    Debug.LogError(string.Format("Column is less than 1 in Line {0} {1}", nLine, "CSVCommanderShinvBonus"));
                // Non-numeric text makes Convert.ToInt32 throw, which stops the remaining rows;
                // rows added before it stay in the dictionary.
                kItem.id = System.Convert.ToInt32(parts[0]);
                if(1 >= parts.Length)
                    Debug.LogError(string.Format("Column is less than 2 in Line {0} {1}", nLine, "CSVCommanderShinvBonus"));
                kItem.nMoraleBonus = System.Convert.ToInt32(parts[1]);
                if (m_kItems.ContainsKey(kItem.id))
                {
                    Debug.LogError(string.Format("The id {0} is duplicated in CSVCommanderShinvBonus, line {1}", kItem.id, nLine));
                }
                // Add throws on a repeated id, so after the log above the load stops at that row
                // and the first row with that id is kept.
                m_kItems.Add(kItem.id, kItem);
                
                strLine = reader.ReadLine();
                ++nLine;
            }

            reader.Close();
            reader.Dispose();
        }
        catch (System.Exception ex)
        {
            Debug.LogError( "CSVCommanderShinvBonus load failed" );
            Debug.LogError( ex.Message );
            reader.Close();
            reader.Dispose();
        }
        finally
        {
            // Runs on success and on failure alike, so the raw asset is released after one parse
            // and a later IsAssetPreloaded call must load it again.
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
		// Hands back the id that was passed in whenever the row exists, so this acts as an
		// existence check.
		nValue = kItem.id;
		return true;
	}
			
	public bool GetMoraleBonus(int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if (kItem == null)
		{
			nValue = 0;
			return false;
		}
		// A missing id gives 0 and false, so callers must check the return value to tell a missing
		// row from a stored bonus of 0.
		nValue = kItem.nMoraleBonus;
		return true;
	}
	
}
