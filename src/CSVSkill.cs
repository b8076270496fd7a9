/*
 * Parses a packed text asset once into a dictionary of 31-column rows keyed by integer id, then
 * serves whole rows or single fields from it. IsAssetPreloaded fetches the resource into static
 * _asset. The first Instance() builds the sole object, whose InitCSV decodes the text, fills one
 * Item per data row column by column, and at the end unloads and clears _asset. GetItem reads
 * m_kItems. GetName and GetNeedMoral wrap it in a try-pattern that reports a missing id by
 * returning false with a default value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Singleton table of active skill rows keyed by id, read from "CSV/CSVSkill"; IsAssetPreloaded must have
/// returned true before the first Instance().
/// </summary>
public class CSVSkill
{
    private const string ASSET_PATH_NAME = "CSV/CSVSkill";
    /// <summary>
    /// Set once; an object whose load stopped early is kept too, so the table is never rebuilt in
    /// this process.
    /// </summary>
    private static CSVSkill ms_kInstance = null;
    /// <summary>
    /// Written by IsAssetPreloaded and consumed by InitCSV, which nulls it in its finally block.
    /// </summary>
    private static AssetResource _asset = null;

    /// <summary>
    /// Fields follow the file's columns in order: 0 id, 1 strName, 2 fNeedMoral, 3 strBrife, 4
    /// strDesc, 5 nExType, 6 to 17 the Main group, 18 to 29 the Sub group in the same order, and 30
    /// nSubExType.
    /// </summary>
    public class Item
    {
        public int id;
        public string strName;
        public float fNeedMoral;
        public string strBrife;
        public string strDesc;
        public int nExType;
        public int nMainTarget;
        public string strMainFX;
        public int nMainDisplayType;
        public int nMainType;
        public int nMainRange;
        public int nMainLifeRound;
        public float fMainSpeed;
        public float fMainBaseCureValue;
        public float fMainBaseDamageValue1;
        public float fMainBaseDamageValue2;
        public float fMainForceEffect;
        public float fMainIntelligenceEffect;
        /// <summary>
        /// Each Sub field sits 12 columns after its Main twin, e.g. nMainRange is column 10 and
        /// nSubRange column 22.
        /// </summary>
        public int nSubTarget;
        public string strSubFX;
        public int nSubDisplayType;
        public int nSubType;
        public int nSubRange;
        public int nSubLifeRound;
        public float fSubSpeed;
        public float fSubBaseCureValue;
        public float fSubBaseDamageValue1;
        public float fSubBaseDamageValue2;
        public float fSubForceEffect;
        public float fSubIntelligenceEffect;
        public int nSubExType;
    }

    /// <summary>
    /// Empty until InitCSV adds rows; rows before a failing one remain if parsing stops part way.
    /// </summary>
    public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();

    private CSVSkill()
    {
        InitCSV();
    }

    public static CSVSkill Instance()
    {
        if (ms_kInstance == null)
        {
            // The constructor parses the whole file right here, so the first caller of Instance()
            // pays the load cost.
            ms_kInstance = new CSVSkill();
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
                Debug.LogError("CSVSkill file is missing, since it is null when IsAssetPreloaded! ");
            }
        }
        // False both when the loader found nothing and when the resource is not loaded yet; in the
        // second case _asset is kept for the next check.
        return (_asset != null) && (_asset.IsLoaded == true);
    }

    public Item GetItem(int nIndex)
    {
        Item item;
        if (m_kItems.TryGetValue(nIndex, out item))
        {
            return item;
        }
        // Null for an id not in the file; GetName and GetNeedMoral turn that into a false result.
        return null;
    }

    void InitCSV()
    {
        // These early exits come before the try, so no finally runs: _asset is not unloaded and
        // m_kItems stays empty.
        if (_asset == null)
        {
            Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVSkill");
            return;
        }
        if (_asset.IsLoaded == false)
        {
            Debug.LogError(" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
            return;
        }
        // as gives null when the resource is not a TextAsset, which ends InitCSV silently with an
        // empty table.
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
        // Turning the restored chars back into UTF-8 bytes lets StreamReader read them line by
        // line.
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
            // Width of the header row. Every data row is compared with it, and this parser needs
            // at least 31 columns.
            int nColumn = vecColumn.Length;

            line = reader.ReadLine();
            int nLine = 4;
            while (line != null)
            {
                vecColumn = CSVReader.SplitCsvLine(line);
                // A different width is logged and parsing goes on; extra columns are ignored, and
                // a short row throws at its first missing index.
                if (vecColumn.Length != nColumn)
                {
                    Debug.LogError(String.Format("ColumnNum is not equal in line {0} of CSVSkill: {1} != {2}", nLine, vecColumn.Length, nColumn));
                }
                Item itemInfo = new Item();

                if (0 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 1 in Line {0} CSVSkill", nLine));
                }
                // Convert.ToInt32 throws on non-numeric or out-of-range text. Any throw in this
                // loop jumps to the catch and ends the load, keeping earlier rows.
                itemInfo.id = Convert.ToInt32(vecColumn[0]);

                if (1 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 2 in Line {0} CSVSkill", nLine));
                }
                // Text columns are trimmed, e.g. " Fireball " becomes "Fireball"; numeric columns
                // go to the parsers as they are.
                itemInfo.strName = vecColumn[1].Trim();

                if (2 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 3 in Line {0} CSVSkill", nLine));
                }
                // InvariantCulture fixes the dot as decimal separator, so "2.5" reads as 2.5
                // whatever the device locale.
                itemInfo.fNeedMoral = float.Parse(vecColumn[2], System.Globalization.CultureInfo.InvariantCulture);

                if (3 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 4 in Line {0} CSVSkill", nLine));
                }
                itemInfo.strBrife = vecColumn[3].Trim();

                if (4 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 5 in Line {0} CSVSkill", nLine));
                }
                itemInfo.strDesc = vecColumn[4].Trim();

                if (5 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 6 in Line {0} CSVSkill", nLine));
                }
                itemInfo.nExType = Convert.ToInt32(vecColumn[5]);

                if (6 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 7 in Line {0} CSVSkill", nLine));
                }
                // Columns 6 through 17 fill the Main group; columns 18 through 29 repeat the same
                // parse order for the Sub group.
                itemInfo.nMainTarget = Convert.ToInt32(vecColumn[6]);

                if (7 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 8 in Line {0} CSVSkill", nLine));
                }
                itemInfo.strMainFX = vecColumn[7].Trim();

                if (8 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 9 in Line {0} CSVSkill", nLine));
                }
                itemInfo.nMainDisplayType = Convert.ToInt32(vecColumn[8]);

                if (9 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 10 in Line {0} CSVSkill", nLine));
                }
                itemInfo.nMainType = Convert.ToInt32(vecColumn[9]);

                if (10 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 11 in Line {0} CSVSkill", nLine));
                }
                itemInfo.nMainRange = Convert.ToInt32(vecColumn[10]);

                if (11 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 12 in Line {0} CSVSkill", nLine));
                }
                itemInfo.nMainLifeRound = Convert.ToInt32(vecColumn[11]);

                if (12 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 13 in Line {0} CSVSkill", nLine));
                }
                itemInfo.fMainSpeed = float.Parse(vecColumn[12], System.Globalization.CultureInfo.InvariantCulture);

                if (13 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 14 in Line {0} CSVSkill", nLine));
                }
                itemInfo.fMainBaseCureValue = float.Parse(vecColumn[13], System.Globalization.CultureInfo.InvariantCulture);

                if (14 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 15 in Line {0} CSVSkill", nLine));
                }
                itemInfo.fMainBaseDamageValue1 = float.Parse(vecColumn[14], System.Globalization.CultureInfo.InvariantCulture);

                if (15 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 16 in Line {0} CSVSkill", nLine));
                }
                itemInfo.fMainBaseDamageValue2 = float.Parse(vecColumn[15], System.Globalization.CultureInfo.InvariantCulture);

                if (16 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 17 in Line {0} CSVSkill", nLine));
                }
                itemInfo.fMainForceEffect = float.Parse(vecColumn[16], System.Globalization.CultureInfo.InvariantCulture);

                if (17 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 18 in Line {0} CSVSkill", nLine));
                }
                itemInfo.fMainIntelligenceEffect = float.Parse(vecColumn[17], System.Globalization.CultureInfo.InvariantCulture);

                if (18 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 19 in Line {0} CSVSkill", nLine));
                }
                // Start of the Sub group: same types as Main, offset by 12, so nSubTarget at 18
                // mirrors nMainTarget at 6.
                itemInfo.nSubTarget = Convert.ToInt32(vecColumn[18]);

                if (19 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 20 in Line {0} CSVSkill", nLine));
                }
                itemInfo.strSubFX = vecColumn[19].Trim();

                if (20 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 21 in Line {0} CSVSkill", nLine));
                }
                itemInfo.nSubDisplayType = Convert.ToInt32(vecColumn[20]);

                if (21 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 22 in Line {0} CSVSkill", nLine));
                }
                itemInfo.nSubType = Convert.ToInt32(vecColumn[21]);

                if (22 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 23 in Line {0} CSVSkill", nLine));
                }
                itemInfo.nSubRange = Convert.ToInt32(vecColumn[22]);

                if (23 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 24 in Line {0} CSVSkill", nLine));
                }
                itemInfo.nSubLifeRound = Convert.ToInt32(vecColumn[23]);

                if (24 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 25 in Line {0} CSVSkill", nLine));
                }
                // As on the Main side from column 12, the float block of the Sub group spans
                // columns 24 to 29.
                itemInfo.fSubSpeed = float.Parse(vecColumn[24], System.Globalization.CultureInfo.InvariantCulture);

                if (25 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 26 in Line {0} CSVSkill", nLine));
                }
                itemInfo.fSubBaseCureValue = float.Parse(vecColumn[25], System.Globalization.CultureInfo.InvariantCulture);

                if (26 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 27 in Line {0} CSVSkill", nLine));
                }
                itemInfo.fSubBaseDamageValue1 = float.Parse(vecColumn[26], System.Globalization.CultureInfo.InvariantCulture);

                if (27 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 28 in Line {0} CSVSkill", nLine));
                }
                itemInfo.fSubBaseDamageValue2 = float.Parse(vecColumn[27], System.Globalization.CultureInfo.InvariantCulture);

                if (28 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 29 in Line {0} CSVSkill", nLine));
                }
                itemInfo.fSubForceEffect = float.Parse(vecColumn[28], System.Globalization.CultureInfo.InvariantCulture);

                if (29 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 30 in Line {0} CSVSkill", nLine));
                }
                itemInfo.fSubIntelligenceEffect = float.Parse(vecColumn[29], System.Globalization.CultureInfo.InvariantCulture);

                if (30 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 31 in Line {0} CSVSkill", nLine));
                }
                // Column 30 is the last one read, so a row must have 31 columns; with exactly 30
                // the log fires and this index throws.
                itemInfo.nSubExType = Convert.ToInt32(vecColumn[30]);

                // Add throws on a repeated id, which ends the load with the earlier rows kept.
                if (m_kItems.ContainsKey(itemInfo.id))
                {
                    Debug.LogError(String.Format("The id {0} is duplicated in CSVSkill, line {1}", itemInfo.id, nLine));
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
            Debug.LogError("CSVSkill load failed");
            Debug.LogError(e.Message);

            reader.Close();
            reader.Dispose();
        }
        finally
        {
            // Runs whether parsing finished or threw, releasing the resource; the table built so
            // far stays in m_kItems.
            _asset.Unload();
            _asset = null;
        }
    }

    /// <summary>
    /// Reports the already trimmed name through strValue. For an unknown id it sets String.Empty
    /// and returns false instead of throwing.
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
    /// Same pattern for the column 2 value: an id whose row held "3.5" gives 3.5 and true, and an
    /// unknown id gives 0 and false.
    /// </summary>
    public bool GetNeedMoral(int csvid, out float fValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            fValue = 0f;
            return false;
        }
        fValue = item.fNeedMoral;
        return true;
    }
}
