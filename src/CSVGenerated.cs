/// <summary>
/// Builds three in-memory lookup tables from packaged CSV text assets, one singleton class per
/// table, with each row held as a nested Item keyed by the integer in its first column. For each
/// class, IsAssetPreloaded must be called and return true before the first Instance() call, because
/// the private constructor parses the asset cached in the static _asset field and then unloads and
/// clears it. Parsing decodes the bytes as UTF-8, XORs each character with 0xFF, treats the first
/// three lines as headers and converts each later row column by column. Every getter returns true
/// with the value on a hit, or false with 0, 0f or string.Empty on a miss.
/// </summary>
public class CSVStone {
    /// <summary>
    /// Path handed to the AssetLoader in IsAssetPreloaded; it is the only place the table's source
    /// is named.
    /// </summary>
    private const string ASSET_PATH_NAME = "CSV/CSVStone";
    /// <summary>
    /// Created lazily by Instance(); once set it is never replaced, so the table is parsed at most
    /// once per run.
    /// </summary>
    private static CSVStone ms_kInstance;
    /// <summary>
    /// Shared between the static preload check and the instance load: IsAssetPreloaded fills it,
    /// InitCSV reads it and, once its try block is entered, unloads it and sets it back to null.
    /// </summary>
    private static AssetResource _asset;

    /// <summary>
    /// Filled only by InitCSV during construction. The field is public and mutable, so anything a
    /// caller adds or removes here is seen by every later GetItem and getter call.
    /// </summary>
    public System.Collections.Generic.Dictionary<int, CSVStone.Item> m_kItems = new System.Collections.Generic.Dictionary<int, CSVStone.Item>();
    /// <summary>
    /// Parsing happens inside the constructor, so the first Instance() call pays the full load cost
    /// and depends on _asset already being loaded.
    /// </summary>
    private CSVStone() {
        InitCSV();
    }

    static CSVStone() {
    }

    /// <summary>
    /// If the first call happens before a successful preload, the instance is still created with an
    /// empty m_kItems and stays that way, because ms_kInstance is never reset and InitCSV is not
    /// run again.
    /// </summary>
    public static CSVStone Instance() {
        if (ms_kInstance == null) {
            ms_kInstance = new CSVStone();
        }
        return ms_kInstance;
    }

    /// <summary>
    /// Loads the asset only when nothing is cached, so repeated calls reuse one handle. Returns
    /// true only when a handle exists and reports IsLoaded. If this is called again after the
    /// instance has been built, it loads the asset a second time, but no code here parses it again.
    /// </summary>
    public static bool IsAssetPreloaded() {
        if (_asset == null) {
            _asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
            if (_asset == null) {
                UnityEngine.Debug.LogError((object)"CSVStone file is missing, since it is null when IsAssetPreloaded! ");
            }
        }
        return _asset != null && _asset.IsLoaded;
    }

    /// <summary>
    /// TryGetValue keeps a missing id from throwing. The caller gets null instead, which is how
    /// every getter below detects a miss.
    /// </summary>
    public CSVStone.Item GetItem(int nIndex) {
        CSVStone.Item kvalue;
        if (m_kItems.TryGetValue(nIndex, out kvalue)) {
            return kvalue;
        }
        return null;
    }

