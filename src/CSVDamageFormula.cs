/*
 * Reads a CSV text asset of numeric formula settings, one row per integer id, and keeps each row
 * in m_kItems as an Item of twelve floats. The static _asset must be loaded through
 * IsAssetPreloaded before Instance is first called, because the private constructor parses it
 * immediately with InitCSV and releases it in a finally block. InitCSV transforms the bytes, skips
 * two lines, takes the column count from the third and parses every following line. Each Get*
 * method looks the id up through GetItem and returns false with 0 when it is absent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public class CSVDamageFormula
{
    private const string ASSET_PATH_NAME = "CSV/CSVDamageFormula";
    private static CSVDamageFormula ms_kInstance = null;

    /// <summary>
    /// Column 0 gives id as an integer. Columns 1 to 12 map in order onto the twelve float fields,
    /// with no range check on any of them.
    /// </summary>
    public class Item
    {
        public Int32 id;
        public float fDefForceCoef;
        public float fHPTroopsCoef;
        public float fHand2HandRadius;
        public float fArcherShootRadius;
        public float fArcherShootRadiusLong;
        public float fSkillRadius;
        public float fMoralIncrease;
        public float fQiangjianRadius;
        public float fIntelBaseLevelParam1;
        public float fIntelBaseLevelParam2;
        public float fIntelBaseLevelParam3;
        public float fIntelSkillRatio;
    }

    /// <summary>
    /// Private, so Instance is the only way to build the table, and construction and parsing happen
    /// together.
    /// </summary>
    private CSVDamageFormula()
    {
        InitCSV();
    }

    /// <summary>
    /// The first call fixes the contents for the rest of the run. If _asset was not loaded yet, the
    /// cached object keeps an empty m_kItems and every getter returns false.
    /// </summary>
    public static CSVDamageFormula Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVDamageFormula();
        }
        return ms_kInstance;
    }
    private static AssetResource _asset;
    /// <summary>
    /// Loads through AssetLoader only while _asset is null, and reports true only when the resource
    /// exists and IsLoaded is set.
    /// </summary>
    public static bool IsAssetPreloaded()
    {
        if (_asset == null)
        {
            _asset = AssetLoader.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
            if (_asset == null)
            {
                Debug.LogError("CSVDamageFormula file is missing, since it is null when IsAssetPreloaded! ");
            }
        }

        return _asset != null && _asset.IsLoaded;
    }

    public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();
    /// <summary>
    /// Null for an unknown id; never throws for a missing key.
    /// </summary>
    public Item GetItem(Int32 nIndex)
    {
        Item kResult;
        if (m_kItems.TryGetValue(nIndex, out kResult)) return kResult;
        return null;
    }

    /// <summary>
    /// Failures before the try block (null asset, not loaded, not a TextAsset) leave m_kItems empty
    /// and throw nothing, so callers see only failed lookups.
    /// </summary>
    private void InitCSV()
    {
        if (_asset == null)
        {
            Debug.LogError( "_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVDamageFormula");
            return;
        }

        if (!_asset.IsLoaded)
        {
            Debug.LogError(" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
            return;
        }

        TextAsset kTextAsset = _asset.Asset as TextAsset;
        if (kTextAsset == null) return;
        // Each char except 0xFF and 0 is XORed with 0xFF, so 0x0A becomes 0xF5; the text is then
        // re-encoded for the reader.
        char[] chars = Encoding.UTF8.GetChars(kTextAsset.bytes);
        for (var ii = 0; ii < chars.Length; ++ii)
        {
            if (chars[ii] == '\xFF' || chars[ii] == '\0') continue;
            chars[ii] = (char)(chars[ii] ^ '\xFF');
        }
        string str = new string(chars);
        byte[] bytes = Encoding.UTF8.GetBytes(str);

        MemoryStream stream = new MemoryStream(bytes);
        StreamReader d = null;
        try
        {
            d = new StreamReader(stream, Encoding.UTF8);
            // The two lines before the header row are read and dropped without being checked.
            d.ReadLine();
            d.ReadLine();
            string strLine = d.ReadLine();

            string[] strSplitArr = CSVReader.SplitCsvLine(strLine);
            Int32 nTotalColumn = strSplitArr.Length;

            strLine = d.ReadLine();
            // Counts 1-based file lines for the log messages, starting at 4 because three lines
            // are already consumed.
            Int32 nLine = 4;
            while (strLine != null)
            {
            	strSplitArr = CSVReader.SplitCsvLine(strLine);
            	// A mismatch is only logged. A short row still reaches the indexing below and
            	// throws IndexOutOfRangeException, ending the load.
            	if (strSplitArr.Length != nTotalColumn)
            	{
            		Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVDamageFormula: {1} != {2}", nLine, strSplitArr.Length, nTotalColumn));
            	}
            	
                Item item = new Item();
                            if (strSplitArr.Length < 1)
                {
                    Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVDamageFormula", nLine));
                }
                // A non-numeric id makes Convert.ToInt32 throw, which lands in the catch block
                // like any other parse failure.
                item.id = Convert.ToInt32(strSplitArr[0]);
                            if (strSplitArr.Length < 2)
                {
                    Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVDamageFormula", nLine));
                }
                // Floats are parsed with the invariant culture, so a cell written as "1.5" parses
                // the same whatever the device's decimal mark is.
                item.fDefForceCoef = float.Parse(strSplitArr[1], CultureInfo.InvariantCulture);
                            if (strSplitArr.Length < 3)
                {
                    Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVDamageFormula", nLine));
                }
                // An empty cell makes float.Parse throw FormatException. Under the invariant
                // culture a comma counts as a thousands separator, so a cell written as 1,5 is
                // read as 15, not 1.5.
                item.fHPTroopsCoef = float.Parse(strSplitArr[2], CultureInfo.InvariantCulture);
                            if (strSplitArr.Length < 4)
                {
                    Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVDamageFormula", nLine));
                }
                item.fHand2HandRadius = float.Parse(strSplitArr[3], CultureInfo.InvariantCulture);
                            if (strSplitArr.Length < 5)
                {
                    Debug.LogError(string.Format("Column is less than 5 in Line {0} CSVDamageFormula", nLine));
                }
                item.fArcherShootRadius = float.Parse(strSplitArr[4], CultureInfo.InvariantCulture);
                            if (strSplitArr.Length < 6)
                {
                    Debug.LogError(string.Format("Column is less than 6 in Line {0} CSVDamageFormula", nLine));
                }
                item.fArcherShootRadiusLong = float.Parse(strSplitArr[5], CultureInfo.InvariantCulture);
                            if (strSplitArr.Length < 7)
                {
                    Debug.LogError(string.Format("Column is less than 7 in Line {0} CSVDamageFormula", nLine));
                }
                item.fSkillRadius = float.Parse(strSplitArr[6], CultureInfo.InvariantCulture);
                            if (strSplitArr.Length < 8)
                {
                    Debug.LogError(string.Format("Column is less than 8 in Line {0} CSVDamageFormula", nLine));
                }
                item.fMoralIncrease = float.Parse(strSplitArr[7], CultureInfo.InvariantCulture);
                            if (strSplitArr.Length < 9)
                {
                    Debug.LogError(string.Format("Column is less than 9 in Line {0} CSVDamageFormula", nLine));
                }
                item.fQiangjianRadius = float.Parse(strSplitArr[8], CultureInfo.InvariantCulture);
                            if (strSplitArr.Length < 10)
                {
                    Debug.LogError(string.Format("Column is less than 10 in Line {0} CSVDamageFormula", nLine));
                }
                item.fIntelBaseLevelParam1 = float.Parse(strSplitArr[9], CultureInfo.InvariantCulture);
                            if (strSplitArr.Length < 11)
                {
                    Debug.LogError(string.Format("Column is less than 11 in Line {0} CSVDamageFormula", nLine));
                }
                item.fIntelBaseLevelParam2 = float.Parse(strSplitArr[10], CultureInfo.InvariantCulture);
                            if (strSplitArr.Length < 12)
                {
                    Debug.LogError(string.Format("Column is less than 12 in Line {0} CSVDamageFormula", nLine));
                }
                item.fIntelBaseLevelParam3 = float.Parse(strSplitArr[11], CultureInfo.InvariantCulture);
                            if (strSplitArr.Length < 13)
                {
                    Debug.LogError(string.Format("Column is less than 13 in Line {0} CSVDamageFormula", nLine));
                }
                item.fIntelSkillRatio = float.Parse(strSplitArr[12], CultureInfo.InvariantCulture);

                // The duplicate is logged, then Add throws on the existing key, so parsing stops
                // at that row with earlier rows kept.
                if (m_kItems.ContainsKey(item.id))
                {
                    Debug.LogError(string.Format("The id {0} is duplicated in CSVDamageFormula, line {1}", item.id, nLine));
                }
                m_kItems.Add(item.id, item);
                strLine = d.ReadLine();
                ++nLine; 
            }
            d.Close();
            d.Dispose();

        }
        catch (Exception ex)
        {
            // Only the exception message is logged; any rows already added stay in m_kItems.
            Debug.LogError("CSVDamageFormula load failed");
            Debug.LogError(ex.Message);
            d.Close();
            d.Dispose();
        }
        finally
        {
            // Unloads and clears _asset after success or failure, so the text is not kept once the
            // table exists.
            _asset.Unload();
            _asset = null;
        }
    }    public  bool Getd(Int32 csvid, out Int32 nValue)
    {
        Item item = GetItem(csvid);
        if (item == null) {
            nValue = 0;
            return false;
        }
        nValue = item.id;
        return true;
    }    public  bool GetDefForceCoef(Int32 csvid, out float fValue)
    {
        // Returns 0 both when the id is absent and when the stored coefficient is 0, so callers
        // should check the bool.
        Item item = GetItem(csvid);
        if (item == null) {
            fValue = 0;
            return false;
        }
        fValue = item.fDefForceCoef;
        return true;
    }    public  bool GetHPTroopsCoef(Int32 csvid, out float fValue)
    {
        Item item = GetItem(csvid);
        if (item == null) {
            fValue = 0;
            return false;
        }
        fValue = item.fHPTroopsCoef;
        return true;
    }    public  bool GetHand2HandRadius(Int32 csvid, out float fValue)
    {
        Item item = GetItem(csvid);
        if (item == null) {
            fValue = 0;
            return false;
        }
        fValue = item.fHand2HandRadius;
        return true;
    }    public  bool GetArcherShootRadius(Int32 csvid, out float fValue)
    {
        Item item = GetItem(csvid);
        if (item == null) {
            fValue = 0;
            return false;
        }
        fValue = item.fArcherShootRadius;
        return true;
    }    public  bool GetArcherShootRadiusLong(Int32 csvid, out float fValue)
    {
        Item item = GetItem(csvid);
        if (item == null) {
            fValue = 0;
            return false;
        }
        fValue = item.fArcherShootRadiusLong;
        return true;
    }    public  bool GetSkillRadius(Int32 csvid, out float fValue)
    {
        Item item = GetItem(csvid);
        if (item == null) {
            fValue = 0;
            return false;
        }
        fValue = item.fSkillRadius;
        return true;
    }    public  bool GetMoralIncrease(Int32 csvid, out float fValue)
    {
        Item item = GetItem(csvid);
        if (item == null) {
            fValue = 0;
            return false;
        }
        fValue = item.fMoralIncrease;
        return true;
    }    public  bool GetQiangjianRadius(Int32 csvid, out float fValue)
    {
        Item item = GetItem(csvid);
        if (item == null) {
            fValue = 0;
            return false;
        }
        fValue = item.fQiangjianRadius;
        return true;
    }    public  bool GetIntelBaseLevelParam1(Int32 csvid, out float fValue)
    {
        // Each of the three Param getters reads its own column, 9, 10 or 11, and all three share
        // the same miss behaviour.
        Item item = GetItem(csvid);
        if (item == null) {
            fValue = 0;
            return false;
        }
        fValue = item.fIntelBaseLevelParam1;
        return true;
    }    public  bool GetIntelBaseLevelParam2(Int32 csvid, out float fValue)
    {
        Item item = GetItem(csvid);
        if (item == null) {
            fValue = 0;
            return false;
        }
        fValue = item.fIntelBaseLevelParam2;
        return true;
    }    public  bool GetIntelBaseLevelParam3(Int32 csvid, out float fValue)
    {
        Item item = GetItem(csvid);
        if (item == null) {
            fValue = 0;
            return false;
        }
        fValue = item.fIntelBaseLevelParam3;
        return true;
    }    public  bool GetIntelSkillRatio(Int32 csvid, out float fValue)
    {
        // Last column, 12; it is the final cell read per row, and cells after it are ignored.
        Item item = GetItem(csvid);
        if (item == null) {
            fValue = 0;
            return false;
        }
        fValue = item.fIntelSkillRatio;
        return true;
    }
}
