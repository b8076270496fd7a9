/// <summary>
/// Loads a table of arena level rows from a text asset into a dictionary keyed by each row's
/// integer id and answers per-field lookups on it. IsAssetPreloaded must run first: it loads the
/// asset into the shared static _asset. The first Instance() call then builds the singleton, whose
/// constructor parses that asset in InitCSV and releases it afterwards. Parsing undoes a
/// per-character XOR over the whole text and reads a header line for the expected column count. It
/// then turns each later line into an Item. Every Get accessor finds its row through GetItem and
/// reports through its bool result whether the id exists.
/// </summary>
public class CSVArenaLevel {
    /// <summary>
    /// Path passed to TryLoadExternalAsset in IsAssetPreloaded.
    /// </summary>
    private const string ASSET_PATH_NAME = "CSV/CSVArenaLevel";
    /// <summary>
    /// Set only by Instance and never cleared here, so the table is parsed at most once for the
    /// life of the process.
    /// </summary>
    private static CSVArenaLevel ms_kInstance;
    /// <summary>
    /// Shared between the static IsAssetPreloaded and the instance method InitCSV. Once InitCSV
    /// reaches its try block, the finally unloads this resource and sets it back to null.
    /// </summary>
    private static AssetResource _asset;
    /// <summary>
    /// Public and mutable, keyed by the id column; InitCSV fills it once and GetItem reads it.
    /// </summary>
    public System.Collections.Generic.Dictionary<int, Item> m_kItems = new System.Collections.Generic.Dictionary<int, Item>();
    /// <summary>
    /// Parsing happens right here. If _asset was not preloaded, the instance keeps an empty table,
    /// and because Instance caches it, a later preload never refills it.
    /// </summary>
    private CSVArenaLevel() {
        InitCSV();
    }
    static CSVArenaLevel() {
    }
    /// <summary>
    /// The first call does the whole parse on the calling thread, so IsAssetPreloaded should have
    /// returned true before it.
    /// </summary>
    public static CSVArenaLevel Instance() {
        if (ms_kInstance == null) {
            ms_kInstance = new CSVArenaLevel();
        }
        return ms_kInstance;
    }
    /// <summary>
    /// Asks the loader only while _asset is null, so repeated calls reuse the same resource until
    /// InitCSV clears it. A false result with no error logged means the resource exists but does
    /// not yet report IsLoaded.
    /// </summary>
    public static bool IsAssetPreloaded() {
        if (_asset == null) {
            _asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
            if (_asset == null) {
                UnityEngine.Debug.LogError("CSVArenaLevel file is missing, since it is null when IsAssetPreloaded! ");
            }
        }
        return _asset != null && _asset.IsLoaded;
    }
    /// <summary>
    /// Returns null for an unknown id instead of throwing; every Get accessor below relies on this
    /// to report a missing row.
    /// </summary>
    public Item GetItem(int nIndex) {
        Item item;
        if (m_kItems.TryGetValue(nIndex, out item)) {
            return item;
        }
        return null;
    }
    /// <summary>
    /// The three early returns sit before the try block, so on those paths _asset is neither
    /// unloaded nor cleared.
    /// </summary>
    private void InitCSV() {
        if (_asset == null) {
            UnityEngine.Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVArenaLevel");
            return;
        }
        if (!_asset.IsLoaded) {
            UnityEngine.Debug.LogError(" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
            return;
        }
        // The as cast yields null when the asset is not a TextAsset; the method then returns
        // without logging anything.
        UnityEngine.TextAsset textAsset = _asset.Asset as UnityEngine.TextAsset;
        if (textAsset == null) {
            return;
        }
        // The bytes are decoded as UTF-8 and each char except 0 and 255 is XORed with 255,
        // flipping its low eight bits. For example, 65 becomes 190, and 190 would go back to 65.
        // Skipping 0 and 255 stops those two from turning into each other.
        char[] chars = System.Text.Encoding.UTF8.GetChars(textAsset.bytes);
        for (int index = 0; index < chars.Length; index++) {
            if (chars[index] != 255 && chars[index] != 0) {
                chars[index] = (char)(chars[index] ^ 255);
            }
        }
        // Re-encoding to UTF-8 lets StreamReader split the transformed text into lines.
        byte[] data = System.Text.Encoding.UTF8.GetBytes(new string(chars));
        System.IO.MemoryStream stream = new System.IO.MemoryStream(data);
        System.IO.StreamReader reader = null;
        try {
            reader = new System.IO.StreamReader(stream, System.Text.Encoding.UTF8);
            // The first two lines are discarded unread. The third is the header, and its field
            // count is what every data row is compared against.
            reader.ReadLine();
            reader.ReadLine();
            string line = reader.ReadLine();
            string[] columns = CSVReader.SplitCsvLine(line);
            int columnCount = columns.Length;
            line = reader.ReadLine();
            int lineNumber = 4;
            while (line != null) {
                columns = CSVReader.SplitCsvLine(line);
                // A count mismatch is only logged; the row is still parsed column by column.
                if (columns.Length != columnCount) {
                    UnityEngine.Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVArenaLevel: {1} != {2}", lineNumber, columns.Length, columnCount));
                }
                Item item = new Item();
                // Each of these checks logs but does not skip the read that follows. A short row
                // therefore throws IndexOutOfRangeException at its first missing column, and the
                // catch below ends the load while keeping the rows already added.
                if (0 >= columns.Length) {
                    UnityEngine.Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVArenaLevel", lineNumber));
                }
                // Convert.ToInt32 treats a null string as 0, but it throws FormatException on
                // empty or non-numeric text, which also ends the load through the catch.
                item.id = System.Convert.ToInt32(columns[0]);
                if (1 >= columns.Length) {
                    UnityEngine.Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVArenaLevel", lineNumber));
                }
                item.nType = System.Convert.ToInt32(columns[1]);
                if (2 >= columns.Length) {
                    UnityEngine.Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVArenaLevel", lineNumber));
                }
                item.nSubType = System.Convert.ToInt32(columns[2]);
                if (3 >= columns.Length) {
                    UnityEngine.Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVArenaLevel", lineNumber));
                }
                // String cells are trimmed here, while integer cells go to Convert.ToInt32
                // untrimmed, which accepts leading and trailing white space.
                item.strName = columns[3].Trim();
                if (4 >= columns.Length) {
                    UnityEngine.Debug.LogError(string.Format("Column is less than 5 in Line {0} CSVArenaLevel", lineNumber));
                }
                item.strIcon = columns[4].Trim();
                if (5 >= columns.Length) {
                    UnityEngine.Debug.LogError(string.Format("Column is less than 6 in Line {0} CSVArenaLevel", lineNumber));
                }
                item.strGB = columns[5].Trim();
                if (6 >= columns.Length) {
                    UnityEngine.Debug.LogError(string.Format("Column is less than 7 in Line {0} CSVArenaLevel", lineNumber));
                }
                // Columns 0 through 26 map in order onto the Item fields; adding or moving a
                // column in the file means shifting every index after it.
                item.nTotalBattleCount = System.Convert.ToInt32(columns[6]);
                if (7 >= columns.Length) {
                    UnityEngine.Debug.LogError(string.Format("Column is less than 8 in Line {0} CSVArenaLevel", lineNumber));
                }
                item.nAdvNeedWinCount = System.Convert.ToInt32(columns[7]);
                if (8 >= columns.Length) {
                    UnityEngine.Debug.LogError(string.Format("Column is less than 9 in Line {0} CSVArenaLevel", lineNumber));
                }
                item.nAdvNeedPoint = System.Convert.ToInt32(columns[8]);
                if (9 >= columns.Length) {
                    UnityEngine.Debug.LogError(string.Format("Column is less than 10 in Line {0} CSVArenaLevel", lineNumber));
                }
                item.nAddWinPoint = System.Convert.ToInt32(columns[9]);
                if (10 >= columns.Length) {
                    UnityEngine.Debug.LogError(string.Format("Column is less than 11 in Line {0} CSVArenaLevel", lineNumber));
                }
                item.nAddLosePoint = System.Convert.ToInt32(columns[10]);
                if (11 >= columns.Length) {
                    UnityEngine.Debug.LogError(string.Format("Column is less than 12 in Line {0} CSVArenaLevel", lineNumber));
                }
                item.nReduceLosePoint = System.Convert.ToInt32(columns[11]);
                if (12 >= columns.Length) {
                    UnityEngine.Debug.LogError(string.Format("Column is less than 13 in Line {0} CSVArenaLevel", lineNumber));
                }
                item.nAdvLoseReducePoint = System.Convert.ToInt32(columns[12]);
                if (13 >= columns.Length) {
                    UnityEngine.Debug.LogError(string.Format("Column is less than 14 in Line {0} CSVArenaLevel", lineNumber));
                }
                // From index 13 onward every column is kept as trimmed text; any parsing of these
                // range, level and reward strings happens outside this class.
                item.strNormalTargetRange = columns[13].Trim();
                if (14 >= columns.Length) {
                    UnityEngine.Debug.LogError(string.Format("Column is less than 15 in Line {0} CSVArenaLevel", lineNumber));
                }
                item.strWeaklTargetRange = columns[14].Trim();
                if (15 >= columns.Length) {
                    UnityEngine.Debug.LogError(string.Format("Column is less than 16 in Line {0} CSVArenaLevel", lineNumber));
                }
                item.strPowerTargetRange = columns[15].Trim();
                if (16 >= columns.Length) {
                    UnityEngine.Debug.LogError(string.Format("Column is less than 17 in Line {0} CSVArenaLevel", lineNumber));
                }
                item.strNormalLevel = columns[16].Trim();
                if (17 >= columns.Length) {
                    UnityEngine.Debug.LogError(string.Format("Column is less than 18 in Line {0} CSVArenaLevel", lineNumber));
                }
                item.strAdvlevel = columns[17].Trim();
                if (18 >= columns.Length) {
                    UnityEngine.Debug.LogError(string.Format("Column is less than 19 in Line {0} CSVArenaLevel", lineNumber));
                }
                item.strLoserReward = columns[18].Trim();
                if (19 >= columns.Length) {
                    UnityEngine.Debug.LogError(string.Format("Column is less than 20 in Line {0} CSVArenaLevel", lineNumber));
                }
                item.strNormalWinnerReward = columns[19].Trim();
                if (20 >= columns.Length) {
                    UnityEngine.Debug.LogError(string.Format("Column is less than 21 in Line {0} CSVArenaLevel", lineNumber));
                }
                item.strEarlyWinnerReward = columns[20].Trim();
                if (21 >= columns.Length) {
                    UnityEngine.Debug.LogError(string.Format("Column is less than 22 in Line {0} CSVArenaLevel", lineNumber));
                }
                item.strDailyReward = columns[21].Trim();
                if (22 >= columns.Length) {
                    UnityEngine.Debug.LogError(string.Format("Column is less than 23 in Line {0} CSVArenaLevel", lineNumber));
                }
                item.strDailyStoneReward = columns[22].Trim();
                if (23 >= columns.Length) {
                    UnityEngine.Debug.LogError(string.Format("Column is less than 24 in Line {0} CSVArenaLevel", lineNumber));
                }
                item.strLevelUpReward = columns[23].Trim();
                if (24 >= columns.Length) {
                    UnityEngine.Debug.LogError(string.Format("Column is less than 25 in Line {0} CSVArenaLevel", lineNumber));
                }
                item.strLevelUpStoneReward = columns[24].Trim();
                if (25 >= columns.Length) {
                    UnityEngine.Debug.LogError(string.Format("Column is less than 26 in Line {0} CSVArenaLevel", lineNumber));
                }
                item.strAdvLoserReward = columns[25].Trim();
                if (26 >= columns.Length) {
                    UnityEngine.Debug.LogError(string.Format("Column is less than 27 in Line {0} CSVArenaLevel", lineNumber));
                }
                item.strAdvWinnerReward = columns[26].Trim();
                // A duplicate id is logged, and then Dictionary.Add throws ArgumentException. The
                // first row with that id is kept and the load stops at the duplicate.
                if (m_kItems.ContainsKey(item.id)) {
                    UnityEngine.Debug.LogError(string.Format("The id {0} is duplicated in CSVArenaLevel, line {1}", item.id, lineNumber));
                }
                m_kItems.Add(item.id, item);
                line = reader.ReadLine();
                lineNumber++;
            }
            // Reached only when every line parsed; on failure the catch closes the reader instead.
            reader.Close();
        } catch (System.Exception ex) {
            UnityEngine.Debug.LogError("CSVArenaLevel load failed");
            UnityEngine.Debug.LogError(ex.Message);
            if (reader != null) {
                reader.Close();
            }
        } finally {
            // The finally runs after both success and failure, so the resource is released either
            // way. A later IsAssetPreloaded would load it again, but the cached singleton never
            // parses it a second time.
            _asset.Unload();
            _asset = null;
        }
    }
    /// <summary>
    /// The dictionary key is the row's id, so a found row always gives back the same value as
    /// csvid.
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
    /// <summary>
    /// Like every integer accessor here, this writes 0 and returns false for an unknown id. The
    /// bool is what tells a missing row from a stored 0.
    /// </summary>
    public bool GetType(int csvid, out int nValue) {
        Item item = GetItem(csvid);
        if (item == null) {
            nValue = 0;
            return false;
        }
        nValue = item.nType;
        return true;
    }
    public bool GetSubType(int csvid, out int nValue) {
        Item item = GetItem(csvid);
        if (item == null) {
            nValue = 0;
            return false;
        }
        nValue = item.nSubType;
        return true;
    }
    /// <summary>
    /// String accessors write string.Empty for an unknown id; a found row can also hold an empty
    /// string after trimming, so check the bool.
    /// </summary>
    public bool GetName(int csvid, out string strValue) {
        Item item = GetItem(csvid);
        if (item == null) {
            strValue = string.Empty;
            return false;
        }
        strValue = item.strName;
        return true;
    }
    public bool GetIcon(int csvid, out string strValue) {
        Item item = GetItem(csvid);
        if (item == null) {
            strValue = string.Empty;
            return false;
        }
        strValue = item.strIcon;
        return true;
    }
    public bool GetGB(int csvid, out string strValue) {
        Item item = GetItem(csvid);
        if (item == null) {
            strValue = string.Empty;
            return false;
        }
        strValue = item.strGB;
        return true;
    }
    /// <summary>
    /// Read from column index 6 of the row.
    /// </summary>
    public bool GetTotalBattleCount(int csvid, out int nValue) {
        Item item = GetItem(csvid);
        if (item == null) {
            nValue = 0;
            return false;
        }
        nValue = item.nTotalBattleCount;
        return true;
    }
    public bool GetAdvNeedWinCount(int csvid, out int nValue) {
        Item item = GetItem(csvid);
        if (item == null) {
            nValue = 0;
            return false;
        }
        nValue = item.nAdvNeedWinCount;
        return true;
    }
    /// <summary>
    /// Read from column index 8.
    /// </summary>
    public bool GetAdvNeedPoint(int csvid, out int nValue) {
        Item item = GetItem(csvid);
        if (item == null) {
            nValue = 0;
            return false;
        }
        nValue = item.nAdvNeedPoint;
        return true;
    }
    public bool GetAddWinPoint(int csvid, out int nValue) {
        Item item = GetItem(csvid);
        if (item == null) {
            nValue = 0;
            return false;
        }
        nValue = item.nAddWinPoint;
        return true;
    }
    /// <summary>
    /// Read from column index 10.
    /// </summary>
    public bool GetAddLosePoint(int csvid, out int nValue) {
        Item item = GetItem(csvid);
        if (item == null) {
            nValue = 0;
            return false;
        }
        nValue = item.nAddLosePoint;
        return true;
    }
    public bool GetReduceLosePoint(int csvid, out int nValue) {
        Item item = GetItem(csvid);
        if (item == null) {
            nValue = 0;
            return false;
        }
        nValue = item.nReduceLosePoint;
        return true;
    }
    /// <summary>
    /// Read from column index 12, the last integer column.
    /// </summary>
    public bool GetAdvLoseReducePoint(int csvid, out int nValue) {
        Item item = GetItem(csvid);
        if (item == null) {
            nValue = 0;
            return false;
        }
        nValue = item.nAdvLoseReducePoint;
        return true;
    }
    /// <summary>
    /// Untrimmed content is never stored; this is the trimmed text of column index 13.
    /// </summary>
    public bool GetNormalTargetRange(int csvid, out string strValue) {
        Item item = GetItem(csvid);
        if (item == null) {
            strValue = string.Empty;
            return false;
        }
        strValue = item.strNormalTargetRange;
        return true;
    }
    public bool GetWeaklTargetRange(int csvid, out string strValue) {
        Item item = GetItem(csvid);
        if (item == null) {
            strValue = string.Empty;
            return false;
        }
        strValue = item.strWeaklTargetRange;
        return true;
    }
    public bool GetPowerTargetRange(int csvid, out string strValue) {
        Item item = GetItem(csvid);
        if (item == null) {
            strValue = string.Empty;
            return false;
        }
        strValue = item.strPowerTargetRange;
        return true;
    }
    /// <summary>
    /// Trimmed text of column index 16.
    /// </summary>
    public bool GetNormalLevel(int csvid, out string strValue) {
        Item item = GetItem(csvid);
        if (item == null) {
            strValue = string.Empty;
            return false;
        }
        strValue = item.strNormalLevel;
        return true;
    }
    public bool GetAdvlevel(int csvid, out string strValue) {
        Item item = GetItem(csvid);
        if (item == null) {
            strValue = string.Empty;
            return false;
        }
        strValue = item.strAdvlevel;
        return true;
    }
    /// <summary>
    /// Trimmed text of column index 18.
    /// </summary>
    public bool GetLoserReward(int csvid, out string strValue) {
        Item item = GetItem(csvid);
        if (item == null) {
            strValue = string.Empty;
            return false;
        }
        strValue = item.strLoserReward;
        return true;
    }
    public bool GetNormalWinnerReward(int csvid, out string strValue) {
        Item item = GetItem(csvid);
        if (item == null) {
            strValue = string.Empty;
            return false;
        }
        strValue = item.strNormalWinnerReward;
        return true;
    }
    public bool GetEarlyWinnerReward(int csvid, out string strValue) {
        Item item = GetItem(csvid);
        if (item == null) {
            strValue = string.Empty;
            return false;
        }
        strValue = item.strEarlyWinnerReward;
        return true;
    }
    /// <summary>
    /// Trimmed text of column index 21.
    /// </summary>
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
    /// Trimmed text of column index 23.
    /// </summary>
    public bool GetLevelUpReward(int csvid, out string strValue) {
        Item item = GetItem(csvid);
        if (item == null) {
            strValue = string.Empty;
            return false;
        }
        strValue = item.strLevelUpReward;
        return true;
    }
    public bool GetLevelUpStoneReward(int csvid, out string strValue) {
        Item item = GetItem(csvid);
        if (item == null) {
            strValue = string.Empty;
            return false;
        }
        strValue = item.strLevelUpStoneReward;
        return true;
    }
    /// <summary>
    /// Trimmed text of column index 25.
    /// </summary>
    public bool GetAdvLoserReward(int csvid, out string strValue) {
        Item item = GetItem(csvid);
        if (item == null) {
            strValue = string.Empty;
            return false;
        }
        strValue = item.strAdvLoserReward;
        return true;
    }
    /// <summary>
    /// Trimmed text of column index 26, the last column read; extra columns beyond it are ignored
    /// apart from the count check.
    /// </summary>
    public bool GetAdvWinnerReward(int csvid, out string strValue) {
        Item item = GetItem(csvid);
        if (item == null) {
            strValue = string.Empty;
            return false;
        }
        strValue = item.strAdvWinnerReward;
        return true;
    }
    /// <summary>
    /// One parsed row, with fields in file column order. GetItem returns the stored instance
    /// itself, so any change a caller makes to it is seen by every later lookup of that id.
    /// </summary>
    public class Item {
        public int id;
        public int nType;
        public int nSubType;
        public string strName;
        public string strIcon;
        public string strGB;
        public int nTotalBattleCount;
        public int nAdvNeedWinCount;
        public int nAdvNeedPoint;
        public int nAddWinPoint;
        public int nAddLosePoint;
        public int nReduceLosePoint;
        public int nAdvLoseReducePoint;
        public string strNormalTargetRange;
        public string strWeaklTargetRange;
        public string strPowerTargetRange;
        public string strNormalLevel;
        public string strAdvlevel;
        public string strLoserReward;
        public string strNormalWinnerReward;
        public string strEarlyWinnerReward;
        public string strDailyReward;
        public string strDailyStoneReward;
        public string strLevelUpReward;
        public string strLevelUpStoneReward;
        public string strAdvLoserReward;
        public string strAdvWinnerReward;
    }
}
