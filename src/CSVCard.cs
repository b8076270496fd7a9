/*
 * Loads card rows from an encoded text asset into a dictionary by id, and offers lookups for
 * single fields of a card. The class is a lazily built singleton that depends on IsAssetPreloaded
 * having fetched and loaded the asset before the first Instance() call. That first call runs
 * InitCSV, which reverses a per-character XOR, skips a preamble and parses 21 columns per line.
 * Names, sprites and voices are kept as trimmed strings, stats and skills as ints, and a
 * '|'-separated cell fills a five-slot weapon array. The asset is then unloaded, and the Get
 * methods read the finished table, reporting a missing id through their bool result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Singleton table of card rows keyed by id, read from "CSV/CSVCard"; IsAssetPreloaded must have
/// returned true before the first Instance().
/// </summary>
public class CSVCard
{
    private const string ASSET_PATH_NAME = "CSV/CSVCard";
    /// <summary>
    /// Created once by Instance() and kept; there is no way shown to rebuild the table after a
    /// failed load.
    /// </summary>
    private static CSVCard ms_kInstance = null;
    /// <summary>
    /// Filled by IsAssetPreloaded and released and set to null at the end of InitCSV.
    /// </summary>
    private static AssetResource _asset = null;

    /// <summary>
    /// Quality levels numbered 1 to 5; Item.nQuality is stored as a plain int, so comparing it with
    /// these needs a cast.
    /// </summary>
    public enum EQuality
    {
        ECard_QUALITY_WHITE = 1,
        ECard_QUALITY_BLACK = 2,
        ECard_QUALITY_SLIVER = 3,
        ECard_QUALITY_GOLD = 4,
        ECard_QUALITY_DIAMOND = 5,
    }

    public class Item
    {
        public int id;
        public string strName;
        public int nQuality;
        public int nCountry;
        public int nGender;
        public int nMiliType;
        public int nStyle;
        public int nUncommon;
        public int nParentID;
        public int fForce;
        public int fIntelligence;
        public int fTroops;
        public int nNormalSkill;
        public int nPassiveSkill1;
        public int nPassiveSkill2;
        public int nPassiveSkill3;
        /// <summary>
        /// Always five slots; slots not supplied by the row stay 0.
        /// </summary>
        public int[] arrWeaponType = new int[5];
        public string strSprite;
        public string strCard;
        public string strSkillVoice;
        public string strDeathVoice;
    }

    /// <summary>
    /// One Item per data row, keyed by its first column.
    /// </summary>
    public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();

    private CSVCard()
    {
        InitCSV();
    }

    public static CSVCard Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVCard();
        }
        return ms_kInstance;
    }

    public static bool IsAssetPreloaded()
    {
        if (_asset == null)
        {
            // Requested only while the field is null, so polling repeatedly makes one request and
            // then rechecks IsLoaded.
            _asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
            if (_asset == null)
            {
                Debug.LogError("CSVCard file is missing, since it is null when IsAssetPreloaded! ");
            }
        }
        return (_asset != null) && (_asset.IsLoaded == true);
    }

    public Item GetItem(int nIndex)
    {
        Item item;
        // Returns null for an unknown id; every Get method below relies on that null to report
        // failure.
        if (m_kItems.TryGetValue(nIndex, out item))
        {
            return item;
        }
        return null;
    }

    void InitCSV()
    {
        // These guards return before the try, so on these paths the asset is not unloaded and the
        // field keeps its value.
        if (_asset == null)
        {
            Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVCard");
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
        // Flipping the low 8 bits twice restores a char, e.g. 0x41 becomes 0xBE and then 0x41
        // again. 0 and 255 are skipped because they would otherwise trade places.
        for (int i = 0; i < chars.Length; ++i)
        {
            if (chars[i] == (char)255 || chars[i] == (char)0)
            {
                continue;
            }
            chars[i] = (char)(chars[i] ^ (char)255);
        }
        // Turned back into UTF-8 bytes so a StreamReader can read the restored text line by line.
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
            int nColumn = vecColumn.Length;

            line = reader.ReadLine();
            int nLine = 4;
            while (line != null)
            {
                vecColumn = CSVReader.SplitCsvLine(line);
                // A wrong column count is reported and the row is still parsed, so a short row
                // fails at its first missing index.
                if (vecColumn.Length != nColumn)
                {
                    Debug.LogError(String.Format("ColumnNum is not equal in line {0} of CSVCard: {1} != {2}", nLine, vecColumn.Length, nColumn));
                }
                Item itemInfo = new Item();

                // None of these length checks skip the assignment after them, so a missing column
                // throws and the catch ends the load.
                if (0 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 1 in Line {0} CSVCard", nLine));
                }
                itemInfo.id = Convert.ToInt32(vecColumn[0]);

                if (1 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 2 in Line {0} CSVCard", nLine));
                }
                // Text columns are trimmed, so surrounding spaces in the cell never reach strName.
                itemInfo.strName = vecColumn[1].Trim();

                if (2 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 3 in Line {0} CSVCard", nLine));
                }
                // Convert.ToInt32 throws a FormatException on an empty or non-numeric cell, which
                // ends the load with the rows before it kept.
                itemInfo.nQuality = Convert.ToInt32(vecColumn[2]);

                if (3 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 4 in Line {0} CSVCard", nLine));
                }
                itemInfo.nCountry = Convert.ToInt32(vecColumn[3]);

                if (4 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 5 in Line {0} CSVCard", nLine));
                }
                itemInfo.nGender = Convert.ToInt32(vecColumn[4]);

                if (5 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 6 in Line {0} CSVCard", nLine));
                }
                itemInfo.nMiliType = Convert.ToInt32(vecColumn[5]);

                if (6 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 7 in Line {0} CSVCard", nLine));
                }
                itemInfo.nStyle = Convert.ToInt32(vecColumn[6]);

                if (7 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 8 in Line {0} CSVCard", nLine));
                }
                itemInfo.nUncommon = Convert.ToInt32(vecColumn[7]);

                if (8 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 9 in Line {0} CSVCard", nLine));
                }
                itemInfo.nParentID = Convert.ToInt32(vecColumn[8]);

                if (9 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 10 in Line {0} CSVCard", nLine));
                }
                itemInfo.fForce = Convert.ToInt32(vecColumn[9]);

                if (10 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 11 in Line {0} CSVCard", nLine));
                }
                itemInfo.fIntelligence = Convert.ToInt32(vecColumn[10]);

                if (11 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 12 in Line {0} CSVCard", nLine));
                }
                itemInfo.fTroops = Convert.ToInt32(vecColumn[11]);

                if (12 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 13 in Line {0} CSVCard", nLine));
                }
                itemInfo.nNormalSkill = Convert.ToInt32(vecColumn[12]);

                if (13 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 14 in Line {0} CSVCard", nLine));
                }
                itemInfo.nPassiveSkill1 = Convert.ToInt32(vecColumn[13]);

                if (14 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 15 in Line {0} CSVCard", nLine));
                }
                itemInfo.nPassiveSkill2 = Convert.ToInt32(vecColumn[14]);

                if (15 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 16 in Line {0} CSVCard", nLine));
                }
                itemInfo.nPassiveSkill3 = Convert.ToInt32(vecColumn[15]);

                if (16 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 17 in Line {0} CSVCard", nLine));
                }
                // An empty cell splits into one empty part, which Convert.ToInt32 rejects, so this
                // column needs at least one number.
                string[] vecarrWeaponType = vecColumn[16].Trim().Split(new char[] { '|' });
                // Stops at the shorter of the array and the parts: "2|4" gives 2, 4, 0, 0, 0, and
                // any parts past the fifth are ignored.
                for (int i = 0; i < itemInfo.arrWeaponType.Length && i < vecarrWeaponType.Length; ++i)
                {
                    itemInfo.arrWeaponType[i] = Convert.ToInt32(vecarrWeaponType[i]);
                }

                if (17 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 18 in Line {0} CSVCard", nLine));
                }
                itemInfo.strSprite = vecColumn[17].Trim();

                if (18 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 19 in Line {0} CSVCard", nLine));
                }
                itemInfo.strCard = vecColumn[18].Trim();

                if (19 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 20 in Line {0} CSVCard", nLine));
                }
                itemInfo.strSkillVoice = vecColumn[19].Trim();

                if (20 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 21 in Line {0} CSVCard", nLine));
                }
                itemInfo.strDeathVoice = vecColumn[20].Trim();

                // Add throws on a repeated id, which ends the load with the earlier rows kept.
                if (m_kItems.ContainsKey(itemInfo.id))
                {
                    Debug.LogError(String.Format("The id {0} is duplicated in CSVCard, line {1}", itemInfo.id, nLine));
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
            // Rows parsed before the failure stay in m_kItems, so the card table may be only
            // partly filled.
            Debug.LogError("CSVCard load failed");
            Debug.LogError(e.Message);

            reader.Close();
            reader.Dispose();
        }
        finally
        {
            // Runs after success or failure, so the asset is released once the text has been
            // parsed.
            _asset.Unload();
            _asset = null;
        }
    }

    /// <summary>
    /// Like every Get method here, returns false with a default out value (String.Empty or 0) when
    /// the id is not in the table, otherwise true with the field as loaded.
    /// </summary>
    public bool GetName(int csvid, out string strValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            strValue = String.Empty;
            return false;
        }
        strValue = item.strName;
        return true;
    }

    /// <summary>
    /// A missing card gives 0, which lies outside the EQuality range of 1 to 5.
    /// </summary>
    public bool GetQuality(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = 0;
            return false;
        }
        nValue = item.nQuality;
        return true;
    }

    /// <summary>
    /// Reports 0 with false for an unknown id.
    /// </summary>
    public bool GetGender(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = 0;
            return false;
        }
        nValue = item.nGender;
        return true;
    }

    /// <summary>
    /// The skill fields hold the integer read from the row; an unknown card gives 0 and false.
    /// </summary>
    public bool GetNormalSkill(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = 0;
            return false;
        }
        nValue = item.nNormalSkill;
        return true;
    }

    /// <summary>
    /// Same lookup as GetNormalSkill, reading the first passive slot.
    /// </summary>
    public bool GetPassiveSkill1(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = 0;
            return false;
        }
        nValue = item.nPassiveSkill1;
        return true;
    }

    /// <summary>
    /// Reads the second passive slot; 0 and false for an unknown card.
    /// </summary>
    public bool GetPassiveSkill2(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = 0;
            return false;
        }
        nValue = item.nPassiveSkill2;
        return true;
    }

    /// <summary>
    /// Reads the third passive slot; 0 and false for an unknown card.
    /// </summary>
    public bool GetPassiveSkill3(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = 0;
            return false;
        }
        nValue = item.nPassiveSkill3;
        return true;
    }

    /// <summary>
    /// Returns the voice string trimmed at load, or String.Empty with false when the card is
    /// absent.
    /// </summary>
    public bool GetSkillVoice(int csvid, out string strValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            strValue = String.Empty;
            return false;
        }
        strValue = item.strSkillVoice;
        return true;
    }

    /// <summary>
    /// Returns the trimmed death voice string, or String.Empty with false for an unknown id.
    /// </summary>
    public bool GetDeathVoice(int csvid, out string strValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            strValue = String.Empty;
            return false;
        }
        strValue = item.strDeathVoice;
        return true;
    }
}
