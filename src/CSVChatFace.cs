/*
 * Reads a table of rows, each with an integer id, two trimmed text cells and an integer offset,
 * from a text asset into a dictionary keyed by id. IsAssetPreloaded must load the shared _asset
 * before the first Instance call, whose constructor runs InitCSV once. InitCSV flips each char's
 * low byte with 0xff, skips two lines, takes the expected column count from the third, parses rows
 * from the fourth, and releases the asset in its finally block. The Get methods look rows up
 * through GetItem and return false when the id is absent.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using System.Collections.Generic;

public class CSVChatFace
{
    // Singleton implement
    private const string ASSET_PATH_NAME = "CSV/CSVChatFace";
	/// <summary>
	/// id and iOffset come from columns 0 and 3 as integers; StrIndex and strPath come from columns
	/// 1 and 2 as trimmed text. For example, cells 5, " a ", "b", 12 give id 5, StrIndex "a",
	/// strPath "b" and iOffset 12.
	/// </summary>
	public class Item
	{
		public int id;  //ID
        public String StrIndex; //Index
        public String strPath;  //表情
        public int iOffset; //随机偏移范围
	}
	private static CSVChatFace ms_kInstance;
    private static AssetResource _asset;
    
    private CSVChatFace()
    {
        InitCSV();
    }
    /// <summary>
    /// Returns the one cached object; if the first call came before the asset loaded, the table
    /// stays empty from then on.
    /// </summary>
    public static CSVChatFace Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVChatFace();
        }
        return ms_kInstance;
    }
    
    /// <summary>
    /// Returns true only for a non-null handle that reports IsLoaded; a null handle is logged as a
    /// missing file.
    /// </summary>
    public static bool IsAssetPreloaded()
    {
        if (_asset == null)
        {
            _asset = AssetLoader.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
            if (_asset == null)
            {
                Debug.LogError("CSVChatFace file is missing, since it is null when IsAssetPreloaded! ");
            }
        }
        return _asset != null && _asset.IsLoaded;
    }

	public Dictionary<int,Item> m_kItems = new Dictionary<int,Item>();
	public Item GetItem(int nIndex)
	{
		Item kItem;
		if(m_kItems.TryGetValue(nIndex,out kItem))
		{
			return kItem;
		}
		return null;
	}

	/// <summary>
	/// Called only once, from the constructor. An early return leaves the table empty and leaves
	/// _asset set.
	/// </summary>
	private void InitCSV()
	{
        // Reads the asset.
        if (_asset == null)
        {
            Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVChatFace");
            return;
        }
        if (!_asset.IsLoaded)
        {
            Debug.LogError(" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
            return;
        }
        TextAsset textAsset = _asset.Asset as TextAsset;
        if (textAsset == null)
        {
            // There is errors, if file is not exist.
            return;//if for instance, CSVChatFace.csv is missing
        }

        // 0 and 0xff are skipped because each would become the other. For example, 0x9E becomes
        // 0x61, and high bytes above 0xff are kept.
        char[] decode = Encoding.UTF8.GetChars(textAsset.bytes);
        int i;
        for (i = 0; i < decode.Length; i++)
        {
            if (decode[i] == 0xff)
            {
                continue;
            }
            if (decode[i] != 0)
            {
                decode[i] = (char)(decode[i] ^ 0xff);
            }
        }
        String decodestring = new string(decode);     

        byte[] decodestringtoByte = Encoding.UTF8.GetBytes(decodestring);
        MemoryStream memStream = new MemoryStream(decodestringtoByte);
        StreamReader objStreamReader = null;

        try
        { // 使用UTF-8编码
            objStreamReader = new StreamReader(memStream, Encoding.UTF8);
            string StrLine;
            // 先读第1、2行，这两行是注释，不需要解析
            objStreamReader.ReadLine();
            objStreamReader.ReadLine();
            //读取第3行，得出这个csv文件的列数，用来判断是否有列数不同
            StrLine = objStreamReader.ReadLine();
            string[] theWords = CSVReader.SplitCsvLine(StrLine);
            int ncolumn = theWords.Length;
            // 从第4行开始读
            StrLine = objStreamReader.ReadLine();

            // Starts at 4 so logged numbers count the two skipped lines and the column-count line.
            int nline = 4;
            // 返回读取的字符，如果已经到达末尾就返回null
            while (StrLine != null)
            {
                // 在这里处理每一行
                theWords = CSVReader.SplitCsvLine(StrLine);

                if (theWords.Length != ncolumn)
                    Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVChatFace: {1} != {2}", nline, theWords.Length, ncolumn));

                Item kItem = new Item();
				// Index checks only log, so a short row throws on the next access and the catch
				// ends the load.
				if (0 >= theWords.Length)
                    Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVChatFace", nline));
				kItem.id = Convert.ToInt32(theWords[0]);
				if (1 >= theWords.Length)
                    Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVChatFace", nline));
				kItem.StrIndex = theWords[1].Trim();
				if (2 >= theWords.Length)
                    Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVChatFace", nline));
				kItem.strPath = theWords[2].Trim();
				if (3 >= theWords.Length)
                    Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVChatFace", nline));
				// iOffset is parsed like id, so a blank or non-numeric offset cell throws
				// FormatException and stops the load at this row.
				kItem.iOffset = Convert.ToInt32(theWords[3]);
                if (m_kItems.ContainsKey(kItem.id))
                {
                    Debug.LogError(string.Format("The id {0} is duplicated in CSVChatFace, line {1}", kItem.id, nline));
                }
                // Add throws on a duplicate id after the log above, so only the first row with
                // that id is kept.
                m_kItems.Add(kItem.id, kItem);

                StrLine = objStreamReader.ReadLine();
                nline++;
            }
            objStreamReader.Close();
            objStreamReader.Dispose();
        }
        catch (Exception e)
        {
            Debug.LogError("CSVChatFace load failed");
            Debug.LogError(e.Message);
            objStreamReader.Close();
            objStreamReader.Dispose();
        }
        finally
        {
            // Runs after success or failure alike, so the asset is freed once the text has been
            // read.
            _asset.Unload();
            _asset = null;
        }
	}
	public bool  Getd(int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if(null == kItem)
		{
			nValue = default(int);
			return false;
		}
		nValue = kItem.id;
		return true;
	}//ID
	public bool GetIndex (int csvid, out String strValue)
	{
		Item kItem = GetItem(csvid);
		if(null == kItem)
		{
			strValue = String.Empty;
			return false;
		}
		strValue = kItem.StrIndex;
		return true;
	}//Index
	public bool GetPath (int csvid, out String strValue)
	{
		Item kItem = GetItem(csvid);
		if(null == kItem)
		{
			strValue = String.Empty;
			return false;
		}
		strValue = kItem.strPath;
		return true;
	}//表情
	/// <summary>
	/// A missing row gives 0, the same as a stored offset of 0, so only the bool separates the two.
	/// </summary>
	public bool GetOffset (int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if(null == kItem)
		{
			nValue = default(int);
			return false;
		}
		nValue = kItem.iOffset;
		return true;
	}//随机偏移范围
}
