/*
 * Builds an id-keyed table whose other three columns are trimmed strings, read from a text asset
 * after the same byte flip used by the other tables. A caller must make IsAssetPreloaded return
 * true before the first Instance call. The constructor then runs InitCSV once, which fills
 * m_kItems and, once past its guards, unloads and clears _asset. The four Get methods each go
 * through GetItem and signal a missing id by returning false with 0 or String.Empty.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using System.Collections.Generic;

public class CSVCharList
{
    // Singleton implement
    private const string ASSET_PATH_NAME = "CSV/CSVCharList";
	/// <summary>
	/// Column 0 is parsed as an integer; columns 1 to 3 are kept as trimmed text and not parsed
	/// further.
	/// </summary>
	public class Item
	{
		public int id;  //id
        public String strAvatarPrefab;  //模型路径
        public String strIconCharCreate;    //图标路径
        public String strIconDialog;    //名字图标
	}
	private static CSVCharList ms_kInstance;
    /// <summary>
    /// Shared between IsAssetPreloaded, which sets it, and InitCSV, which unloads it and sets it to
    /// null after parsing.
    /// </summary>
    private static AssetResource _asset;

    private CSVCharList()
    {
        InitCSV();
    }
    public static CSVCharList Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVCharList();
        }
        return ms_kInstance;
    }

    /// <summary>
    /// A null handle from AssetLoader is logged and gives false; a later call tries the load again.
    /// </summary>
    public static bool IsAssetPreloaded()
    {
        if (_asset == null)
        {
            _asset = AssetLoader.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
            if (_asset == null)
            {
                Debug.LogError("CSVCharList file is missing, since it is null when IsAssetPreloaded! ");
            }
        }
        return _asset != null && _asset.IsLoaded;
    }

	public Dictionary<int,Item> m_kItems = new Dictionary<int,Item>();
	/// <summary>
	/// Unknown ids give null, which every Get method below turns into false.
	/// </summary>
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
	/// The guards return early without unloading the asset; past them, the finally block always
	/// releases it.
	/// </summary>
	private void InitCSV()
	{
        // Reads the asset.
        if (_asset == null)
        {
            Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVCharList");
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
            return;//if for instance, CSVCharList.csv is missing
        }



        // Each char other than 0 and 0xff has its low byte XORed with 0xff. For example, 0x61
        // becomes 0x9E, and applying the step twice restores the text.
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

            // Numbering starts at 4 because three lines were consumed above, so logged numbers
            // match the file.
            int nline = 4;
            // 返回读取的字符，如果已经到达末尾就返回null
            while (StrLine != null)
            {
                // 在这里处理每一行
                theWords = CSVReader.SplitCsvLine(StrLine);

                if (theWords.Length != ncolumn)
                    Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVCharList: {1} != {2}", nline, theWords.Length, ncolumn));

                Item kItem = new Item();
				// A short row is only logged here. The index that follows then throws, the catch
				// stops the load, and earlier rows stay in the table.
				if (0 >= theWords.Length)
                    Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVCharList", nline));
				kItem.id = Convert.ToInt32(theWords[0]);
				if (1 >= theWords.Length)
                    Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVCharList", nline));
				kItem.strAvatarPrefab = theWords[1].Trim();
				if (2 >= theWords.Length)
                    Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVCharList", nline));
				kItem.strIconCharCreate = theWords[2].Trim();
				if (3 >= theWords.Length)
                    Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVCharList", nline));
				kItem.strIconDialog = theWords[3].Trim();
                if (m_kItems.ContainsKey(kItem.id))
                {
                    Debug.LogError(string.Format("The id {0} is duplicated in CSVCharList, line {1}", kItem.id, nline));
                }
                // A duplicate id is logged, then Add throws ArgumentException, ending the load
                // with the first row for that id kept.
                m_kItems.Add(kItem.id, kItem);

                StrLine = objStreamReader.ReadLine();
                nline++;
            }
            objStreamReader.Close();
            objStreamReader.Dispose();
        }
        catch (Exception e)
        {
            // Rows parsed before the failure stay in m_kItems and remain visible through the
            // getters.
            Debug.LogError("CSVCharList load failed");
            Debug.LogError(e.Message);
            objStreamReader.Close();
            objStreamReader.Dispose();
        }
        finally
        {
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
	}//id
	/// <summary>
	/// For an unknown id this writes String.Empty and returns false; the three string getters
	/// behave alike.
	/// </summary>
	public bool GetAvatarPrefab (int csvid, out String strValue)
	{
		Item kItem = GetItem(csvid);
		if(null == kItem)
		{
			strValue = String.Empty;
			return false;
		}
		strValue = kItem.strAvatarPrefab;
		return true;
	}//模型路径
	public bool GetIconCharCreate (int csvid, out String strValue)
	{
		Item kItem = GetItem(csvid);
		if(null == kItem)
		{
			strValue = String.Empty;
			return false;
		}
		strValue = kItem.strIconCharCreate;
		return true;
	}//图标路径
	public bool GetIconDialog (int csvid, out String strValue)
	{
		Item kItem = GetItem(csvid);
		if(null == kItem)
		{
			strValue = String.Empty;
			return false;
		}
		strValue = kItem.strIconDialog;
		return true;
	}//名字图标
}
