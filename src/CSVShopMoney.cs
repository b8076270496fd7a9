/*
 * Loads the CSVShopMoney text asset into a dictionary of sixteen-column rows, mixing integers,
 * trimmed strings and floats, and exposes them through a lazily created singleton.
 * IsAssetPreloaded must load the static _asset before the first Instance call, because the
 * constructor's InitCSV reads that field. InitCSV decodes the XORed characters, takes the column
 * count from the third line and parses every following line into an Item keyed by column 0. Any
 * exception during parsing ends the load, keeping earlier rows, and the finally block unloads the
 * asset either way. The getters return false with 0, 0f or string.Empty when an id has no row.
 */
using System.Collections.Generic;
using System.Text;
using System.IO;
using System;
using System.Globalization;
using UnityEngine;

public class CSVShopMoney
{
    private const string ASSET_PATH_NAME = "CSV/CSVShopMoney";
    private static CSVShopMoney ms_kInstance = null;
    //字段定义
    public class Item
    {
        /// <summary>
        /// Columns 0 to 15 map to these fields in declaration order. Columns 6, 8 and 9 are kept as
        /// trimmed strings, 10 and 12 as floats, and the rest as ints.
        /// </summary>
        public int id;
        public int nMoneyValue;
        public int nExtraMoney;
        public int nPlatformType;
        public int nPlatformMoneyValue;
        public int nRMBValue;
        public string sGoodsName;
        public int nOperaterID;
        public string sCenterIcon;
        public string sPriceIcon;
        public float fActualPrice;
        public int iIsLunaCard;
        /// <summary>
        /// Parsed as a float from column 12.
        /// </summary>
        public float nPersent;
        /// <summary>
        /// bBestValue and bMostPopular hold ints from columns 13 and 14; no conversion to bool
        /// happens here.
        /// </summary>
        public int bBestValue;
        public int bMostPopular;
        public int giftPackageID;
    }

    //数据
    public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();

    /// <summary>
    /// Parsing happens in the constructor, so the first Instance call carries its full cost.
    /// </summary>
    private CSVShopMoney()
    {
        InitCSV();
    }
	
