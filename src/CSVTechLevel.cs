/*
 * Loads tech level rows from a packed CSV text asset into a table keyed by id; each row has two
 * type codes, five float bonuses and an optional integer cost. IsAssetPreloaded places the asset
 * in the static _asset. The first Instance() then runs InitCSV, which restores the text, reads the
 * header to fix the column count, parses each row by position and unloads the asset. From then on
 * GetItem answers lookups from m_kItems, and the table is never rebuilt during the run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Singleton table of tech level rows keyed by id, read from "CSV/CSVTechLevel"; IsAssetPreloaded must have
/// returned true before the first Instance().
/// </summary>
public class CSVTechLevel
{
    private const string ASSET_PATH_NAME = "CSV/CSVTechLevel";
    private static CSVTechLevel ms_kInstance = null;
    /// <summary>
    /// Filled by IsAssetPreloaded and emptied by InitCSV's finally; between the two it holds the
    /// only reference to the loaded asset.
    /// </summary>
    private static AssetResource _asset = null;

    /// <summary>
    /// One row; the fields follow columns 0 to 8 in order, and nCost is the only one that may be
    /// missing.
    /// </summary>
    public class Item
    {
        public int id;
        public int nResMiliType;
        public int nSpAtkType;
        public float fWuliBonus;
        public float fZhiliBonus;
        public float fBingliBonus;
        public float fResBonus;
        public float fSpAtkBonus;
        public int nCost;
    }

    /// <summary>
    /// Public and shared by all callers; it holds only the rows parsed before any error stopped the
    /// loop.
    /// </summary>
    public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();

    private CSVTechLevel()
    {
        InitCSV();
    }

    /// <summary>
    /// The first call pays the full parse cost; later calls return the same object, even if that
    /// first parse failed.
    /// </summary>
    public static CSVTechLevel Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVTechLevel();
        }
        return ms_kInstance;
    }

    /// <summary>
    /// Safe to call more than once before Instance(): once _asset is set, it only rechecks
    /// IsLoaded.
    /// </summary>
    public static bool IsAssetPreloaded()
    {
        if (_asset == null)
        {
            _asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
            if (_asset == null)
            {
                Debug.LogError("CSVTechLevel file is missing, since it is null when IsAssetPreloaded! ");
            }
        }
        return (_asset != null) && (_asset.IsLoaded == true);
    }

    /// <summary>
    /// Gives null for an unknown id, so a caller that indexes by a level beyond the last row must
    /// handle null.
    /// </summary>
    public Item GetItem(int nIndex)
    {
        Item item;
        if (m_kItems.TryGetValue(nIndex, out item))
        {
            return item;
        }
        return null;
    }

    void InitCSV()
    {
        if (_asset == null)
        {
            Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVTechLevel");
            return;
        }
        if (_asset.IsLoaded == false)
        {
            Debug.LogError(" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
            return;
        }
        TextAsset ay = _asset.Asset as TextAsset;
        if (ay == null)
        {
            return;
        }

        // Chars other than 0 and 255 are XORed with 255; doing it again restores the text.
        char[] chars = Encoding.UTF8.GetChars(ay.bytes);
        // Each char except 0 and 255 gets its low 8 bits flipped: 100 becomes 155, and running the
        // loop again gives 100 back.
        for (int i = 0; i < chars.Length; ++i)
        {
            if (chars[i] == (char)255 || chars[i] == (char)0)
            {
                continue;
            }
            chars[i] = (char)(chars[i] ^ (char)255);
        }
        // Encodes back to UTF-8 so that StreamReader can split the restored text into lines.
        MemoryStream fs = new MemoryStream(Encoding.UTF8.GetBytes(new string(chars)));

        StreamReader reader = null;
        try
        {
            reader = new StreamReader(fs, Encoding.UTF8);
            // Two comment lines, then the header line that fixes the column count.
            reader.ReadLine();
            reader.ReadLine();
            string line = reader.ReadLine();
            string[] vecColumn = CSVReader.SplitCsvLine(line);
            // Rows are checked against this width; for example, a 9-field header with an 8-field
            // row logs a mismatch but still parses that row.
            int nColumn = vecColumn.Length;

            line = reader.ReadLine();
            int nLine = 4;
            while (line != null)
            {
                vecColumn = CSVReader.SplitCsvLine(line);
                if (vecColumn.Length != nColumn)
                {
                    Debug.LogError(String.Format("ColumnNum is not equal in line {0} of CSVTechLevel: {1} != {2}", nLine, vecColumn.Length, nColumn));
                }
                Item itemInfo = new Item();

                if (0 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 1 in Line {0} CSVTechLevel", nLine));
                }
                itemInfo.id = Convert.ToInt32(vecColumn[0]);

                if (1 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 2 in Line {0} CSVTechLevel", nLine));
                }
                // Columns 1 and 2 are integer codes; Convert.ToInt32 throws on a value such as
                // "1.5", which ends the load.
                itemInfo.nResMiliType = Convert.ToInt32(vecColumn[1]);

                if (2 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 3 in Line {0} CSVTechLevel", nLine));
                }
                itemInfo.nSpAtkType = Convert.ToInt32(vecColumn[2]);

                if (3 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 4 in Line {0} CSVTechLevel", nLine));
                }
                // The bonus columns use the invariant culture, so a dot is always the decimal
                // separator and "0.25" gives 0.25 under any locale.
                itemInfo.fWuliBonus = float.Parse(vecColumn[3], System.Globalization.CultureInfo.InvariantCulture);

                if (4 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 5 in Line {0} CSVTechLevel", nLine));
                }
                itemInfo.fZhiliBonus = float.Parse(vecColumn[4], System.Globalization.CultureInfo.InvariantCulture);

                if (5 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 6 in Line {0} CSVTechLevel", nLine));
                }
                itemInfo.fBingliBonus = float.Parse(vecColumn[5], System.Globalization.CultureInfo.InvariantCulture);

                if (6 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 7 in Line {0} CSVTechLevel", nLine));
                }
                itemInfo.fResBonus = float.Parse(vecColumn[6], System.Globalization.CultureInfo.InvariantCulture);

                if (7 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 8 in Line {0} CSVTechLevel", nLine));
                }
                itemInfo.fSpAtkBonus = float.Parse(vecColumn[7], System.Globalization.CultureInfo.InvariantCulture);
                // The tech power an upgrade to this row costs; no column means free.
                itemInfo.nCost = 8 < vecColumn.Length ? Convert.ToInt32(vecColumn[8]) : 0;

                // Add throws on a repeated id, which ends the load with the earlier rows kept.
                if (m_kItems.ContainsKey(itemInfo.id))
                {
                    Debug.LogError(String.Format("The id {0} is duplicated in CSVTechLevel, line {1}", itemInfo.id, nLine));
                }
                m_kItems.Add(itemInfo.id, itemInfo);

                line = reader.ReadLine();
                nLine++;
            }

            reader.Close();
            reader.Dispose();
        }
        catch (Exception e)
        {
            Debug.LogError("CSVTechLevel load failed");
            Debug.LogError(e.Message);

            reader.Close();
            reader.Dispose();
        }
        finally
        {
            // Unloads the asset after the parse is attempted, on success and on failure alike.
            _asset.Unload();
            _asset = null;
        }
    }
}
