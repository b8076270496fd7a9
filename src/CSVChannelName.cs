/*
 * Loads a two-column table, an integer id and a trimmed name, into a dictionary keyed by id.
 * IsAssetPreloaded fills the static _asset, the first Instance call parses it in the constructor,
 * and the finally block releases it. Getd and Getme look a row up by id and return false with a
 * default value when the row is absent.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using System.Collections.Generic;

public class CSVChannelName
{
    // Singleton implement
    private const string ASSET_PATH_NAME = "CSV/CSVChannelName";
	public class Item
	{
		public int id;  //id
        public String sName;    //Name
	}
	private static CSVChannelName ms_kInstance;
    private static AssetResource _asset;

    private CSVChannelName()
    {
        InitCSV();
    }
    /// <summary>
    /// Must follow a true IsAssetPreloaded; otherwise the cached instance keeps an empty table,
    /// since it is never rebuilt.
    /// </summary>
    public static CSVChannelName Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVChannelName();
        }
        return ms_kInstance;
    }

    /// <summary>
    /// Reuses the handle while _asset is set. It returns true only when the handle exists and
    /// reports IsLoaded.
    /// </summary>
    public static bool IsAssetPreloaded()
    {
        if (_asset == null)
        {
            _asset = AssetLoader.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
            if (_asset == null)
            {
                Debug.LogError("CSVChannelName file is missing, since it is null when IsAssetPreloaded! ");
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

	private void InitCSV()
	{
        // Reads the asset.
        if (_asset == null)
        {
            Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVChannelName");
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
            return;//if for instance, CSVChannelName.csv is missing
        }



        char[] decode = Encoding.UTF8.GetChars(textAsset.bytes);
        int i;
        for (i = 0; i < decode.Length; i++)
        {
            // 0 and 0xff map onto each other, so both stay as they are. Every other char has its
            // low byte XORed with 0xff; for example, 0x9E becomes 0x61.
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

            int nline = 4;
            // 返回读取的字符，如果已经到达末尾就返回null
            while (StrLine != null)
            {
                // 在这里处理每一行
                theWords = CSVReader.SplitCsvLine(StrLine);

                if (theWords.Length != ncolumn)
                    Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVChannelName: {1} != {2}", nline, theWords.Length, ncolumn));

                Item kItem = new Item();
				if (0 >= theWords.Length)
                    Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVChannelName", nline));
				// A non-numeric id makes Convert.ToInt32 throw, and a one-column row throws on
				// theWords[1]. Either one ends the loop through the catch, and earlier rows are
				// kept.
				kItem.id = Convert.ToInt32(theWords[0]);
				if (1 >= theWords.Length)
                    Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVChannelName", nline));
				kItem.sName = theWords[1].Trim();
                if (m_kItems.ContainsKey(kItem.id))
                {
                    Debug.LogError(string.Format("The id {0} is duplicated in CSVChannelName, line {1}", kItem.id, nline));
                }
                // If the id was already present, Add throws after the log above, so loading stops
                // at the duplicate row.
                m_kItems.Add(kItem.id, kItem);

                StrLine = objStreamReader.ReadLine();
                nline++;
            }
            objStreamReader.Close();
            objStreamReader.Dispose();
        }
        catch (Exception e)
        {
            Debug.LogError("CSVChannelName load failed");
            Debug.LogError(e.Message);
            objStreamReader.Close();
            objStreamReader.Dispose();
        }
        finally
        {
            // Runs once the guards are passed, whether parsing succeeded or not, so the asset
            // handle is always released and cleared.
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
	/// Returns String.Empty for an unknown id. A found row with an empty name gives the same
	/// string, so only the bool tells them apart.
	/// </summary>
	public bool Getme (int csvid, out String strValue)
	{
		Item kItem = GetItem(csvid);
		if(null == kItem)
		{
			strValue = String.Empty;
			return false;
		}
		strValue = kItem.sName;
		return true;
	}//Name
}
