//Auto gen, do not modify this file
using System;
using System.Collections.Generic ;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Parses a fifteen-column text asset into Item rows keyed by their first column, and exposes them
/// through one lazily built instance. The static IsAssetPreloaded call has to find a loaded asset
/// before Instance is first called, because the constructor runs InitCSV, which reads only that
/// static asset. InitCSV XORs the decoded text back into CSV, skips two lines, uses the third as
/// the column count, then parses every remaining line, stopping at the first exception. The asset
/// is released once parsing starts, so the dictionary is built once. The per-column accessors wrap
/// GetItem and return false with a default for unknown ids.
/// </summary>
public class CSVEvent
{
    private const string ASSET_PATH_NAME = "CSV/CSVEvent";

    /// <summary>
    /// Built once by Instance. If the asset was not ready at that moment, this instance keeps an
    /// empty table, because nothing calls InitCSV again.
    /// </summary>
    private static CSVEvent ms_kInstance = null;
    /// <summary>
    /// Written only during InitCSV. Lookups read it directly, and since the field is public,
    /// callers can also add or remove rows.
    /// </summary>
    public System.Collections.Generic.Dictionary< int, Item > m_kItems = new System.Collections.Generic.Dictionary< int, Item > ();
    /// <summary>
    /// Holds the asset from IsAssetPreloaded until InitCSV consumes it. The finally block in
    /// InitCSV sets it back to null.
    /// </summary>
    private static AssetResource _asset = null;

    private CSVEvent()
    {
        InitCSV();
    }

