//Auto gen, do not modify this file
using System;
using System.Collections.Generic ;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Loads a five-column table from a text asset into a dictionary keyed by its first column, and
/// serves lookups through one lazily created instance. IsAssetPreloaded must have found a loaded
/// asset before the first Instance call, because the private constructor runs InitCSV, which reads
/// only the static _asset that IsAssetPreloaded fills. InitCSV XORs the decoded text back into CSV,
/// skips two lines, takes the column count from the third line, then turns each later line into an
/// Item. Once parsing starts the asset is unloaded and _asset cleared, so the table is built once.
/// Each Get accessor returns false and a default value for an unknown id.
/// </summary>
public class CSVEvaluateConfig
{
    private const string ASSET_PATH_NAME = "CSV/CSVEvaluateConfig";

    /// <summary>
    /// Created on the first Instance call and never replaced, so a table built while the asset was
    /// absent stays empty for the rest of the run.
    /// </summary>
    private static CSVEvaluateConfig ms_kInstance = null;
    /// <summary>
    /// Filled only by InitCSV and keyed by the parsed id column; it is a public field, so outside
    /// code can change the shared table directly.
    /// </summary>
    public System.Collections.Generic.Dictionary< int, Item > m_kItems = new System.Collections.Generic.Dictionary< int, Item > ();
    /// <summary>
    /// Set by IsAssetPreloaded, read by InitCSV, and set back to null in InitCSV's finally block
    /// once parsing has been entered.
    /// </summary>
    private static AssetResource _asset = null;

    private CSVEvaluateConfig()
    {
        InitCSV();
    }

    #region Interface
    static public CSVEvaluateConfig Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVEvaluateConfig();
        }
        return ms_kInstance;
    }

    /// <summary>
    /// True only when the asset was found and reports IsLoaded. A false result with no log means
    /// the asset exists but is not loaded yet; a later call looks the asset up again only if this
    /// lookup returned null.
    /// </summary>
    static public bool IsAssetPreloaded()
    {
        if ( _asset == null )
        {
            _asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset( ASSET_PATH_NAME );
            if ( _asset == null ) 
            {
                Debug.LogError( @"CSVEvaluateConfig file is missing, since it is null when IsAssetPreloaded! " );
            }
        }

        return _asset != null && _asset.IsLoaded;
    }

    /// <summary>
    /// Returns null instead of throwing for an id not in the table; every Get accessor below
    /// depends on that.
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
    /// Both early returns below happen before the try block, so the finally clause does not run and
    /// _asset is kept.
    /// </summary>
    private void InitCSV()
    {
        if ( _asset == null )
        {
            Debug.LogError( "_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVEvaluateConfig");
            return;
        }
        if ( !_asset.IsLoaded )
        {
            Debug.LogError( " This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
            return;
        }

        // An asset that is not a TextAsset gives null here and leaves the table empty without any
        // log.
        TextAsset text = _asset.Asset as TextAsset;

        if ( text == null )
        {
            return;
        }

        // The bytes are decoded as UTF-8 first, so the loop works on UTF-16 chars. Each char
        // except 0 and 255 is XORed with 255, which flips its low eight bits: 'A' (0x41) becomes
        // 0xBE. Skipping 0 and 255 keeps the XOR from turning either one into the other.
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
        // The changed chars are encoded as UTF-8 again and wrapped in a stream, so that
        // StreamReader can split them into lines.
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
        // The header line only sets the expected column count. Its names are not checked against
        // the Item fields.
        int nColumnNum = fields.Length;
        line = reader.ReadLine();
        int nLineCount = 4;

        while ( line != null )
        {
            fields = CSVReader.SplitCsvLine( line );
            // A mismatch is only logged. The row is still parsed, and a short row then throws when
            // a missing column is indexed.
            if ( fields.Length != nColumnNum )
            {
                Debug.LogError( string.Format( "ColumnNum is not equal in line {0} of CSVEvaluateConfig: {1} != {2}", nLineCount, fields.Length, nColumnNum ) );
            }
            Item item = new Item();
            // Each guard logs but still reads the cell, so a missing column throws
            // IndexOutOfRangeException into the catch and ends the load. Convert.ToInt32 also
            // throws on an empty or non-numeric cell. Rows added before the failure stay in the
            // table.
            if( (0) >= fields.Length ) Debug.LogError( string.Format( @"Column is less than 1 in Line {0} CSVEvaluateConfig", nLineCount ) ); item.id = System.Convert.ToInt32( fields[(0)] );
            if( (1) >= fields.Length ) Debug.LogError( string.Format( @"Column is less than 2 in Line {0} CSVEvaluateConfig", nLineCount ) ); item.strZhanliLimit = System.Convert.ToInt32( fields[(1)] );
            if( (2) >= fields.Length ) Debug.LogError( string.Format( @"Column is less than 3 in Line {0} CSVEvaluateConfig", nLineCount ) ); item.strReward = fields[(2)].Trim();
            if( (3) >= fields.Length ) Debug.LogError( string.Format( @"Column is less than 4 in Line {0} CSVEvaluateConfig", nLineCount ) ); item.strSprite = fields[(3)].Trim();
            if( (4) >= fields.Length ) Debug.LogError( string.Format( @"Column is less than 5 in Line {0} CSVEvaluateConfig", nLineCount ) ); item.strName = fields[(4)].Trim();
            // Add below throws on a duplicate key after this log, so the first row with that id is
            // kept and the load stops at the duplicate.
            if( m_kItems.ContainsKey( item.id ) )
            {
                Debug.LogError( string.Format( @"The id {0} is duplicated in CSVEvaluateConfig, line {1}" , item.id,  nLineCount ) );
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
            Debug.LogError( "CSVEvaluateConfig load failed" );
            Debug.LogError( e.Message );
            reader.Close();
            reader.Dispose();
        }
        finally
        {
            // Runs whenever the try block was entered, so the asset is released whether parsing
            // succeeded or not.
            _asset.Unload();
            _asset = null;
        }
    }
    #endregion

    public class Item
    {
        public int id;
        public int strZhanliLimit;
        public string strReward;
        public string strSprite;
        public string strName;
    }
    #region Fuctions


    /// <summary>
    /// Getd returns the id it was given for any known id, so its bool result works as an existence
    /// check.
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
        /// Reads the second column, which Convert.ToInt32 turned into an int even though the field
        /// name starts with str.
        /// </summary>
        public bool GettrZhanliLimit(int csvid, out int nValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            nValue = default(int);
            return false;
        }

        nValue = item.strZhanliLimit;
        return true;
    }

        public bool GetReward(int csvid, out string strValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            strValue = string.Empty;
            return false;
        }

        strValue = item.strReward;
        return true;
    }

        public bool GetSprite(int csvid, out string strValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            strValue = string.Empty;
            return false;
        }

        strValue = item.strSprite;
        return true;
    }

        public bool GetName(int csvid, out string strValue)
    {
        Item item = GetItem(csvid);
        if (item == null)
        {
            strValue = string.Empty;
            return false;
        }

        strValue = item.strName;
        return true;
    }

    #endregion

}
