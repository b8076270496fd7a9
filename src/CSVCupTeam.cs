/*
 * Builds an in-memory table of cup team settings from a CSV text asset, keyed by the integer in
 * the first column, and answers lookups against it. IsAssetPreloaded fetches the asset into the
 * static _asset field. The first Instance call then constructs the single object, whose
 * constructor runs InitCSV to transform the bytes, parse each data row into an Item and release
 * the asset. IsAssetPreloaded has to report true before Instance is first called, because the
 * instance is cached and never parses again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class CSVCupTeam
{
    private const string ASSET_PATH_NAME = "CSV/CSVCupTeam";
    private static CSVCupTeam ms_kInstance = null;

    /// <summary>
    /// One data row, filled in the order of CSV columns 0 to 14. String fields hold trimmed cell
    /// text and integer fields come from Convert.ToInt32.
    /// </summary>
    public class Item
    {
        public Int32 id;
        public string nTryoutOpen;
        public Int32 nTryoutDuration;
        public Int32 nTryoutShowResultTime;
        public Int32 nMasterServerID;
        public string strOpenTime;
        public Int32 nPeriod;
        public string strLoserReward;
        public string strWinnerReward;
        public Int32 nTeamSize;
        public Int32 nTeamCountMax;
        public Int32 nGuessDuration;
        public Int32 nChampionReward;
        /// <summary>
        /// Always four slots, indexes 0 to Max_arrTopRewardsIndex. InitCSV fills them from one
        /// '|'-separated cell and leaves any slot it does not reach at 0.
        /// </summary>
        public Int32[] arrTopRewards = new Int32[4];
        public string strName;
    }

    private CSVCupTeam()
    {
        InitCSV();
    }

    /// <summary>
    /// Lazy singleton: the first call parses whatever _asset holds at that moment. If no asset was
    /// loaded, the object is still cached with an empty m_kItems, and ms_kInstance is never cleared
    /// here, so later calls keep returning that empty table.
    /// </summary>
    public static CSVCupTeam Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVCupTeam();
        }
        return ms_kInstance;
    }
    private static AssetResource _asset;
    /// <summary>
    /// Asks AssetLoader only while _asset is null, so repeated calls reuse one resource, and
    /// returns true once that resource reports IsLoaded, which lets a caller poll it before
    /// Instance. After InitCSV has cleared _asset, another call loads the asset again.
    /// </summary>
    public static bool IsAssetPreloaded()
    {
        if (_asset == null)
        {
            _asset = AssetLoader.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
            if (_asset == null)
            {
                Debug.LogError("CSVCupTeam file is missing, since it is null when IsAssetPreloaded! ");
            }
        }

        return _asset != null && _asset.IsLoaded;
    }

    public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();
    /// <summary>
    /// Highest index written into arrTopRewards. The parse loop compares with &lt;=, so it covers
    /// indexes 0 to 3, the four slots of the array.
    /// </summary>
    public static readonly Int32 Max_arrTopRewardsIndex = 3;
    /// <summary>
    /// Gives null instead of throwing when the id is absent; every Get* accessor turns that null
    /// into a false result.
    /// </summary>
    public Item GetItem(Int32 nIndex)
    {
        Item kResult;
        if (m_kItems.TryGetValue(nIndex, out kResult)) return kResult;
        return null;
    }

    /// <summary>
    /// Called only from the constructor. The three early returns (no asset, not loaded, not a
    /// TextAsset) happen before the try block, so they leave m_kItems empty, throw nothing and skip
    /// the finally block that would unload _asset.
    /// </summary>
    private void InitCSV()
    {
        if (_asset == null)
        {
            Debug.LogError( "_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVCupTeam");
            return;
        }

        if (!_asset.IsLoaded)
        {
            Debug.LogError(" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
            return;
        }

        TextAsset kTextAsset = _asset.Asset as TextAsset;
        if (kTextAsset == null) return;
        // The bytes are decoded as UTF-8, every char except 0xFF and 0 is XORed with 0xFF, and the
        // result is re-encoded as UTF-8 for the reader. XOR with the same value undoes itself:
        // char 0x31 becomes 0xCE, and 0xCE becomes 0x31.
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
            // The first two lines are discarded. The third is split only to set nTotalColumn, the
            // count every later row is compared with.
            d.ReadLine();
            d.ReadLine();
            string strLine = d.ReadLine();

            string[] strSplitArr = CSVReader.SplitCsvLine(strLine);
            Int32 nTotalColumn = strSplitArr.Length;

            strLine = d.ReadLine();
            Int32 nLine = 4;
            while (strLine != null)
            {
            	strSplitArr = CSVReader.SplitCsvLine(strLine);
            	if (strSplitArr.Length != nTotalColumn)
            	{
            		Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVCupTeam: {1} != {2}", nLine, strSplitArr.Length, nTotalColumn));
            	}
            	
                Item item = new Item();
                            // Each 'less than N' check logs but does not skip the indexing after
                            // it. A row with too few cells therefore throws
                            // IndexOutOfRangeException at the first missing column, and the catch
                            // block ends the load there; a non-numeric cell in Convert.ToInt32
                            // does the same through FormatException.
                            if (strSplitArr.Length < 1)
                {
                    Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVCupTeam", nLine));
                }
                item.id = Convert.ToInt32(strSplitArr[0]);
                            if (strSplitArr.Length < 2)
                {
                    Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVCupTeam", nLine));
                }
                item.nTryoutOpen = strSplitArr[1].Trim();
                            if (strSplitArr.Length < 3)
                {
                    Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVCupTeam", nLine));
                }
                item.nTryoutDuration = Convert.ToInt32(strSplitArr[2]);
                            if (strSplitArr.Length < 4)
                {
                    Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVCupTeam", nLine));
                }
                item.nTryoutShowResultTime = Convert.ToInt32(strSplitArr[3]);
                            if (strSplitArr.Length < 5)
                {
                    Debug.LogError(string.Format("Column is less than 5 in Line {0} CSVCupTeam", nLine));
                }
                item.nMasterServerID = Convert.ToInt32(strSplitArr[4]);
                            if (strSplitArr.Length < 6)
                {
                    Debug.LogError(string.Format("Column is less than 6 in Line {0} CSVCupTeam", nLine));
                }
                item.strOpenTime = strSplitArr[5].Trim();
                            if (strSplitArr.Length < 7)
                {
                    Debug.LogError(string.Format("Column is less than 7 in Line {0} CSVCupTeam", nLine));
                }
                item.nPeriod = Convert.ToInt32(strSplitArr[6]);
                            if (strSplitArr.Length < 8)
                {
                    Debug.LogError(string.Format("Column is less than 8 in Line {0} CSVCupTeam", nLine));
                }
                item.strLoserReward = strSplitArr[7].Trim();
                            if (strSplitArr.Length < 9)
                {
                    Debug.LogError(string.Format("Column is less than 9 in Line {0} CSVCupTeam", nLine));
                }
                item.strWinnerReward = strSplitArr[8].Trim();
                            if (strSplitArr.Length < 10)
                {
                    Debug.LogError(string.Format("Column is less than 10 in Line {0} CSVCupTeam", nLine));
                }
                item.nTeamSize = Convert.ToInt32(strSplitArr[9]);
                            if (strSplitArr.Length < 11)
                {
                    Debug.LogError(string.Format("Column is less than 11 in Line {0} CSVCupTeam", nLine));
                }
                item.nTeamCountMax = Convert.ToInt32(strSplitArr[10]);
                            if (strSplitArr.Length < 12)
                {
                    Debug.LogError(string.Format("Column is less than 12 in Line {0} CSVCupTeam", nLine));
                }
                item.nGuessDuration = Convert.ToInt32(strSplitArr[11]);
                            if (strSplitArr.Length < 13)
                {
                    Debug.LogError(string.Format("Column is less than 13 in Line {0} CSVCupTeam", nLine));
                }
                item.nChampionReward = Convert.ToInt32(strSplitArr[12]);
                            if (strSplitArr.Length < 14)
                {
                    Debug.LogError(string.Format("Column is less than 14 in Line {0} CSVCupTeam", nLine));
                }
                // Cell 13 holds up to four integers separated by '|'. For 10|20 the loop fills
                // slots 0 and 1 and leaves 2 and 3 at 0, and for 1|2|3|4|5 the fifth value is
                // ignored. An empty cell splits into one empty string, which Convert.ToInt32
                // rejects.
                String[] arrTopRewardsStr = strSplitArr[13].Trim().Split('|');
                for(Int32 i = 0; i <= Max_arrTopRewardsIndex && i < arrTopRewardsStr.Length; ++i)
                {
                    item.arrTopRewards[i] = Convert.ToInt32(arrTopRewardsStr[i]);
                }
                            if (strSplitArr.Length < 15)
                {
                    Debug.LogError(string.Format("Column is less than 15 in Line {0} CSVCupTeam", nLine));
                }
                item.strName = strSplitArr[14].Trim();

                // The duplicate is logged, then Dictionary.Add throws ArgumentException on the
                // same key, so the load stops at that row. Rows added before it stay in m_kItems,
                // and the first copy of the id is the one kept.
                if (m_kItems.ContainsKey(item.id))
                {
                    Debug.LogError(string.Format("The id {0} is duplicated in CSVCupTeam, line {1}", item.id, nLine));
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
            // Rows parsed before the failure remain available; only the message text is logged,
            // not the stack trace.
            Debug.LogError("CSVCupTeam load failed");
            Debug.LogError(ex.Message);
            d.Close();
            d.Dispose();
        }
        finally
        {
            // Runs after both the normal and the failed path: the asset is unloaded and _asset set
            // to null, so the loaded text is not held once parsing ends.
            _asset.Unload();
            _asset = null;
        }
    }    public  bool Getd(Int32 csvid, out Int32 nValue)
    {
        // Returns the stored id, which equals csvid whenever the lookup succeeds because each row
        // is keyed by its own id.
        Item item = GetItem(csvid);
        if (item == null) {
            nValue = 0;
            return false;
        }
        nValue = item.id;
        return true;
    }    public  bool GetyoutOpen(Int32 csvid, out string strValue)
    {
        Item item = GetItem(csvid);
        if (item == null) {
            strValue = string.Empty;
            return false;
        }
        strValue = item.nTryoutOpen;
        return true;
    }    public  bool GetTryoutDuration(Int32 csvid, out Int32 nValue)
    {
        // An integer accessor returns 0 both for a missing id and for a row that stores 0; only
        // the bool result tells the two apart.
        Item item = GetItem(csvid);
        if (item == null) {
            nValue = 0;
            return false;
        }
        nValue = item.nTryoutDuration;
        return true;
    }    public  bool GetTryoutShowResultTime(Int32 csvid, out Int32 nValue)
    {
        Item item = GetItem(csvid);
        if (item == null) {
            nValue = 0;
            return false;
        }
        nValue = item.nTryoutShowResultTime;
        return true;
    }    public  bool GetMasterServerID(Int32 csvid, out Int32 nValue)
    {
        Item item = GetItem(csvid);
        if (item == null) {
            nValue = 0;
            return false;
        }
        nValue = item.nMasterServerID;
        return true;
    }    public  bool GetOpenTime(Int32 csvid, out string strValue)
    {
        Item item = GetItem(csvid);
        if (item == null) {
            strValue = string.Empty;
            return false;
        }
        strValue = item.strOpenTime;
        return true;
    }    public  bool GetPeriod(Int32 csvid, out Int32 nValue)
    {
        Item item = GetItem(csvid);
        if (item == null) {
            nValue = 0;
            return false;
        }
        nValue = item.nPeriod;
        return true;
    }    public  bool GetLoserReward(Int32 csvid, out string strValue)
    {
        Item item = GetItem(csvid);
        if (item == null) {
            strValue = string.Empty;
            return false;
        }
        strValue = item.strLoserReward;
        return true;
    }    public  bool GetWinnerReward(Int32 csvid, out string strValue)
    {
        Item item = GetItem(csvid);
        if (item == null) {
            strValue = string.Empty;
            return false;
        }
        strValue = item.strWinnerReward;
        return true;
    }    public  bool GetTeamSize(Int32 csvid, out Int32 nValue)
    {
        Item item = GetItem(csvid);
        if (item == null) {
            nValue = 0;
            return false;
        }
        nValue = item.nTeamSize;
        return true;
    }    public  bool GetTeamCountMax(Int32 csvid, out Int32 nValue)
    {
        Item item = GetItem(csvid);
        if (item == null) {
            nValue = 0;
            return false;
        }
        nValue = item.nTeamCountMax;
        return true;
    }    public  bool GetGuessDuration(Int32 csvid, out Int32 nValue)
    {
        Item item = GetItem(csvid);
        if (item == null) {
            nValue = 0;
            return false;
        }
        nValue = item.nGuessDuration;
        return true;
    }    public  bool GetChampionReward(Int32 csvid, out Int32 nValue)
    {
        Item item = GetItem(csvid);
        if (item == null) {
            nValue = 0;
            return false;
        }
        nValue = item.nChampionReward;
        return true;
    }    public  bool GetName(Int32 csvid, out string strValue)
    {
        // A found row with an empty name cell also gives string.Empty, so here too the return
        // value, not the text, shows whether the id exists.
        Item item = GetItem(csvid);
        if (item == null) {
            strValue = string.Empty;
            return false;
        }
        strValue = item.strName;
        return true;
    }
}