    /// <summary>
    /// Order matters: validate the cached asset, reverse the XOR transform, read the header, parse
    /// the rows, then release the asset in finally. The three early returns happen before the try,
    /// so in those cases _asset is neither unloaded nor cleared.
    /// </summary>
    private void InitCSV() {
        // Reached when Instance() runs before IsAssetPreloaded has cached a handle, or when that
        // load returned null. The table is left empty.
        if (_asset == null) {
            UnityEngine.Debug.LogError((object)"_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVStone");
            return;
        }
        // The handle exists but has not finished loading; the method returns and leaves _asset in
        // place.
        if (!_asset.IsLoaded) {
            UnityEngine.Debug.LogError((object)" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
            return;
        }
        // The as-cast yields null when the loaded object is not a TextAsset, and the method then
        // returns without logging anything.
        UnityEngine.TextAsset ta = _asset.Asset as UnityEngine.TextAsset;
        if (ta == null) {
            return;
        }
        // Treats the raw asset bytes as UTF-8 so that the XOR below works on characters, not
        // bytes.
        char[] chars = System.Text.Encoding.UTF8.GetChars(ta.bytes);
        // Flips the low eight bits of every character. For example, 'A' (0x41) becomes 0xBE, and a
        // character above 0xFF, such as 0x4E2D, becomes 0x4ED2. Applying the same loop twice
        // restores the input.
        for (int i = 0; i < chars.Length; i++) {
            // Characters 0 and 0xFF map onto each other under XOR 0xFF, so leaving both unchanged
            // keeps the transform one-to-one on everything else. It is still its own inverse.
            if ((chars[i] == 0xFF) || (chars[i] == 0)) {
                continue;
            }
            chars[i] = (char)(chars[i] ^ 0xFF);
        }
        string strRawContent = new string(chars);
        // The characters are re-encoded to UTF-8 so that a StreamReader can split the text into
        // lines.
        byte[] data = System.Text.Encoding.UTF8.GetBytes(strRawContent);
        System.IO.MemoryStream ms = new System.IO.MemoryStream(data);
        // Declared outside the try so that the catch block can also close the reader.
        System.IO.StreamReader sr = null;
        try {
            sr = new System.IO.StreamReader((System.IO.Stream)ms, System.Text.Encoding.UTF8);
            // The first two lines are discarded. The third is split only to fix the expected
            // column count for every data row.
            sr.ReadLine();
            sr.ReadLine();
            string strLine = sr.ReadLine();
            string[] strArray = CSVReader.SplitCsvLine(strLine);
            int nColumnCount = strArray.Length;
            strLine = sr.ReadLine();
            int line = 4;
            while (strLine != null) {
                strArray = CSVReader.SplitCsvLine(strLine);
                // A mismatch is only logged. A row with extra columns is still parsed and the
                // extras are ignored. A row with too few columns fails at the first missing index
                // below.
                if ((strArray.Length != nColumnCount)) {
                    UnityEngine.Debug.LogError((object)string.Format("ColumnNum is not equal in line {0} of CSVStone: {1} != {2}", ((object)(line)), ((object)(strArray.Length)), ((object)(nColumnCount))));
                }
                CSVStone.Item value = new CSVStone.Item();
                // Each of these length checks only logs. The next index runs anyway, so a short
                // row throws IndexOutOfRangeException, the catch ends the whole load, and rows
                // already added are kept.
                if ((0 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 1 in Line {0} CSVStone", ((object)(line))));
                }
                // Convert.ToInt32 allows surrounding whitespace, so " 12 " gives 12. An empty cell
                // throws FormatException, and a value beyond Int32 throws OverflowException.
                // Either way the catch below stops the load.
                value.id = System.Convert.ToInt32(strArray[0]);
                if ((1 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 2 in Line {0} CSVStone", ((object)(line))));
                }
                // Text cells are trimmed, so " name " is stored as "name". Numeric cells are not
                // trimmed.
                value.strName = strArray[1].Trim();
                if ((2 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 3 in Line {0} CSVStone", ((object)(line))));
                }
                value.nType = System.Convert.ToInt32(strArray[2]);
                if ((3 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 4 in Line {0} CSVStone", ((object)(line))));
                }
                value.nLevel = System.Convert.ToInt32(strArray[3]);
                if ((4 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 5 in Line {0} CSVStone", ((object)(line))));
                }
                value.nUpgradeTimes = System.Convert.ToInt32(strArray[4]);
                if ((5 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 6 in Line {0} CSVStone", ((object)(line))));
                }
                value.nUseStone = System.Convert.ToInt32(strArray[5]);
                if ((6 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 7 in Line {0} CSVStone", ((object)(line))));
                }
                value.nNeedCardSoul = System.Convert.ToInt32(strArray[6]);
                if ((7 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 8 in Line {0} CSVStone", ((object)(line))));
                }
                value.nWuli = System.Convert.ToInt32(strArray[7]);
                if ((8 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 9 in Line {0} CSVStone", ((object)(line))));
                }
                value.nZhili = System.Convert.ToInt32(strArray[8]);
                if ((9 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 10 in Line {0} CSVStone", ((object)(line))));
                }
                value.nBingli = System.Convert.ToInt32(strArray[9]);
                if ((10 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 11 in Line {0} CSVStone", ((object)(line))));
                }
                value.strUpgrade = strArray[10].Trim();
                if ((11 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 12 in Line {0} CSVStone", ((object)(line))));
                }
                value.strStone = strArray[11].Trim();
                // A duplicate id is logged first, then Dictionary.Add throws ArgumentException for
                // it. The load stops in the catch, and the earlier row with that id stays in the
                // table.
                if (m_kItems.ContainsKey(value.id)) {
                    UnityEngine.Debug.LogError((object)string.Format("The id {0} is duplicated in CSVStone, line {1}", ((object)(value.id)), ((object)(line))));
                }
                // Rows are keyed by their own id, which is why Getd returns the same number it was
                // asked for.
                m_kItems.Add(value.id, value);
                // Reading the next line before incrementing line keeps the counter in step with
                // strLine. The loop ends when ReadLine returns null at end of stream.
                strLine = sr.ReadLine();
                line = (line + 1);
            }
            // Closes the reader on the success path; the catch closes it on the failure path.
            sr.Close();
            ((System.IO.TextReader)(sr)).Dispose();
        }
        catch (System.Exception exception) {
            // The exception is swallowed after logging, so construction still completes and
            // Instance() returns a table holding whatever rows were parsed before the failure.
            UnityEngine.Debug.LogError((object)"CSVStone load failed");
            UnityEngine.Debug.LogError((object)exception.Message);
            sr.Close();
            ((System.IO.TextReader)(sr)).Dispose();
        }
        finally {
            // Runs after success or failure alike, so the asset is released once its text has been
            // consumed. A later IsAssetPreloaded call then has to load the asset again.
            _asset.Unload();
            _asset = null;
        }
    }

    /// <summary>
    /// On a hit, nValue equals csvid, since rows are stored under their own id. The result mainly
    /// tells whether the id exists.
    /// </summary>
    public bool Getd(int csvid, out int nValue) {
        CSVStone.Item item = GetItem(csvid);
        if ((item == null)) {
            nValue = 0;
            return false;
        }
        nValue = item.id;
        return true;
    }

    /// <summary>
    /// On a miss the out value is string.Empty, not null, so callers that ignore the return value
    /// can still use the string safely.
    /// </summary>
    public bool GetName(int csvid, out string strValue) {
        CSVStone.Item item = GetItem(csvid);
        if ((item == null)) {
            strValue = string.Empty;
            return false;
        }
        strValue = item.strName;
        return true;
    }

    /// <summary>
    /// Takes an int and an out parameter, so it overloads rather than replaces object.GetType(). A
    /// stored 0 and a miss both yield 0, and only the return value tells them apart.
    /// </summary>
    public bool GetType(int csvid, out int nValue) {
        CSVStone.Item item = GetItem(csvid);
        if ((item == null)) {
            nValue = 0;
            return false;
        }
        nValue = item.nType;
        return true;
    }

    public bool GetLevel(int csvid, out int nValue) {
        CSVStone.Item item = GetItem(csvid);
        if ((item == null)) {
            nValue = 0;
            return false;
        }
        nValue = item.nLevel;
        return true;
    }

    /// <summary>
    /// Same lookup-or-default pattern as the other getters; each call does its own dictionary
    /// lookup.
    /// </summary>
    public bool GetUpgradeTimes(int csvid, out int nValue) {
        CSVStone.Item item = GetItem(csvid);
        if ((item == null)) {
            nValue = 0;
            return false;
        }
        nValue = item.nUpgradeTimes;
        return true;
    }

    public bool GetUseStone(int csvid, out int nValue) {
        CSVStone.Item item = GetItem(csvid);
        if ((item == null)) {
            nValue = 0;
            return false;
        }
        nValue = item.nUseStone;
        return true;
    }

    public bool GetNeedCardSoul(int csvid, out int nValue) {
        CSVStone.Item item = GetItem(csvid);
        if ((item == null)) {
            nValue = 0;
            return false;
        }
        nValue = item.nNeedCardSoul;
        return true;
    }

    /// <summary>
    /// Reads column 7 of the row. Like all int getters here, it returns false and 0 for an unknown
    /// id.
    /// </summary>
    public bool GetWuli(int csvid, out int nValue) {
        CSVStone.Item item = GetItem(csvid);
        if ((item == null)) {
            nValue = 0;
            return false;
        }
        nValue = item.nWuli;
        return true;
    }

    public bool GetZhili(int csvid, out int nValue) {
        CSVStone.Item item = GetItem(csvid);
        if ((item == null)) {
            nValue = 0;
            return false;
        }
        nValue = item.nZhili;
        return true;
    }

    public bool GetBingli(int csvid, out int nValue) {
        CSVStone.Item item = GetItem(csvid);
        if ((item == null)) {
            nValue = 0;
            return false;
        }
        nValue = item.nBingli;
        return true;
    }

    public bool GetUpgrade(int csvid, out string strValue) {
        CSVStone.Item item = GetItem(csvid);
        if ((item == null)) {
            strValue = string.Empty;
            return false;
        }
        strValue = item.strUpgrade;
        return true;
    }

    /// <summary>
    /// Returns the trimmed text of column 11, or string.Empty with false when the id is absent.
    /// </summary>
    public bool GetStone(int csvid, out string strValue) {
        CSVStone.Item item = GetItem(csvid);
        if ((item == null)) {
            strValue = string.Empty;
            return false;
        }
        strValue = item.strStone;
        return true;
    }

    /// <summary>
    /// One parsed data row. Fields are filled in column order: 0 id, 1 strName, 2 nType, 3 nLevel,
    /// 4 nUpgradeTimes, 5 nUseStone, 6 nNeedCardSoul, 7 nWuli, 8 nZhili, 9 nBingli, 10 strUpgrade,
    /// 11 strStone. Reordering CSV columns therefore needs matching index changes in InitCSV.
    /// </summary>
    public class Item {
        public int id;

        public string strName;

        public int nType;

        public int nLevel;

        public int nUpgradeTimes;

        public int nUseStone;

        public int nNeedCardSoul;

        public int nWuli;

        public int nZhili;

        public int nBingli;

        public string strUpgrade;

        public string strStone;

        public Item() {
        }
    }
}
/// <summary>
/// Second table, with the same singleton and load life cycle as CSVStone: preload with
/// IsAssetPreloaded, build with Instance(), then query by id. Its rows have 15 columns, mixing
/// integers with four trimmed text cells.
/// </summary>
public class CSVStory {
    private const string ASSET_PATH_NAME = "CSV/CSVStory";
    /// <summary>
    /// Lazily created and never reset, so a failed first load leaves an empty or partial table for
    /// the rest of the run.
    /// </summary>
    private static CSVStory ms_kInstance;
    /// <summary>
    /// Static and separate from the other tables' _asset fields; it is cleared by this class's
    /// InitCSV once parsing has been attempted.
    /// </summary>
    private static AssetResource _asset;

    public System.Collections.Generic.Dictionary<int, CSVStory.Item> m_kItems = new System.Collections.Generic.Dictionary<int, CSVStory.Item>();
    private CSVStory() {
        InitCSV();
    }

    static CSVStory() {
    }

    public static CSVStory Instance() {
        if (ms_kInstance == null) {
            ms_kInstance = new CSVStory();
        }
        return ms_kInstance;
    }

    /// <summary>
    /// Call and check this before Instance(); otherwise InitCSV finds a null _asset and logs
    /// instead of parsing.
    /// </summary>
    public static bool IsAssetPreloaded() {
        if (_asset == null) {
            _asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
            if (_asset == null) {
                UnityEngine.Debug.LogError((object)"CSVStory file is missing, since it is null when IsAssetPreloaded! ");
            }
        }
        return _asset != null && _asset.IsLoaded;
    }

    public CSVStory.Item GetItem(int nIndex) {
        CSVStory.Item kvalue;
        if (m_kItems.TryGetValue(nIndex, out kvalue)) {
            return kvalue;
        }
        return null;
    }

    private void InitCSV() {
        if (_asset == null) {
            UnityEngine.Debug.LogError((object)"_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVStory");
            return;
        }
        if (!_asset.IsLoaded) {
            UnityEngine.Debug.LogError((object)" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
            return;
        }
        UnityEngine.TextAsset ta = _asset.Asset as UnityEngine.TextAsset;
        if (ta == null) {
            return;
        }
        char[] chars = System.Text.Encoding.UTF8.GetChars(ta.bytes);
        for (int i = 0; i < chars.Length; i++) {
            // 0 and 0xFF are left as they are so the XOR stays its own inverse on the remaining
            // characters.
            if ((chars[i] == 0xFF) || (chars[i] == 0)) {
                continue;
            }
            chars[i] = (char)(chars[i] ^ 0xFF);
        }
        string strRawContent = new string(chars);
        byte[] data = System.Text.Encoding.UTF8.GetBytes(strRawContent);
        System.IO.MemoryStream ms = new System.IO.MemoryStream(data);
        System.IO.StreamReader sr = null;
        try {
            sr = new System.IO.StreamReader((System.IO.Stream)ms, System.Text.Encoding.UTF8);
            sr.ReadLine();
            sr.ReadLine();
            string strLine = sr.ReadLine();
            string[] strArray = CSVReader.SplitCsvLine(strLine);
            // The header's width becomes the expected width of every row. This table reads indexes
            // 0 to 14, so the header needs at least 15 cells for a full row to pass the check.
            int nColumnCount = strArray.Length;
            strLine = sr.ReadLine();
            int line = 4;
            while (strLine != null) {
                strArray = CSVReader.SplitCsvLine(strLine);
                if ((strArray.Length != nColumnCount)) {
                    UnityEngine.Debug.LogError((object)string.Format("ColumnNum is not equal in line {0} of CSVStory: {1} != {2}", ((object)(line)), ((object)(strArray.Length)), ((object)(nColumnCount))));
                }
                CSVStory.Item value = new CSVStory.Item();
                // Each of these checks only logs; the index that follows still throws on a short
                // row and ends the load in the catch.
                if ((0 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 1 in Line {0} CSVStory", ((object)(line))));
                }
                value.id = System.Convert.ToInt32(strArray[0]);
                if ((1 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 2 in Line {0} CSVStory", ((object)(line))));
                }
                value.nSpeaker = System.Convert.ToInt32(strArray[1]);
                if ((2 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 3 in Line {0} CSVStory", ((object)(line))));
                }
                value.nLocation = System.Convert.ToInt32(strArray[2]);
                if ((3 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 4 in Line {0} CSVStory", ((object)(line))));
                }
                // Text columns are trimmed before storing; integer columns go through
                // Convert.ToInt32, which throws on empty cells.
                value.strCondition = strArray[3].Trim();
                if ((4 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 5 in Line {0} CSVStory", ((object)(line))));
                }
                value.nTrigerType = System.Convert.ToInt32(strArray[4]);
                if ((5 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 6 in Line {0} CSVStory", ((object)(line))));
                }
                value.nBattlePercent = System.Convert.ToInt32(strArray[5]);
                if ((6 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 7 in Line {0} CSVStory", ((object)(line))));
                }
                value.nNextNPCID = System.Convert.ToInt32(strArray[6]);
                if ((7 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 8 in Line {0} CSVStory", ((object)(line))));
                }
                value.nNextValue = System.Convert.ToInt32(strArray[7]);
                if ((8 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 9 in Line {0} CSVStory", ((object)(line))));
                }
                value.nRewardType = System.Convert.ToInt32(strArray[8]);
                if ((9 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 10 in Line {0} CSVStory", ((object)(line))));
                }
                value.nRewardValue = System.Convert.ToInt32(strArray[9]);
                if ((10 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 11 in Line {0} CSVStory", ((object)(line))));
                }
                value.nSaveAnchor = System.Convert.ToInt32(strArray[10]);
                if ((11 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 12 in Line {0} CSVStory", ((object)(line))));
                }
                value.strNPCTexName = strArray[11].Trim();
                if ((12 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 13 in Line {0} CSVStory", ((object)(line))));
                }
                value.strBG = strArray[12].Trim();
                if ((13 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 14 in Line {0} CSVStory", ((object)(line))));
                }
                value.strConversation = strArray[13].Trim();
                if ((14 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 15 in Line {0} CSVStory", ((object)(line))));
                }
                value.nPass = System.Convert.ToInt32(strArray[14]);
                // A duplicate id logs here, then Add throws, so later rows are not loaded.
                if (m_kItems.ContainsKey(value.id)) {
                    UnityEngine.Debug.LogError((object)string.Format("The id {0} is duplicated in CSVStory, line {1}", ((object)(value.id)), ((object)(line))));
                }
                m_kItems.Add(value.id, value);
                strLine = sr.ReadLine();
                line = (line + 1);
            }
            sr.Close();
            ((System.IO.TextReader)(sr)).Dispose();
        }
        catch (System.Exception exception) {
            // The exception text is logged on its own line after the table name; rows added before
            // the failure remain available.
            UnityEngine.Debug.LogError((object)"CSVStory load failed");
            UnityEngine.Debug.LogError((object)exception.Message);
            sr.Close();
            ((System.IO.TextReader)(sr)).Dispose();
        }
        finally {
            // Releases the asset whether or not parsing succeeded, and clears the cache so a later
            // preload loads it afresh.
            _asset.Unload();
            _asset = null;
        }
    }

    /// <summary>
    /// On a hit the out value equals csvid, because each row is stored under its own id.
    /// </summary>
    public bool Getd(int csvid, out int nValue) {
        CSVStory.Item item = GetItem(csvid);
        if ((item == null)) {
            nValue = 0;
            return false;
        }
        nValue = item.id;
        return true;
    }

    /// <summary>
    /// The extra "n" in the name matches no other getter here, but the behaviour is the same: the
    /// value on a hit, 0 with false on a miss.
    /// </summary>
    public bool GetnSpeaker(int csvid, out int nValue) {
        CSVStory.Item item = GetItem(csvid);
        if ((item == null)) {
            nValue = 0;
            return false;
        }
        nValue = item.nSpeaker;
        return true;
    }

    public bool GetLocation(int csvid, out int nValue) {
        CSVStory.Item item = GetItem(csvid);
        if ((item == null)) {
            nValue = 0;
            return false;
        }
        nValue = item.nLocation;
        return true;
    }

    /// <summary>
    /// Returns the trimmed text of column 3. A miss gives string.Empty with false.
    /// </summary>
    public bool GetCondition(int csvid, out string strValue) {
        CSVStory.Item item = GetItem(csvid);
        if ((item == null)) {
            strValue = string.Empty;
            return false;
        }
        strValue = item.strCondition;
        return true;
    }

    public bool GetTrigerType(int csvid, out int nValue) {
        CSVStory.Item item = GetItem(csvid);
        if ((item == null)) {
            nValue = 0;
            return false;
        }
        nValue = item.nTrigerType;
        return true;
    }

    public bool GetBattlePercent(int csvid, out int nValue) {
        CSVStory.Item item = GetItem(csvid);
        if ((item == null)) {
            nValue = 0;
            return false;
        }
        nValue = item.nBattlePercent;
        return true;
    }

    public bool GetNextNPCID(int csvid, out int nValue) {
        CSVStory.Item item = GetItem(csvid);
        if ((item == null)) {
            nValue = 0;
            return false;
        }
        nValue = item.nNextNPCID;
        return true;
    }

    public bool GetNextValue(int csvid, out int nValue) {
        CSVStory.Item item = GetItem(csvid);
        if ((item == null)) {
            nValue = 0;
            return false;
        }
        nValue = item.nNextValue;
        return true;
    }

    public bool GetRewardType(int csvid, out int nValue) {
        CSVStory.Item item = GetItem(csvid);
        if ((item == null)) {
            nValue = 0;
            return false;
        }
        nValue = item.nRewardType;
        return true;
    }

    public bool GetRewardValue(int csvid, out int nValue) {
        CSVStory.Item item = GetItem(csvid);
        if ((item == null)) {
            nValue = 0;
            return false;
        }
        nValue = item.nRewardValue;
        return true;
    }

    public bool GetSaveAnchor(int csvid, out int nValue) {
        CSVStory.Item item = GetItem(csvid);
        if ((item == null)) {
            nValue = 0;
            return false;
        }
        nValue = item.nSaveAnchor;
        return true;
    }

    /// <summary>
    /// Returns column 11, trimmed. Because a miss yields string.Empty, check the return value
    /// before treating an empty name as stored data.
    /// </summary>
    public bool GetNPCTexName(int csvid, out string strValue) {
        CSVStory.Item item = GetItem(csvid);
        if ((item == null)) {
            strValue = string.Empty;
            return false;
        }
        strValue = item.strNPCTexName;
        return true;
    }

    public bool GetBG(int csvid, out string strValue) {
        CSVStory.Item item = GetItem(csvid);
        if ((item == null)) {
            strValue = string.Empty;
            return false;
        }
        strValue = item.strBG;
        return true;
    }

    public bool GetConversation(int csvid, out string strValue) {
        CSVStory.Item item = GetItem(csvid);
        if ((item == null)) {
            strValue = string.Empty;
            return false;
        }
        strValue = item.strConversation;
        return true;
    }

    /// <summary>
    /// Reads column 14, the last column this table parses.
    /// </summary>
    public bool GetPass(int csvid, out int nValue) {
        CSVStory.Item item = GetItem(csvid);
        if ((item == null)) {
            nValue = 0;
            return false;
        }
        nValue = item.nPass;
        return true;
    }

    /// <summary>
    /// One data row. Column order: 0 id, 1 nSpeaker, 2 nLocation, 3 strCondition, 4 nTrigerType, 5
    /// nBattlePercent, 6 nNextNPCID, 7 nNextValue, 8 nRewardType, 9 nRewardValue, 10 nSaveAnchor,
    /// 11 strNPCTexName, 12 strBG, 13 strConversation, 14 nPass.
    /// </summary>
    public class Item {
        public int id;

        public int nSpeaker;

        public int nLocation;

        public string strCondition;

        public int nTrigerType;

        public int nBattlePercent;

        public int nNextNPCID;

        public int nNextValue;

        public int nRewardType;

        public int nRewardValue;

        public int nSaveAnchor;

        public string strNPCTexName;

        public string strBG;

        public string strConversation;

        public int nPass;

        public Item() {
        }
    }
}
/// <summary>
/// Third table, with the same preload, build and query cycle. Each row holds an id followed by five
/// groups of three columns: two floats and one int, at columns 1 to 15.
/// </summary>
public class CSVStrategy {
    private const string ASSET_PATH_NAME = "CSV/CSVStrategy";
    private static CSVStrategy ms_kInstance;
    /// <summary>
    /// Static load handle shared by IsAssetPreloaded and InitCSV, as in the other two tables.
    /// </summary>
    private static AssetResource _asset;

    public System.Collections.Generic.Dictionary<int, CSVStrategy.Item> m_kItems = new System.Collections.Generic.Dictionary<int, CSVStrategy.Item>();
    private CSVStrategy() {
        InitCSV();
    }

    static CSVStrategy() {
    }

    public static CSVStrategy Instance() {
        if (ms_kInstance == null) {
            ms_kInstance = new CSVStrategy();
        }
        return ms_kInstance;
    }

    /// <summary>
    /// Must return true before Instance() is first called, or the constructor logs and the table
    /// stays empty for the rest of the run.
    /// </summary>
    public static bool IsAssetPreloaded() {
        if (_asset == null) {
            _asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
            if (_asset == null) {
                UnityEngine.Debug.LogError((object)"CSVStrategy file is missing, since it is null when IsAssetPreloaded! ");
            }
        }
        return _asset != null && _asset.IsLoaded;
    }

    public CSVStrategy.Item GetItem(int nIndex) {
        CSVStrategy.Item kvalue;
        if (m_kItems.TryGetValue(nIndex, out kvalue)) {
            return kvalue;
        }
        return null;
    }

    /// <summary>
    /// Same decoding and header handling as the other tables, except that float columns go through
    /// float.Parse and int columns through Convert.ToInt32.
    /// </summary>
    private void InitCSV() {
        if (_asset == null) {
            UnityEngine.Debug.LogError((object)"_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVStrategy");
            return;
        }
        if (!_asset.IsLoaded) {
            UnityEngine.Debug.LogError((object)" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
            return;
        }
        UnityEngine.TextAsset ta = _asset.Asset as UnityEngine.TextAsset;
        if (ta == null) {
            return;
        }
        // Decoding to characters before the XOR means multi-byte UTF-8 sequences are transformed
        // as whole characters.
        char[] chars = System.Text.Encoding.UTF8.GetChars(ta.bytes);
        for (int i = 0; i < chars.Length; i++) {
            if ((chars[i] == 0xFF) || (chars[i] == 0)) {
                continue;
            }
            chars[i] = (char)(chars[i] ^ 0xFF);
        }
        string strRawContent = new string(chars);
        byte[] data = System.Text.Encoding.UTF8.GetBytes(strRawContent);
        System.IO.MemoryStream ms = new System.IO.MemoryStream(data);
        System.IO.StreamReader sr = null;
        try {
            sr = new System.IO.StreamReader((System.IO.Stream)ms, System.Text.Encoding.UTF8);
            sr.ReadLine();
            sr.ReadLine();
            string strLine = sr.ReadLine();
            string[] strArray = CSVReader.SplitCsvLine(strLine);
            // This table reads indexes 0 to 15, so rows need at least 16 cells to parse fully.
            int nColumnCount = strArray.Length;
            strLine = sr.ReadLine();
            int line = 4;
            while (strLine != null) {
                strArray = CSVReader.SplitCsvLine(strLine);
                if ((strArray.Length != nColumnCount)) {
                    UnityEngine.Debug.LogError((object)string.Format("ColumnNum is not equal in line {0} of CSVStrategy: {1} != {2}", ((object)(line)), ((object)(strArray.Length)), ((object)(nColumnCount))));
                }
                CSVStrategy.Item value = new CSVStrategy.Item();
                // These checks only log; a missing cell still throws at the next index, and the
                // catch ends the load.
                if ((0 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 1 in Line {0} CSVStrategy", ((object)(line))));
                }
                value.id = System.Convert.ToInt32(strArray[0]);
                if ((1 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 2 in Line {0} CSVStrategy", ((object)(line))));
                }
                // float.Parse uses the invariant culture, so "1.5" parses as 1.5 whatever the
                // decimal separator of the device culture is.
                value.fx0 = float.Parse(strArray[1], System.Globalization.CultureInfo.InvariantCulture);
                if ((2 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 3 in Line {0} CSVStrategy", ((object)(line))));
                }
                // float.Parse also accepts exponent forms, so "1e2" gives 100. An empty cell
                // throws FormatException and stops the load.
                value.fz0 = float.Parse(strArray[2], System.Globalization.CultureInfo.InvariantCulture);
                if ((3 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 4 in Line {0} CSVStrategy", ((object)(line))));
                }
                // Integer cells between the float pairs go through Convert.ToInt32, which uses the
                // current culture, unlike the invariant culture used for the floats.
                value.nOperation0 = System.Convert.ToInt32(strArray[3]);
                if ((4 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 5 in Line {0} CSVStrategy", ((object)(line))));
                }
                value.fx1 = float.Parse(strArray[4], System.Globalization.CultureInfo.InvariantCulture);
                if ((5 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 6 in Line {0} CSVStrategy", ((object)(line))));
                }
                value.fz1 = float.Parse(strArray[5], System.Globalization.CultureInfo.InvariantCulture);
                if ((6 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 7 in Line {0} CSVStrategy", ((object)(line))));
                }
                value.nOperation1 = System.Convert.ToInt32(strArray[6]);
                if ((7 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 8 in Line {0} CSVStrategy", ((object)(line))));
                }
                value.fx2 = float.Parse(strArray[7], System.Globalization.CultureInfo.InvariantCulture);
                if ((8 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 9 in Line {0} CSVStrategy", ((object)(line))));
                }
                value.fz2 = float.Parse(strArray[8], System.Globalization.CultureInfo.InvariantCulture);
                if ((9 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 10 in Line {0} CSVStrategy", ((object)(line))));
                }
                value.nOperation2 = System.Convert.ToInt32(strArray[9]);
                if ((10 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 11 in Line {0} CSVStrategy", ((object)(line))));
                }
                value.fx3 = float.Parse(strArray[10], System.Globalization.CultureInfo.InvariantCulture);
                if ((11 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 12 in Line {0} CSVStrategy", ((object)(line))));
                }
                value.fz3 = float.Parse(strArray[11], System.Globalization.CultureInfo.InvariantCulture);
                if ((12 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 13 in Line {0} CSVStrategy", ((object)(line))));
                }
                value.nOperation3 = System.Convert.ToInt32(strArray[12]);
                if ((13 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 14 in Line {0} CSVStrategy", ((object)(line))));
                }
                value.fx4 = float.Parse(strArray[13], System.Globalization.CultureInfo.InvariantCulture);
                if ((14 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 15 in Line {0} CSVStrategy", ((object)(line))));
                }
                value.fz4 = float.Parse(strArray[14], System.Globalization.CultureInfo.InvariantCulture);
                if ((15 >= strArray.Length)) {
                    UnityEngine.Debug.LogError((object)string.Format("Column is less than 16 in Line {0} CSVStrategy", ((object)(line))));
                }
                value.nOperation4 = System.Convert.ToInt32(strArray[15]);
                // A duplicate id logs, then Add throws; parsing stops and the first row with that
                // id is kept.
                if (m_kItems.ContainsKey(value.id)) {
                    UnityEngine.Debug.LogError((object)string.Format("The id {0} is duplicated in CSVStrategy, line {1}", ((object)(value.id)), ((object)(line))));
                }
                m_kItems.Add(value.id, value);
                strLine = sr.ReadLine();
                line = (line + 1);
            }
            sr.Close();
            ((System.IO.TextReader)(sr)).Dispose();
        }
        catch (System.Exception exception) {
            // Logged and swallowed; the singleton keeps any rows parsed before the failing one.
            UnityEngine.Debug.LogError((object)"CSVStrategy load failed");
            UnityEngine.Debug.LogError((object)exception.Message);
            sr.Close();
            ((System.IO.TextReader)(sr)).Dispose();
        }
        finally {
            // Unloads in every case once the try has been entered, and nulls the handle so
            // IsAssetPreloaded would load the asset again.
            _asset.Unload();
            _asset = null;
        }
    }

    /// <summary>
    /// On a hit the out value equals csvid, because rows are keyed by their own id.
    /// </summary>
    public bool Getd(int csvid, out int nValue) {
        CSVStrategy.Item item = GetItem(csvid);
        if ((item == null)) {
            nValue = 0;
            return false;
        }
        nValue = item.id;
        return true;
    }

    /// <summary>
    /// Float getters report a miss as 0f with false, so a stored 0 is only distinguishable by the
    /// return value.
    /// </summary>
    public bool Getx0(int csvid, out float fValue) {
        CSVStrategy.Item item = GetItem(csvid);
        if ((item == null)) {
            fValue = 0f;
            return false;
        }
        fValue = item.fx0;
        return true;
    }

    public bool Getz0(int csvid, out float fValue) {
        CSVStrategy.Item item = GetItem(csvid);
        if ((item == null)) {
            fValue = 0f;
            return false;
        }
        fValue = item.fz0;
        return true;
    }

    /// <summary>
    /// Column 3, the int that closes the first float pair.
    /// </summary>
    public bool GetOperation0(int csvid, out int nValue) {
        CSVStrategy.Item item = GetItem(csvid);
        if ((item == null)) {
            nValue = 0;
            return false;
        }
        nValue = item.nOperation0;
        return true;
    }

    public bool Getx1(int csvid, out float fValue) {
        CSVStrategy.Item item = GetItem(csvid);
        if ((item == null)) {
            fValue = 0f;
            return false;
        }
        fValue = item.fx1;
        return true;
    }

    public bool Getz1(int csvid, out float fValue) {
        CSVStrategy.Item item = GetItem(csvid);
        if ((item == null)) {
            fValue = 0f;
            return false;
        }
        fValue = item.fz1;
        return true;
    }

    public bool GetOperation1(int csvid, out int nValue) {
        CSVStrategy.Item item = GetItem(csvid);
        if ((item == null)) {
            nValue = 0;
            return false;
        }
        nValue = item.nOperation1;
        return true;
    }

    /// <summary>
    /// Column 7, first float of the third group; the groups follow the pattern x at 3k+1, z at
    /// 3k+2, operation at 3k+3 for k from 0 to 4.
    /// </summary>
    public bool Getx2(int csvid, out float fValue) {
        CSVStrategy.Item item = GetItem(csvid);
        if ((item == null)) {
            fValue = 0f;
            return false;
        }
        fValue = item.fx2;
        return true;
    }

    public bool Getz2(int csvid, out float fValue) {
        CSVStrategy.Item item = GetItem(csvid);
        if ((item == null)) {
            fValue = 0f;
            return false;
        }
        fValue = item.fz2;
        return true;
    }

    public bool GetOperation2(int csvid, out int nValue) {
        CSVStrategy.Item item = GetItem(csvid);
        if ((item == null)) {
            nValue = 0;
            return false;
        }
        nValue = item.nOperation2;
        return true;
    }

    public bool Getx3(int csvid, out float fValue) {
        CSVStrategy.Item item = GetItem(csvid);
        if ((item == null)) {
            fValue = 0f;
            return false;
        }
        fValue = item.fx3;
        return true;
    }

    public bool Getz3(int csvid, out float fValue) {
        CSVStrategy.Item item = GetItem(csvid);
        if ((item == null)) {
            fValue = 0f;
            return false;
        }
        fValue = item.fz3;
        return true;
    }

    public bool GetOperation3(int csvid, out int nValue) {
        CSVStrategy.Item item = GetItem(csvid);
        if ((item == null)) {
            nValue = 0;
            return false;
        }
        nValue = item.nOperation3;
        return true;
    }

    /// <summary>
    /// Column 13, first float of the last group.
    /// </summary>
    public bool Getx4(int csvid, out float fValue) {
        CSVStrategy.Item item = GetItem(csvid);
        if ((item == null)) {
            fValue = 0f;
            return false;
        }
        fValue = item.fx4;
        return true;
    }

    public bool Getz4(int csvid, out float fValue) {
        CSVStrategy.Item item = GetItem(csvid);
        if ((item == null)) {
            fValue = 0f;
            return false;
        }
        fValue = item.fz4;
        return true;
    }

    /// <summary>
    /// Column 15, the last column this table parses.
    /// </summary>
    public bool GetOperation4(int csvid, out int nValue) {
        CSVStrategy.Item item = GetItem(csvid);
        if ((item == null)) {
            nValue = 0;
            return false;
        }
        nValue = item.nOperation4;
        return true;
    }

    /// <summary>
    /// One data row: id at column 0, then fx0, fz0, nOperation0 at columns 1 to 3, and so on up to
    /// fx4, fz4, nOperation4 at columns 13 to 15.
    /// </summary>
    public class Item {
        public int id;

        public float fx0;

        public float fz0;

        public int nOperation0;

        public float fx1;

        public float fz1;

        public int nOperation1;

        public float fx2;

        public float fz2;

        public int nOperation2;

        public float fx3;

        public float fz3;

        public int nOperation3;

        public float fx4;

        public float fz4;

        public int nOperation4;

        public Item() {
        }
    }
}
