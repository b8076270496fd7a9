//Auto gen, do not modify this file
using System;
using System.Collections.Generic ;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads a thirteen-column text asset into Item rows keyed by the first column and hands them out
/// through one lazily created instance. IsAssetPreloaded has to report a loaded asset before the
/// first Instance call, since the constructor's InitCSV reads only that static asset. InitCSV XORs
/// the decoded text back into CSV, skips two lines, counts columns from the third, and parses each
/// later line, including one invariant-culture float column. Parsing stops at the first exception,
/// and the asset is released as soon as parsing begins. The Get accessors map an unknown id to
/// false and a default value.
/// </summary>
public class CSVEventShow
{
    private const string ASSET_PATH_NAME = "CSV/CSVEventShow";

    /// <summary>
    /// Set once by Instance and kept for the rest of the run; a table that came out empty or
    /// partial stays that way.
    /// </summary>
    private static CSVEventShow ms_kInstance = null;
    /// <summary>
    /// Populated only by InitCSV. As a public field it can be changed by any caller, and every
    /// accessor sees those changes.
    /// </summary>
    public System.Collections.Generic.Dictionary< int, Item > m_kItems = new System.Collections.Generic.Dictionary< int, Item > ();
    /// <summary>
    /// Shared between the static IsAssetPreloaded and the constructor path. After parsing starts,
    /// InitCSV unloads it and sets it back to null.
    /// </summary>
    private static AssetResource _asset = null;

    private CSVEventShow()
    {
        InitCSV();
    }

