/*
 * Loads a table of material rows, each with an integer id, a name and an icon string, from a text
 * asset into a dictionary keyed by id. IsAssetPreloaded must run first to put the loaded asset
 * into the static _asset. The first Instance() call then constructs the singleton, and its
 * constructor parses that asset through InitCSV. InitCSV flips the characters, skips two lines,
 * reads the column count from the third line, and stores every remaining line as an Item. It
 * releases and clears _asset once past its early checks, so a singleton created before the preload
 * holds an empty table for the whole run.
 */
using System.Collections.Generic;
using System;
using System.IO;
using System.Text;
using UnityEngine;

public class CSVMagicWeaponMaterial
{

    private const string ASSET_PATH_NAME = "CSV/CSVMagicWeaponMaterial";
    /// <summary>
    /// Set once by Instance(); the table is never rebuilt, even if the asset is preloaded later.
    /// </summary>
    private static CSVMagicWeaponMaterial ms_kInstance = null;
    /// <summary>
    /// Shared between IsAssetPreloaded, which fills it, and InitCSV, which consumes it and resets
    /// it to null.
    /// </summary>
    private static AssetResource _asset = null;

    /// <summary>
    /// Rows keyed by the first column; left partially filled if parsing throws partway through the
    /// file.
    /// </summary>
    public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();

    public class Item
    {
        public int id;
        public string strName;
        public string strIcon;
    }

    private CSVMagicWeaponMaterial()
    {
        InitCSV();
    }

    public static CSVMagicWeaponMaterial Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVMagicWeaponMaterial();
        }

        return ms_kInstance;
    }

    /// <summary>
    /// True only when a handle exists and is loaded; when the loader returns null this logs and
    /// returns false, and a later call retries because _asset is still null.
    /// </summary>
    public static bool IsAssetPreloaded()
    {


        if (_asset == null)
        {
            _asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
            if (_asset == null)
            {
                Debug.LogError("CSVMagicWeaponMaterial file is missing, since it is null when IsAssetPreloaded! ");
                return false;
            }
        }
        return (_asset != null && _asset.IsLoaded);

    }

    /// <summary>
    /// Yields null for ids absent from the table rather than throwing.
    /// </summary>
    public Item GetItem(int nIndex)
    {
        Item pItem;
        if (m_kItems.TryGetValue(nIndex, out pItem))
        {
            return pItem;
        }
        return null;
    }

    private void InitCSV()
    {
        if (_asset == null)
        {
            Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVMagicWeaponMaterial");
            return;
        }
        // Reached only when _asset is set, so a missing preload leaves the table empty.
        if (!_asset.IsLoaded)
        {
            Debug.LogError(" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
            return;
        }
        TextAsset text = _asset.Asset as TextAsset;
        if (text == null) return;


        char[] charData = Encoding.UTF8.GetChars(text.bytes);
        // Each char other than 0 and 0xFF has its low eight bits flipped by the XOR, so 0x41 and
        // 0xBE turn into each other; 0 and 0xFF are left as they are because XOR would swap them.
        for (int i = 0; i < charData.Length; ++i)
        {
            if (charData[i] == 0xFF || charData[i] == 0) continue;
            charData[i] ^= (char)0xFF;
        }
        string xmlCotent = new string(charData);


        // Re-encoding to UTF-8 lets StreamReader split the flipped text into lines.
        byte[] _csvBytes = Encoding.UTF8.GetBytes(xmlCotent);
        MemoryStream ms = new MemoryStream(_csvBytes);
        StreamReader streamReader = null;

        try
        {
            streamReader = new StreamReader(ms, Encoding.UTF8);

            // Two lines are thrown away; the third fixes nColumn, the width later rows are
            // compared with.
            streamReader.ReadLine();
            streamReader.ReadLine();


            string textLine = streamReader.ReadLine();
            string[] items = CSVReader.SplitCsvLine(textLine);
            int nColumn = items.Length;

            textLine = streamReader.ReadLine();

            // The first data row is the fourth line of the file, after the two skipped lines and
            // the header; messages report this count.
            int line = 4;

            while (textLine != null)
            {
                items = CSVReader.SplitCsvLine(textLine);
                // A row of the wrong width is logged but still parsed.
                if (items.Length != nColumn)
                {
                    Debug.LogError("ColumnNum is not equal in line " + line
                        + " of CSVMagicWeaponMaterial: " + items.Length + " != " + nColumn);
                }

                Item pItem = new Item();
                // The length checks only log; reading a missing index then throws
                // IndexOutOfRangeException, which the catch turns into a failed load.
                if (0 >= items.Length)
                {
                    Debug.LogError("Column is less than 1 in Line " + line + " CSVMagicWeaponMaterial");
                }
                pItem.id = System.Convert.ToInt32(items[0]);
                if (1 >= items.Length)
                {
                    Debug.LogError("Column is less than 2 in Line " + line + " CSVMagicWeaponMaterial");
                }
                // Name and icon have surrounding whitespace trimmed, so a cell holding " sword "
                // is stored as "sword".
                pItem.strName = items[1].Trim();
                if (2 >= items.Length)
                {
                    Debug.LogError("Column is less than 3 in Line " + line + " CSVMagicWeaponMaterial");
                }
                pItem.strIcon = items[2].Trim();
                // Add throws after this log, ending the load with the earlier row for the id kept.
                if (m_kItems.ContainsKey(pItem.id))
                {
                    Debug.LogError("The id " + pItem.id + " is duplicated in CSVMagicWeaponMaterial, line " + line);
                }
                m_kItems.Add(pItem.id, pItem);

                textLine = streamReader.ReadLine();
                ++line;
            }
            streamReader.Close();
            streamReader.Dispose();
        }
        catch (Exception e)
        {
            Debug.LogError("CSVMagicWeaponMaterial load failed");
            Debug.LogError(e.Message);

            streamReader.Close();
            streamReader.Dispose();
        }
        finally
        {
            // Releases the asset and clears the handle whether parsing succeeded or threw.
            _asset.Unload(); _asset = null;
        }
    }


    /// <summary>
    /// On success nValue equals csvid, since every row is stored under its own id.
    /// </summary>
    public bool Getd(int csvid, out int nValue)
    {
        Item pItem = GetItem(csvid);
        if (pItem == null)
        {
            nValue = 0;
            return false;
        }
        nValue = pItem.id;
        return true;
    }

    /// <summary>
    /// A missing id yields string.Empty and false; a row with an empty name also yields
    /// string.Empty but returns true.
    /// </summary>
    public bool GetName(int csvid, out string strValue)
    {
        Item pItem = GetItem(csvid);
        if (pItem == null)
        {
            strValue = string.Empty;
            return false;
        }
        strValue = pItem.strName;
        return true;
    }

    /// <summary>
    /// Same lookup as GetName for the trimmed third column.
    /// </summary>
    public bool GetIcon(int csvid, out string strValue)
    {
        Item pItem = GetItem(csvid);
        if (pItem == null)
        {
            strValue = string.Empty;
            return false;
        }
        strValue = pItem.strIcon;
        return true;
    }


}