    /// <summary>
    /// Returns the same object for the rest of the process; an empty table from a first call made
    /// before preloading is not refilled.
    /// </summary>
    public static CSVShopMoney Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVShopMoney();
        }
        return ms_kInstance;
    }

    /// <summary>
    /// Written by IsAssetPreloaded and consumed by InitCSV, which resets it to null once parsing
    /// ends.
    /// </summary>
    private static AssetResource _asset = null;
    /// <summary>
    /// Loads at most once while _asset is null; returns true only for a non-null, loaded resource.
    /// </summary>
    public static bool IsAssetPreloaded()
    {
        if (_asset == null)
        {
            _asset = AssetLoader.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
            if (_asset == null)
            {
                Debug.LogError("CSVShopMoney file is missing, since it is null when IsAssetPreloaded! ");
            }
        }

        return (_asset != null) && (_asset.IsLoaded == true);
    }

    /// <summary>
    /// Null means no row with that id; code reading Item fields must check for it.
    /// </summary>
    public Item GetItem(int nIndex)
    {
        Item item;
        if (m_kItems.TryGetValue(nIndex, out item))
        {
            return item;
        }
        else
        {
            return null;
        }
    }	
	
    //初始化
    void InitCSV()
    {
        // Each early exit below leaves m_kItems empty; the first two log, while the non-TextAsset
        // case returns silently.
        if (_asset == null)
        {
            Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVShopMoney");
            return;
        }
        if (_asset.IsLoaded == false)
        {
            Debug.LogError(" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
            return;
        }
        TextAsset ay = _asset.Asset as TextAsset;
        if (ay == null)
        {
            return;
        }

        //解密
        char[] chars = Encoding.UTF8.GetChars(ay.bytes);
        // XOR with 255 flips the low eight bits of each UTF-16 unit: U+00BE becomes U+0041 'A',
        // and a unit above 255 keeps its high byte, so U+4E2D becomes U+4ED2. Chars 0 and 255 are
        // skipped.
        for (int i=0; i<chars.Length; ++i)
        {
            if (chars[i] == (char)255 || chars[i] == (char)0)
            {
                continue;
            }
            chars[i] = (char)(chars[i] ^ (char)255);
        }
        string text = new string(chars);

        //注意这里Encoding.UTF8。
        //因为CSV文件是utf-8格式的（csv先是EditPlus编辑，存为utf-8的格式）
        //如果CSV文件只有数字和英文，在程序端不会出现任何问题，但是呢，如果CSV文件有中文
        //用这种方式读出来的话，就会将中文变成乱码
        //原理：
        //在CSV文件里中文部分是utf-8格式的
        //程序的这么套不同于纯数字和英文的字符：
        //一：先将数据按空格换行读出来
        //二：把从文件读出来的字符串先转成2进制的数据Stream（读出来的字符本来就是utf-8格式的，不需要转换成其他编码，直接用utf-8转成2进制Stream），
        //然后再用utf-8的格式转成字符串（转2次，所以不用关心转完的字符是多少位，只要在字符串里看到的是对的就行）
        byte[] byteArray = Encoding.UTF8.GetBytes(text);
        // StreamReader over this in-memory stream yields the lines; ReadLine accepts \n, \r and
        // \r\n endings.
        MemoryStream fs = new MemoryStream(byteArray);

        StreamReader reader = null;
        try
        {
            reader = new StreamReader(fs, Encoding.UTF8);

            System.String line = null;

            // Data starts on the fourth line: two lines are skipped and the third supplies
            // nColumn.
            reader.ReadLine(); //略过第一行
            reader.ReadLine(); //略过第二行

            line = reader.ReadLine(); //获得第三行内容
            string[] vecColumn = CSVReader.SplitCsvLine(line);
            int nColumn = vecColumn.Length; //得到某行所有列数

            line = reader.ReadLine(); //获得第四行内容
            // One-based line number, used only in log messages.
            int nLine = 4; //当前行数
            while (line != null)
            {
                // A mismatch with nColumn is only logged; the row is still parsed column by
                // column.
                vecColumn = CSVReader.SplitCsvLine(line); //分离出每行的列内容
                //容错比较行中内容数目（逗号个数）与列数（有内容的列数）
                if (vecColumn.Length != nColumn)
                {
                    Debug.LogError(String.Format("ColumnNum is not equal in line {0} of CSVShopMoney: {1} != {2}", nLine, vecColumn.Length, nColumn));
                }
                Item itemInfo = new Item();
                
                // Each bound check logs and continues. The index access that follows then throws,
                // and the catch ends the load, keeping rows added before this one.
                if (0 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 1 in Line {0} CSVShopMoney", nLine));
                }
                // Convert.ToInt32 throws on empty, non-numeric or out-of-range text, which stops
                // the load like a missing column.
                itemInfo.id = Convert.ToInt32(vecColumn[0]);
                
                if (1 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 2 in Line {0} CSVShopMoney", nLine));
                }
                itemInfo.nMoneyValue = Convert.ToInt32(vecColumn[1]);
                
                if (2 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 3 in Line {0} CSVShopMoney", nLine));
                }
                itemInfo.nExtraMoney = Convert.ToInt32(vecColumn[2]);
                
                if (3 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 4 in Line {0} CSVShopMoney", nLine));
                }
                itemInfo.nPlatformType = Convert.ToInt32(vecColumn[3]);
                
                if (4 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 5 in Line {0} CSVShopMoney", nLine));
                }
                itemInfo.nPlatformMoneyValue = Convert.ToInt32(vecColumn[4]);
                
                if (5 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 6 in Line {0} CSVShopMoney", nLine));
                }
                itemInfo.nRMBValue = Convert.ToInt32(vecColumn[5]);
                
                if (6 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 7 in Line {0} CSVShopMoney", nLine));
                }
                // Trim removes surrounding whitespace. An empty string cell is accepted here,
                // unlike the int columns.
                itemInfo.sGoodsName = vecColumn[6].Trim();
                
                if (7 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 8 in Line {0} CSVShopMoney", nLine));
                }
                itemInfo.nOperaterID = Convert.ToInt32(vecColumn[7]);
                
                if (8 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 9 in Line {0} CSVShopMoney", nLine));
                }
                itemInfo.sCenterIcon = vecColumn[8].Trim();
                
                if (9 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 10 in Line {0} CSVShopMoney", nLine));
                }
                itemInfo.sPriceIcon = vecColumn[9].Trim();
                
                if (10 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 11 in Line {0} CSVShopMoney", nLine));
                }
                // float.Parse uses the invariant culture, so "1.5" is read the same way whatever
                // decimal separator the device culture uses.
                itemInfo.fActualPrice = float.Parse(vecColumn[10], CultureInfo.InvariantCulture);
                
                if (11 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 12 in Line {0} CSVShopMoney", nLine));
                }
                itemInfo.iIsLunaCard = Convert.ToInt32(vecColumn[11]);
                
                if (12 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 13 in Line {0} CSVShopMoney", nLine));
                }
                // Same invariant-culture parse as fActualPrice; a malformed number throws
                // FormatException and stops the load.
                itemInfo.nPersent = float.Parse(vecColumn[12], CultureInfo.InvariantCulture);
                
                if (13 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 14 in Line {0} CSVShopMoney", nLine));
                }
                itemInfo.bBestValue = Convert.ToInt32(vecColumn[13]);
                
                if (14 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 15 in Line {0} CSVShopMoney", nLine));
                }
                itemInfo.bMostPopular = Convert.ToInt32(vecColumn[14]);
                
                if (15 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 16 in Line {0} CSVShopMoney", nLine));
                }
                itemInfo.giftPackageID = Convert.ToInt32(vecColumn[15]);
                
                // A repeated id is logged, then Add throws, so the first row with that id stays
                // and no later line is read.
                if (m_kItems.ContainsKey(itemInfo.id))
                {
                    Debug.LogError(String.Format("The id {0} is duplicated in CSVShopMoney, line {1}", itemInfo.id, nLine));
                }

                m_kItems.Add(itemInfo.id, itemInfo);		

                line = reader.ReadLine(); //获得下一行信息
                nLine++; //更新下一行为当前行
            }

            reader.Close();
            reader.Dispose();
        }
        catch (System.Exception e)
        {
            // Logs a fixed message and the exception text; rows parsed before the failure remain
            // available.
            Debug.LogError("CSVShopMoney load failed");
            Debug.LogError(e.Message);

            reader.Close();
            reader.Dispose();
        }
        finally
        {
            // The asset is released here whether or not parsing succeeded, and _asset becomes
            // null.
            _asset.Unload();
            _asset = null;
        }
    }	
	
	
    //按照字段取得的api
    //如果使用该方法，请先关闭代码，确保在仅仅一个程序循环中的逻辑并不对性能要求十分严格
    
          
    public bool Getd(int csvid, out int nValue)
    {
	       // Gives back the stored id, equal to csvid when found; false and 0 when not.
	       Item item = GetItem(csvid);
	       if (item == null)
	       {
		        nValue = 0;
		        return false;
	       }
	       nValue = item.id;
	       return true;
    }
          
    public bool GetMoneyValue(int csvid, out int nValue)
    {
	       Item item = GetItem(csvid);
	       if (item == null)
	       {
		        nValue = 0;
		        return false;
	       }
	       nValue = item.nMoneyValue;
	       return true;
    }
          
    public bool GetExtraMoney(int csvid, out int nValue)
    {
	       Item item = GetItem(csvid);
	       if (item == null)
	       {
		        nValue = 0;
		        return false;
	       }
	       nValue = item.nExtraMoney;
	       return true;
    }
          
    public bool GetPlatformType(int csvid, out int nValue)
    {
	       Item item = GetItem(csvid);
	       if (item == null)
	       {
		        nValue = 0;
		        return false;
	       }
	       nValue = item.nPlatformType;
	       return true;
    }
          
    public bool GetPlatformMoneyValue(int csvid, out int nValue)
    {
	       Item item = GetItem(csvid);
	       if (item == null)
	       {
		        nValue = 0;
		        return false;
	       }
	       nValue = item.nPlatformMoneyValue;
	       return true;
    }
          
    public bool GetRMBValue(int csvid, out int nValue)
    {
	       Item item = GetItem(csvid);
	       if (item == null)
	       {
		        nValue = 0;
		        return false;
	       }
	       nValue = item.nRMBValue;
	       return true;
    }
          
    /// <summary>
    /// String getters return string.Empty and false for a missing row. On a hit the value is the
    /// trimmed cell, which can itself be empty.
    /// </summary>
    public bool GetodsName(int csvid, out string strValue)
    {
	       Item item = GetItem(csvid);
	       if (item == null)
	       {
		        strValue = string.Empty;
		        return false;
	       }
	       strValue = item.sGoodsName;
	       return true;
    }
          
    public bool GetOperaterID(int csvid, out int nValue)
    {
	       Item item = GetItem(csvid);
	       if (item == null)
	       {
		        nValue = 0;
		        return false;
	       }
	       nValue = item.nOperaterID;
	       return true;
    }
          
    public bool GetnterIcon(int csvid, out string strValue)
    {
	       Item item = GetItem(csvid);
	       if (item == null)
	       {
		        strValue = string.Empty;
		        return false;
	       }
	       strValue = item.sCenterIcon;
	       return true;
    }
          
    public bool GeticeIcon(int csvid, out string strValue)
    {
	       Item item = GetItem(csvid);
	       if (item == null)
	       {
		        strValue = string.Empty;
		        return false;
	       }
	       strValue = item.sPriceIcon;
	       return true;
    }
          
    /// <summary>
    /// Float getters return 0 and false for an unknown id.
    /// </summary>
    public bool GetActualPrice(int csvid, out float fValue)
    {
	       Item item = GetItem(csvid);
	       if (item == null)
	       {
		        fValue = 0;
		        return false;
	       }
	       fValue = item.fActualPrice;
	       return true;
    }
          
    /// <summary>
    /// Returns the raw int from column 11 unchanged.
    /// </summary>
    public bool GetIsLunaCard(int csvid, out int nValue)
    {
	       Item item = GetItem(csvid);
	       if (item == null)
	       {
		        nValue = 0;
		        return false;
	       }
	       nValue = item.iIsLunaCard;
	       return true;
    }
          
    public bool GetPersent(int csvid, out float fValue)
    {
	       Item item = GetItem(csvid);
	       if (item == null)
	       {
		        fValue = 0;
		        return false;
	       }
	       fValue = item.nPersent;
	       return true;
    }
          
    /// <summary>
    /// Returns the int from column 13 unchanged; it is not turned into a bool.
    /// </summary>
    public bool GetBestValue(int csvid, out int nValue)
    {
	       Item item = GetItem(csvid);
	       if (item == null)
	       {
		        nValue = 0;
		        return false;
	       }
	       nValue = item.bBestValue;
	       return true;
    }
          
    public bool GetMostPopular(int csvid, out int nValue)
    {
	       Item item = GetItem(csvid);
	       if (item == null)
	       {
		        nValue = 0;
		        return false;
	       }
	       nValue = item.bMostPopular;
	       return true;
    }
          
    public bool GetiftPackageID(int csvid, out int nValue)
    {
	       Item item = GetItem(csvid);
	       if (item == null)
	       {
		        nValue = 0;
		        return false;
	       }
	       nValue = item.giftPackageID;
	       return true;
    }
        
}
