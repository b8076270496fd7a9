/// <summary>
/// Loads a five-column arena level reward table from a text asset into a dictionary keyed by
/// integer id, using the same sequence as the level table. IsAssetPreloaded fills the static _asset
/// first. The first Instance() call then parses it in InitCSV, which undoes the per-character XOR,
/// takes the third line as the column-count header and releases the asset. Each Get accessor finds
/// its row through GetItem and returns false, with 0 or string.Empty, when the id is absent.
/// </summary>
public class CSVArenaLevelReward {
    private const string ASSET_PATH_NAME = "CSV/CSVArenaLevelReward";
    private static CSVArenaLevelReward ms_kInstance;
    /// <summary>
    /// Set by IsAssetPreloaded and cleared in the finally block of InitCSV once parsing starts.
    /// </summary>
    private static AssetResource _asset;
    public System.Collections.Generic.Dictionary<int, Item> m_kItems = new System.Collections.Generic.Dictionary<int, Item>();
    /// <summary>
    /// Parses immediately; without a prior successful preload the cached instance keeps an empty
    /// table for good.
    /// </summary>
    private CSVArenaLevelReward() {
        InitCSV();
    }
    static CSVArenaLevelReward() {
    }
    public static CSVArenaLevelReward Instance() {
        if (ms_kInstance == null) {
            ms_kInstance = new CSVArenaLevelReward();
        }
        return ms_kInstance;
    }
    /// <summary>
    /// Returns true only when the loader supplied a resource that reports IsLoaded; later calls
    /// reuse it until InitCSV clears it.
    /// </summary>
    public static bool IsAssetPreloaded() {
        if (_asset == null) {
            _asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
            if (_asset == null) {
                UnityEngine.Debug.LogError("CSVArenaLevelReward file is missing, since it is null when IsAssetPreloaded! ");
            }
        }
        return _asset != null && _asset.IsLoaded;
    }
    public Item GetItem(int nIndex) {
        Item item;
        if (m_kItems.TryGetValue(nIndex, out item)) {
            return item;
        }
        return null;
    }
    private void InitCSV() {
        if (_asset == null) {
            UnityEngine.Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVArenaLevelReward");
            return;
        }
        if (!_asset.IsLoaded) {
            UnityEngine.Debug.LogError(" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
            return;
        }
        UnityEngine.TextAsset textAsset = _asset.Asset as UnityEngine.TextAsset;
        if (textAsset == null) {
            return;
        }
        // Each char except 0 and 255 has its low eight bits flipped, so 65 becomes 190; those two
        // values are skipped so they do not turn into each other.
        char[] chars = System.Text.Encoding.UTF8.GetChars(textAsset.bytes);
        for (int index = 0; index < chars.Length; index++) {
            if (chars[index] != 255 && chars[index] != 0) {
                chars[index] = (char)(chars[index] ^ 255);
            }
        }
        byte[] data = System.Text.Encoding.UTF8.GetBytes(new string(chars));
        System.IO.MemoryStream stream = new System.IO.MemoryStream(data);
        System.IO.StreamReader reader = null;
        try {
            reader = new System.IO.StreamReader(stream, System.Text.Encoding.UTF8);
            reader.ReadLine();
            reader.ReadLine();
            string line = reader.ReadLine();
            string[] columns = CSVReader.SplitCsvLine(line);
            int columnCount = columns.Length;
            line = reader.ReadLine();
            int lineNumber = 4;
            while (line != null) {
                columns = CSVReader.SplitCsvLine(line);
                if (columns.Length != columnCount) {
                    UnityEngine.Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVArenaLevelReward: {1} != {2}", lineNumber, columns.Length, columnCount));
                }
                Item item = new Item();
                // These checks only log. A short row then throws IndexOutOfRangeException on its
                // next read, which ends the load and keeps the rows added so far.
                if (0 >= columns.Length) {
                    UnityEngine.Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVArenaLevelReward", lineNumber));
                }
                item.id = System.Convert.ToInt32(columns[0]);
                if (1 >= columns.Length) {
                    UnityEngine.Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVArenaLevelReward", lineNumber));
                }
                item.strDailyReward = columns[1].Trim();
                if (2 >= columns.Length) {
                    UnityEngine.Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVArenaLevelReward", lineNumber));
                }
                item.strDailyStoneReward = columns[2].Trim();
                if (3 >= columns.Length) {
                    UnityEngine.Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVArenaLevelReward", lineNumber));
                }
                // Column index 3 must be an integer; empty or non-numeric text throws
                // FormatException and ends the load.
                item.nRewardLevel = System.Convert.ToInt32(columns[3]);
                if (4 >= columns.Length) {
                    UnityEngine.Debug.LogError(string.Format("Column is less than 5 in Line {0} CSVArenaLevelReward", lineNumber));
                }
                item.nStoneTotalNum = System.Convert.ToInt32(columns[4]);
                // After this log, Dictionary.Add throws on the repeated id, so the first row wins
                // and parsing stops.
                if (m_kItems.ContainsKey(item.id)) {
                    UnityEngine.Debug.LogError(string.Format("The id {0} is duplicated in CSVArenaLevelReward, line {1}", item.id, lineNumber));
                }
                m_kItems.Add(item.id, item);
                line = reader.ReadLine();
                lineNumber++;
            }
            reader.Close();
        } catch (System.Exception ex) {
            UnityEngine.Debug.LogError("CSVArenaLevelReward load failed");
            UnityEngine.Debug.LogError(ex.Message);
            if (reader != null) {
                reader.Close();
            }
        } finally {
            // Runs after both success and failure, releasing the resource so a later preload would
            // fetch it again.
            _asset.Unload();
            _asset = null;
        }
    }
    /// <summary>
    /// Since the key is the id, a found row gives back csvid itself.
    /// </summary>
    public bool Getd(int csvid, out int nValue) {
        Item item = GetItem(csvid);
        if (item == null) {
            nValue = 0;
            return false;
        }
        nValue = item.id;
        return true;
    }
    public bool GetDailyReward(int csvid, out string strValue) {
        Item item = GetItem(csvid);
        if (item == null) {
            strValue = string.Empty;
            return false;
        }
        strValue = item.strDailyReward;
        return true;
    }
    public bool GetDailyStoneReward(int csvid, out string strValue) {
        Item item = GetItem(csvid);
        if (item == null) {
            strValue = string.Empty;
            return false;
        }
        strValue = item.strDailyStoneReward;
        return true;
    }
    /// <summary>
    /// Writes 0 and returns false for an unknown id, so the bool separates a missing row from a
    /// stored 0.
    /// </summary>
    public bool GetRewardLevel(int csvid, out int nValue) {
        Item item = GetItem(csvid);
        if (item == null) {
            nValue = 0;
            return false;
        }
        nValue = item.nRewardLevel;
        return true;
    }
    public bool GetStoneTotalNum(int csvid, out int nValue) {
        Item item = GetItem(csvid);
        if (item == null) {
            nValue = 0;
            return false;
        }
        nValue = item.nStoneTotalNum;
        return true;
    }
    /// <summary>
    /// One row in file column order; the instance returned by GetItem is the stored one, so caller
    /// changes persist.
    /// </summary>
    public class Item {
        public int id;
        public string strDailyReward;
        public string strDailyStoneReward;
        public int nRewardLevel;
        public int nStoneTotalNum;
    }
}
