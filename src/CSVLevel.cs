/*
 * Builds a table of level rows, each with 19 columns, from a preloaded text asset.
 * IsAssetPreloaded loads the asset into a static field. The first Instance call runs the private
 * constructor, whose InitCSV restores the text, takes the header's width, and maps each later row
 * column by column onto an Item. Column positions are fixed by index, so the file's column order
 * must match the reads below. The asset is released when parsing ends, making this a one-time
 * build that later code only queries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Singleton table of level rows keyed by id, read from "CSV/CSVLevel"; IsAssetPreloaded must have
/// returned true before the first Instance().
/// </summary>
public class CSVLevel
{
    private const string ASSET_PATH_NAME = "CSV/CSVLevel";
    /// <summary>
    /// Created by the first Instance call and never replaced. Even a load that stopped early leaves
    /// it set, with whatever rows were read.
    /// </summary>
    private static CSVLevel ms_kInstance = null;
    /// <summary>
    /// Lives only between IsAssetPreloaded and InitCSV; InitCSV's finally block unloads it and sets
    /// it back to null.
    /// </summary>
    private static AssetResource _asset = null;

    /// <summary>
    /// One data row in file order: id, section name, section id, chapter id, map, task group,
    /// strategy, five warrior slots, two requirements, four weapon drops, and a description. Three
    /// columns are kept as trimmed strings and the rest are parsed as int.
    /// </summary>
    public class Item
    {
        public int id;
        public string strSectionName;
        public int nSectionID;
        public string strChapterID;
        public int nMap;
        public int nTaskGroupID;
        public int nStrategy;
        public int nWarrior0;
        public int nWarrior1;
        public int nWarrior2;
        public int nWarrior3;
        public int nWarrior4;
        public int nNeedZhanli;
        public int nNeedMilitaryOrder;
        public int nDropWeapon1;
        public int nDropWeapon2;
        public int nDropWeapon3;
        public int nDropWeapon4;
        public string strDropWeaponDesc;
    }

    /// <summary>
    /// Populated only in InitCSV. Each id maps to its row, and an empty dictionary means the asset
    /// was unavailable or its first data row failed.
    /// </summary>
    public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();

    private CSVLevel()
    {
        InitCSV();
    }

    /// <summary>
    /// Lazy creation means the first call also performs the whole parse, so that call pays the load
    /// cost and must come after a successful IsAssetPreloaded.
    /// </summary>
    public static CSVLevel Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVLevel();
        }
        return ms_kInstance;
    }

    /// <summary>
    /// Retries the load on every call while the field is null, and otherwise reports IsLoaded, so
    /// callers can poll it until it returns true.
    /// </summary>
    public static bool IsAssetPreloaded()
    {
        if (_asset == null)
        {
            _asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
            if (_asset == null)
            {
                Debug.LogError("CSVLevel file is missing, since it is null when IsAssetPreloaded! ");
            }
        }
        return (_asset != null) && (_asset.IsLoaded == true);
    }

    /// <summary>
    /// Looks up by id with TryGetValue and returns null for an unknown id rather than throwing.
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

    /// <summary>
    /// The three early returns below leave m_kItems empty and do not enter the try, so they skip
    /// the unload in the finally block.
    /// </summary>
    void InitCSV()
    {
        if (_asset == null)
        {
            Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVLevel");
            return;
        }
        if (_asset.IsLoaded == false)
        {
            Debug.LogError(" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
            return;
        }
        // Returns without a log if the asset is not text.
        TextAsset ay = _asset.Asset as TextAsset;
        if (ay == null)
        {
            return;
        }

        // Chars other than 0 and 255 are XORed with 255; doing it again restores the text.
        char[] chars = Encoding.UTF8.GetChars(ay.bytes);
        for (int i = 0; i < chars.Length; ++i)
        {
            if (chars[i] == (char)255 || chars[i] == (char)0)
            {
                continue;
            }
            chars[i] = (char)(chars[i] ^ (char)255);
        }
        // The restored chars are encoded back to UTF-8 so a StreamReader can yield lines from
        // memory.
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
            // The header's column count is the reference width, 19 when it matches Item.
            int nColumn = vecColumn.Length;

            line = reader.ReadLine();
            int nLine = 4;
            while (line != null)
            {
                vecColumn = CSVReader.SplitCsvLine(line);
                // A mismatch is logged but the row is still parsed. A row of 17 columns logs here,
                // reads up to index 16, and then throws at index 17.
                if (vecColumn.Length != nColumn)
                {
                    Debug.LogError(String.Format("ColumnNum is not equal in line {0} of CSVLevel: {1} != {2}", nLine, vecColumn.Length, nColumn));
                }
                Item itemInfo = new Item();

                // Every guard below logs without skipping, so the index read that follows a logged
                // guard throws and the catch ends the whole load.
                if (0 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 1 in Line {0} CSVLevel", nLine));
                }
                // Convert.ToInt32 throws on blank or non-numeric text, which also ends the load.
                itemInfo.id = Convert.ToInt32(vecColumn[0]);

                if (1 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 2 in Line {0} CSVLevel", nLine));
                }
                // Trim strips surrounding whitespace, so " Plain " is stored as "Plain".
                itemInfo.strSectionName = vecColumn[1].Trim();

                if (2 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 3 in Line {0} CSVLevel", nLine));
                }
                itemInfo.nSectionID = Convert.ToInt32(vecColumn[2]);

                if (3 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 4 in Line {0} CSVLevel", nLine));
                }
                // The chapter id is kept as trimmed text rather than parsed, so non-numeric values
                // are accepted here.
                itemInfo.strChapterID = vecColumn[3].Trim();

                if (4 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 5 in Line {0} CSVLevel", nLine));
                }
                itemInfo.nMap = Convert.ToInt32(vecColumn[4]);

                if (5 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 6 in Line {0} CSVLevel", nLine));
                }
                itemInfo.nTaskGroupID = Convert.ToInt32(vecColumn[5]);

                if (6 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 7 in Line {0} CSVLevel", nLine));
                }
                itemInfo.nStrategy = Convert.ToInt32(vecColumn[6]);

                if (7 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 8 in Line {0} CSVLevel", nLine));
                }
                // Indexes 7 to 11 fill the five warrior slots in order, so the first warrior
                // column in the file maps to nWarrior0.
                itemInfo.nWarrior0 = Convert.ToInt32(vecColumn[7]);

                if (8 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 9 in Line {0} CSVLevel", nLine));
                }
                itemInfo.nWarrior1 = Convert.ToInt32(vecColumn[8]);

                if (9 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 10 in Line {0} CSVLevel", nLine));
                }
                itemInfo.nWarrior2 = Convert.ToInt32(vecColumn[9]);

                if (10 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 11 in Line {0} CSVLevel", nLine));
                }
                itemInfo.nWarrior3 = Convert.ToInt32(vecColumn[10]);

                if (11 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 12 in Line {0} CSVLevel", nLine));
                }
                itemInfo.nWarrior4 = Convert.ToInt32(vecColumn[11]);

                if (12 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 13 in Line {0} CSVLevel", nLine));
                }
                itemInfo.nNeedZhanli = Convert.ToInt32(vecColumn[12]);

                if (13 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 14 in Line {0} CSVLevel", nLine));
                }
                itemInfo.nNeedMilitaryOrder = Convert.ToInt32(vecColumn[13]);

                if (14 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 15 in Line {0} CSVLevel", nLine));
                }
                // Indexes 14 to 17 fill the four weapon drops, numbered from 1 rather than 0.
                itemInfo.nDropWeapon1 = Convert.ToInt32(vecColumn[14]);

                if (15 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 16 in Line {0} CSVLevel", nLine));
                }
                itemInfo.nDropWeapon2 = Convert.ToInt32(vecColumn[15]);

                if (16 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 17 in Line {0} CSVLevel", nLine));
                }
                itemInfo.nDropWeapon3 = Convert.ToInt32(vecColumn[16]);

                if (17 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 18 in Line {0} CSVLevel", nLine));
                }
                itemInfo.nDropWeapon4 = Convert.ToInt32(vecColumn[17]);

                if (18 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 19 in Line {0} CSVLevel", nLine));
                }
                // Index 18 is the last read, so a row needs at least 19 columns before its Item
                // can reach the dictionary.
                itemInfo.strDropWeaponDesc = vecColumn[18].Trim();

                // Add throws on a repeated id, which ends the load with the earlier rows kept.
                if (m_kItems.ContainsKey(itemInfo.id))
                {
                    Debug.LogError(String.Format("The id {0} is duplicated in CSVLevel, line {1}", itemInfo.id, nLine));
                }
                m_kItems.Add(itemInfo.id, itemInfo);

                line = reader.ReadLine();
                nLine++;
            }

            // Reached only when every line parsed; the catch below closes the reader on the
            // failure path.
            reader.Close();
            reader.Dispose();
        }
        catch (Exception e)
        {
            // Only the message is logged. Rows added before the failing line stay in m_kItems, so
            // the table can be partial.
            Debug.LogError("CSVLevel load failed");
            Debug.LogError(e.Message);

            reader.Close();
            reader.Dispose();
        }
        finally
        {
            // Runs after the try or the catch, releasing the asset in both cases, so a later
            // IsAssetPreloaded call loads it anew.
            _asset.Unload();
            _asset = null;
        }
    }
}