    #region Interface
    static public CSVEvent Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVEvent();
        }
        return ms_kInstance;
    }

    /// <summary>
    /// The load is attempted only while _asset is null. A found but not yet loaded asset is kept
    /// and gives false without a log, so callers can poll this until it returns true.
    /// </summary>
    static public bool IsAssetPreloaded()
    {
        if ( _asset == null )
        {
            _asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset( ASSET_PATH_NAME );
            if ( _asset == null ) 
            {
                Debug.LogError( @"CSVEvent file is missing, since it is null when IsAssetPreloaded! " );
            }
        }

        return _asset != null && _asset.IsLoaded;
    }

    /// <summary>
    /// A missing id gives null and not an exception. Every Get accessor turns that null into a
    /// false return.
    /// </summary>
    public Item GetItem( int nIndex )
    {
        Item kItem;

        if ( m_kItems.TryGetValue( nIndex, out kItem ) )
        {
            return kItem;
        }

        return null;
    }

    #endregion

    #region Init
    /// <summary>
    /// When the asset is null or not loaded, this returns before the try block, so _asset is not
    /// cleared and the table stays empty.
    /// </summary>
    private void InitCSV()
    {
        if ( _asset == null )
        {
            Debug.LogError( "_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVEvent");
            return;
        }
        if ( !_asset.IsLoaded )
        {
            Debug.LogError( " This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
            return;
        }

        // If the asset is not a TextAsset, the cast gives null and the method returns silently
        // with no rows.
        TextAsset text = _asset.Asset as TextAsset;

        if ( text == null )
        {
            return;
        }

        // Works on UTF-16 chars after UTF-8 decoding. Each char other than 0 and 255 has its low
        // eight bits flipped by XOR with 255; for example ',' (0x2C) becomes 0xD3. The two skipped
        // values would otherwise turn into each other.
        char[] chars=Encoding.UTF8.GetChars( text.bytes );

        for ( int i = 0; i < chars.Length; ++i )
        {
            if ( chars[i] == 255 || chars[i]==0 )
            {
                continue;
            }
            chars[i] ^= (char)255;
        }

        string content = new string( chars );
        // Encoding the result as UTF-8 again lets StreamReader decode it and split it into lines.
        byte[] buffer = Encoding.UTF8.GetBytes( content );
        MemoryStream memoryStream = new MemoryStream( buffer );
        StreamReader reader = null;

        // Add the content
        try
        {
        reader = new StreamReader( memoryStream, Encoding.UTF8);

        //first 2 lines are definitions, third line holds the column headers
        reader.ReadLine();
        reader.ReadLine();

        string line = reader.ReadLine();

        string[] fields = CSVReader.SplitCsvLine( line );
        // Only the number of header cells matters here. Each data row is expected to have the same
        // count, but only a warning depends on it.
        int nColumnNum = fields.Length;
        line = reader.ReadLine();
        // Starts at 4 because the first data row is the fourth line of the file, so the logs point
        // at real file lines.
        int nLineCount = 4;

        while ( line != null )
        {
            fields = CSVReader.SplitCsvLine( line );
            // A mismatch is logged and the row is parsed anyway. Extra cells are ignored; too few
            // cells make the indexing below throw.
            if ( fields.Length != nColumnNum )
            {
                Debug.LogError( string.Format( "ColumnNum is not equal in line {0} of CSVEvent: {1} != {2}", nLineCount, fields.Length, nColumnNum ) );
            }
            Item item = new Item();
            // The bound checks log a missing column and then index it anyway, so the resulting
            // exception ends the whole load in the catch. Rows parsed before that point remain.
            if( (0) >= fields.Length ) Debug.LogError( string.Format( @"Column is less than 1 in Line {0} CSVEvent", nLineCount ) ); item.id = System.Convert.ToInt32( fields[(0)] );
            if( (1) >= fields.Length ) Debug.LogError( string.Format( @"Column is less than 2 in Line {0} CSVEvent", nLineCount ) ); item.name = fields[(1)].Trim();
            // Start and end times are kept as trimmed text. Nothing here parses them or checks
            // that the end comes after the start.
            if( (2) >= fields.Length ) Debug.LogError( string.Format( @"Column is less than 3 in Line {0} CSVEvent", nLineCount ) ); item.strStartTime = fields[(2)].Trim();
            if( (3) >= fields.Length ) Debug.LogError( string.Format( @"Column is less than 4 in Line {0} CSVEvent", nLineCount ) ); item.strEndTime = fields[(3)].Trim();
            // Integer cells are not trimmed, but Convert.ToInt32 accepts surrounding whitespace.
            // An empty cell throws FormatException and stops the load.
            if( (4) >= fields.Length ) Debug.LogError( string.Format( @"Column is less than 5 in Line {0} CSVEvent", nLineCount ) ); item.nChapterID = System.Convert.ToInt32( fields[(4)] );
            if( (5) >= fields.Length ) Debug.LogError( string.Format( @"Column is less than 6 in Line {0} CSVEvent", nLineCount ) ); item.nPreEvent = System.Convert.ToInt32( fields[(5)] );
            if( (6) >= fields.Length ) Debug.LogError( string.Format( @"Column is less than 7 in Line {0} CSVEvent", nLineCount ) ); item.nPostEvent = System.Convert.ToInt32( fields[(6)] );
            // This cell is kept as one trimmed string, with no splitting here, while the single
            // pre and post values in columns 5 and 6 are ints.
            if( (7) >= fields.Length ) Debug.LogError( string.Format( @"Column is less than 8 in Line {0} CSVEvent", nLineCount ) ); item.strPostEvents = fields[(7)].Trim();
            // The int is stored as read, with no range check.
            if( (8) >= fields.Length ) Debug.LogError( string.Format( @"Column is less than 9 in Line {0} CSVEvent", nLineCount ) ); item.nProbability = System.Convert.ToInt32( fields[(8)] );
            if( (9) >= fields.Length ) Debug.LogError( string.Format( @"Column is less than 10 in Line {0} CSVEvent", nLineCount ) ); item.nSuccessShowID = System.Convert.ToInt32( fields[(9)] );
            if( (10) >= fields.Length ) Debug.LogError( string.Format( @"Column is less than 11 in Line {0} CSVEvent", nLineCount ) ); item.nFailShowID = System.Convert.ToInt32( fields[(10)] );
            if( (11) >= fields.Length ) Debug.LogError( string.Format( @"Column is less than 12 in Line {0} CSVEvent", nLineCount ) ); item.nRewardID = System.Convert.ToInt32( fields[(11)] );
            if( (12) >= fields.Length ) Debug.LogError( string.Format( @"Column is less than 13 in Line {0} CSVEvent", nLineCount ) ); item.strResourceReward = fields[(12)].Trim();
            if( (13) >= fields.Length ) Debug.LogError( string.Format( @"Column is less than 14 in Line {0} CSVEvent", nLineCount ) ); item.desc = fields[(13)].Trim();
            if( (14) >= fields.Length ) Debug.LogError( string.Format( @"Column is less than 15 in Line {0} CSVEvent", nLineCount ) ); item.strSimpleDesc = fields[(14)].Trim();
            // Logged first because the Add that follows throws ArgumentException for the same key.
            // That stops parsing, and the earlier row with the id stays.
            if( m_kItems.ContainsKey( item.id ) )
            {
                Debug.LogError( string.Format( @"The id {0} is duplicated in CSVEvent, line {1}" , item.id,  nLineCount ) );
            }

            m_kItems.Add( item.id, item );

            line = reader.ReadLine();
            ++nLineCount;
        }

        reader.Close();
        reader.Dispose();
        }
        catch ( Exception e )
        {
            // Only the exception message is logged, without the line number, so nLineCount is the
            // way to tell which row failed.
            Debug.LogError( "CSVEvent load failed" );
            Debug.LogError( e.Message );
            reader.Close();
            reader.Dispose();
        }
        finally
        {
            // Reached whenever parsing started, so the asset is unloaded after both success and
            // failure, and InitCSV cannot run a second time on it.
            _asset.Unload();
            _asset = null;
        }
    }
    #endregion

    /// <summary>
    /// One parsed row. String fields hold trimmed cell text and int fields come from
    /// Convert.ToInt32. No cross-row or range checks are made here.
    /// </summary>
    public class Item
    {
        public int id;
        public string name;
        public string strStartTime;
        public string strEndTime;
        public int nChapterID;
        public int nPreEvent;
        public int nPostEvent;
        public string strPostEvents;
        public int nProbability;
        public int nSuccessShowID;
        public int nFailShowID;
        public int nRewardID;
        public string strResourceReward;
        public string desc;
        public string strSimpleDesc;
    }
    #region Fuctions


    /// <summary>
    /// Returns the row's id, which equals csvid for any row found, so the result only confirms that
    /// the row exists.
    /// </summary>
    public bool Getd(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = default(int);
            return false;
        }

        nValue = item.id;
        return true;
    }

        /// <summary>
        /// Gete returns the name column, with string.Empty when the id is unknown.
        /// </summary>
        public bool Gete(int csvid, out string strValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            strValue = string.Empty;
            return false;
        }

        strValue = item.name;
        return true;
    }

        public bool GetStartTime(int csvid, out string strValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            strValue = string.Empty;
            return false;
        }

        strValue = item.strStartTime;
        return true;
    }

        public bool GetEndTime(int csvid, out string strValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            strValue = string.Empty;
            return false;
        }

        strValue = item.strEndTime;
        return true;
    }

        public bool GetChapterID(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = default(int);
            return false;
        }

        nValue = item.nChapterID;
        return true;
    }

        public bool GetPreEvent(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = default(int);
            return false;
        }

        nValue = item.nPreEvent;
        return true;
    }

        public bool GetPostEvent(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = default(int);
            return false;
        }

        nValue = item.nPostEvent;
        return true;
    }

        public bool GetPostEvents(int csvid, out string strValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            strValue = string.Empty;
            return false;
        }

        strValue = item.strPostEvents;
        return true;
    }

        public bool GetProbability(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = default(int);
            return false;
        }

        nValue = item.nProbability;
        return true;
    }

        public bool GetSuccessShowID(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = default(int);
            return false;
        }

        nValue = item.nSuccessShowID;
        return true;
    }

        public bool GetFailShowID(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = default(int);
            return false;
        }

        nValue = item.nFailShowID;
        return true;
    }

        public bool GetRewardID(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = default(int);
            return false;
        }

        nValue = item.nRewardID;
        return true;
    }

        public bool GetResourceReward(int csvid, out string strValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            strValue = string.Empty;
            return false;
        }

        strValue = item.strResourceReward;
        return true;
    }

        /// <summary>
        /// Getc returns the desc column, with string.Empty when the id is unknown.
        /// </summary>
        public bool Getc(int csvid, out string strValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            strValue = string.Empty;
            return false;
        }

        strValue = item.desc;
        return true;
    }

        /// <summary>
        /// An unknown id gives string.Empty and false; a known row with an empty cell also gives
        /// string.Empty but true, so check the return value and not the string.
        /// </summary>
        public bool GetSimpleDesc(int csvid, out string strValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            strValue = string.Empty;
            return false;
        }

        strValue = item.strSimpleDesc;
        return true;
    }

    #endregion

}