    #region Interface
    static public CSVEventShow Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVEventShow();
        }
        return ms_kInstance;
    }

    /// <summary>
    /// Looks the asset up only while _asset is null. It returns true only once that asset reports
    /// IsLoaded, and logs only when the lookup itself returns null.
    /// </summary>
    static public bool IsAssetPreloaded()
    {
        if ( _asset == null )
        {
            _asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset( ASSET_PATH_NAME );
            if ( _asset == null ) 
            {
                Debug.LogError( @"CSVEventShow file is missing, since it is null when IsAssetPreloaded! " );
            }
        }

        return _asset != null && _asset.IsLoaded;
    }

    /// <summary>
    /// Unknown ids give null. The accessors below rely on that instead of catching an exception.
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
    /// Without a loaded asset this logs and returns before the try block, so the asset reference is
    /// left in place and no rows are added.
    /// </summary>
    private void InitCSV()
    {
        if ( _asset == null )
        {
            Debug.LogError( "_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVEventShow");
            return;
        }
        if ( !_asset.IsLoaded )
        {
            Debug.LogError( " This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
            return;
        }

        // A null result from the cast means the asset is not text, and the table is left empty
        // without a log.
        TextAsset text = _asset.Asset as TextAsset;

        if ( text == null )
        {
            return;
        }

        // Decodes the bytes as UTF-8, then XORs every UTF-16 char except 0 and 255 with 255. 'a'
        // (0x61) becomes 0x9E, and a char above 0xFF keeps its high byte. Skipping 0 and 255 stops
        // the XOR from swapping those two values.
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
        // The restored text is encoded as UTF-8 again, so StreamReader can read it back line by
        // line.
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
        // Sets the expected width from the header's cell count. Rows that differ from it only
        // produce a log.
        int nColumnNum = fields.Length;
        line = reader.ReadLine();
        int nLineCount = 4;

        while ( line != null )
        {
            fields = CSVReader.SplitCsvLine( line );
            // The row is not skipped on a mismatch. Extra cells are ignored, and a missing one
            // throws at its index.
            if ( fields.Length != nColumnNum )
            {
                Debug.LogError( string.Format( "ColumnNum is not equal in line {0} of CSVEventShow: {1} != {2}", nLineCount, fields.Length, nColumnNum ) );
            }
            Item item = new Item();
            // Each check logs a missing column, then reads it anyway, so a short row throws into
            // the catch and ends parsing. Rows stored before it are kept.
            if( (0) >= fields.Length ) Debug.LogError( string.Format( @"Column is less than 1 in Line {0} CSVEventShow", nLineCount ) ); item.id = System.Convert.ToInt32( fields[(0)] );
            if( (1) >= fields.Length ) Debug.LogError( string.Format( @"Column is less than 2 in Line {0} CSVEventShow", nLineCount ) ); item.nType = System.Convert.ToInt32( fields[(1)] );
            if( (2) >= fields.Length ) Debug.LogError( string.Format( @"Column is less than 3 in Line {0} CSVEventShow", nLineCount ) ); item.strNpcName = fields[(2)].Trim();
            if( (3) >= fields.Length ) Debug.LogError( string.Format( @"Column is less than 4 in Line {0} CSVEventShow", nLineCount ) ); item.strPicName = fields[(3)].Trim();
            // Ints are parsed untrimmed through Convert.ToInt32, which allows surrounding spaces
            // but throws on an empty cell.
            if( (4) >= fields.Length ) Debug.LogError( string.Format( @"Column is less than 5 in Line {0} CSVEventShow", nLineCount ) ); item.nEffectType = System.Convert.ToInt32( fields[(4)] );
            if( (5) >= fields.Length ) Debug.LogError( string.Format( @"Column is less than 6 in Line {0} CSVEventShow", nLineCount ) ); item.strEventIcon = fields[(5)].Trim();
            if( (6) >= fields.Length ) Debug.LogError( string.Format( @"Column is less than 7 in Line {0} CSVEventShow", nLineCount ) ); item.strSoundPath = fields[(6)].Trim();
            // float.Parse uses the invariant culture, so a dot is the decimal separator in this
            // cell on every locale. A parse failure ends the load.
            if( (7) >= fields.Length ) Debug.LogError( string.Format( @"Column is less than 8 in Line {0} CSVEventShow", nLineCount ) ); item.fSoundDelay = float.Parse( fields[(7)], System.Globalization.CultureInfo.InvariantCulture );
            if( (8) >= fields.Length ) Debug.LogError( string.Format( @"Column is less than 9 in Line {0} CSVEventShow", nLineCount ) ); item.strDesc = fields[(8)].Trim();
            // Read as a single int, so this column holds one number per row.
            if( (9) >= fields.Length ) Debug.LogError( string.Format( @"Column is less than 10 in Line {0} CSVEventShow", nLineCount ) ); item.nShowIDs = System.Convert.ToInt32( fields[(9)] );
            if( (10) >= fields.Length ) Debug.LogError( string.Format( @"Column is less than 11 in Line {0} CSVEventShow", nLineCount ) ); item.strOption1 = fields[(10)].Trim();
            if( (11) >= fields.Length ) Debug.LogError( string.Format( @"Column is less than 12 in Line {0} CSVEventShow", nLineCount ) ); item.strOption2 = fields[(11)].Trim();
            if( (12) >= fields.Length ) Debug.LogError( string.Format( @"Column is less than 13 in Line {0} CSVEventShow", nLineCount ) ); item.strOption3 = fields[(12)].Trim();
            // The log comes before Add, which throws on the same key and stops the load. The first
            // row with that id is the one kept.
            if( m_kItems.ContainsKey( item.id ) )
            {
                Debug.LogError( string.Format( @"The id {0} is duplicated in CSVEventShow, line {1}" , item.id,  nLineCount ) );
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
            // Logs the message but not the line number; the last line-numbered error, if any,
            // shows which row broke.
            Debug.LogError( "CSVEventShow load failed" );
            Debug.LogError( e.Message );
            reader.Close();
            reader.Dispose();
        }
        finally
        {
            // Runs on both success and failure once the try is entered, so the asset is released
            // and the table cannot be rebuilt from it.
            _asset.Unload();
            _asset = null;
        }
    }
    #endregion

    /// <summary>
    /// One row. Text cells are trimmed, int cells come from Convert.ToInt32, and the sound delay
    /// comes from an invariant-culture float parse.
    /// </summary>
    public class Item
    {
        public int id;
        public int nType;
        public string strNpcName;
        public string strPicName;
        public int nEffectType;
        public string strEventIcon;
        public string strSoundPath;
        public float fSoundDelay;
        public string strDesc;
        public int nShowIDs;
        public string strOption1;
        public string strOption2;
        public string strOption3;
    }
    #region Fuctions


    /// <summary>
    /// Getd gives back the id for a known row, which makes it an existence check.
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
        /// Takes parameters, so it overloads rather than hides the parameterless object.GetType; a
        /// call with no arguments still returns the runtime type.
        /// </summary>
        public bool GetType(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = default(int);
            return false;
        }

        nValue = item.nType;
        return true;
    }

        public bool GetNpcName(int csvid, out string strValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            strValue = string.Empty;
            return false;
        }

        strValue = item.strNpcName;
        return true;
    }

        public bool GetPicName(int csvid, out string strValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            strValue = string.Empty;
            return false;
        }

        strValue = item.strPicName;
        return true;
    }

        public bool GetEffectType(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = default(int);
            return false;
        }

        nValue = item.nEffectType;
        return true;
    }

        public bool GetEventIcon(int csvid, out string strValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            strValue = string.Empty;
            return false;
        }

        strValue = item.strEventIcon;
        return true;
    }

        public bool GetSoundPath(int csvid, out string strValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            strValue = string.Empty;
            return false;
        }

        strValue = item.strSoundPath;
        return true;
    }

        /// <summary>
        /// An unknown id gives 0f and false, which cannot be told apart from a stored delay of 0
        /// without the return value.
        /// </summary>
        public bool GetSoundDelay(int csvid, out float fValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            fValue = default(float);
            return false;
        }

        fValue = item.fSoundDelay;
        return true;
    }

        public bool GetDesc(int csvid, out string strValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            strValue = string.Empty;
            return false;
        }

        strValue = item.strDesc;
        return true;
    }

        public bool GetShowIDs(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = default(int);
            return false;
        }

        nValue = item.nShowIDs;
        return true;
    }

        public bool GetOption1(int csvid, out string strValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            strValue = string.Empty;
            return false;
        }

        strValue = item.strOption1;
        return true;
    }

        public bool GetOption2(int csvid, out string strValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            strValue = string.Empty;
            return false;
        }

        strValue = item.strOption2;
        return true;
    }

        public bool GetOption3(int csvid, out string strValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            strValue = string.Empty;
            return false;
        }

        strValue = item.strOption3;
        return true;
    }

    #endregion

}
