/*
 * Loads a three-column card table from the CSVShopCard text asset and answers lookups by id. The
 * steps must run in order. IsAssetPreloaded fills the static _asset, then the first Instance call
 * constructs the singleton. Its constructor's InitCSV decodes the text, reads the column count
 * from the third line and adds one Item per later line, releasing the asset in finally. GetItem
 * and the three Get* accessors read only the finished dictionary, returning null, or false with 0,
 * for unknown ids.
 */
using System.Collections.Generic;
using System.Text;
using System.IO;
using System;
using UnityEngine;

public class CSVShopCard
{
    private const string ASSET_PATH_NAME = "CSV/CSVShopCard";
    private static CSVShopCard ms_kInstance = null;
    //字段定义
    public class Item
    {
        /// <summary>
        /// Filled from columns 0, 1 and 2 in this order; id doubles as the m_kItems key.
        /// </summary>
        public int id;
        public int nShopID;
        public int nChargeLimit;
    }

    //数据
    public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();

    private CSVShopCard()
    {
        InitCSV();
    }
	
    /// <summary>
    /// If called before IsAssetPreloaded has loaded the asset, the instance is still stored, with
    /// an empty table, and later calls return that same instance.
    /// </summary>
    public static CSVShopCard Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVShopCard();
        }
        return ms_kInstance;
    }

    private static AssetResource _asset = null;
    /// <summary>
    /// Tries the loader only while _asset is null; a null result is logged and the method returns
    /// false.
    /// </summary>
    public static bool IsAssetPreloaded()
    {
        if (_asset == null)
        {
            _asset = AssetLoader.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
            if (_asset == null)
            {
                Debug.LogError("CSVShopCard file is missing, since it is null when IsAssetPreloaded! ");
            }
        }

        return (_asset != null) && (_asset.IsLoaded == true);
    }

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
        // Needs a prior successful IsAssetPreloaded. A missing asset, one not yet loaded, or one
        // that is not a TextAsset all leave the table empty.
        if (_asset == null)
        {
            Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVShopCard");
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
        // Reverses a per-character XOR with 255 on the decoded UTF-16 text; a char equal to 0 or
        // 255 is copied unchanged, since XOR would map each onto the other.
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
        MemoryStream fs = new MemoryStream(byteArray);

        StreamReader reader = null;
        try
        {
            reader = new StreamReader(fs, Encoding.UTF8);

            System.String line = null;

            // Parsing needs at least three lines: the third sets nColumn and data starts on the
            // fourth.
            reader.ReadLine(); //略过第一行
            reader.ReadLine(); //略过第二行

            line = reader.ReadLine(); //获得第三行内容
            string[] vecColumn = CSVReader.SplitCsvLine(line);
            int nColumn = vecColumn.Length; //得到某行所有列数

            line = reader.ReadLine(); //获得第四行内容
            int nLine = 4; //当前行数
            while (line != null)
            {
                // Rows wider or narrower than nColumn are logged. Narrower ones then fail at the
                // first missing index, which ends the load via the catch.
                vecColumn = CSVReader.SplitCsvLine(line); //分离出每行的列内容
                //容错比较行中内容数目（逗号个数）与列数（有内容的列数）
                if (vecColumn.Length != nColumn)
                {
                    Debug.LogError(String.Format("ColumnNum is not equal in line {0} of CSVShopCard: {1} != {2}", nLine, vecColumn.Length, nColumn));
                }
                Item itemInfo = new Item();
                
                if (0 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 1 in Line {0} CSVShopCard", nLine));
                }
                // An empty, non-numeric or out-of-range cell makes Convert.ToInt32 throw, which
                // also ends the load with earlier rows kept.
                itemInfo.id = Convert.ToInt32(vecColumn[0]);
                
                if (1 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 2 in Line {0} CSVShopCard", nLine));
                }
                itemInfo.nShopID = Convert.ToInt32(vecColumn[1]);
                
                if (2 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 3 in Line {0} CSVShopCard", nLine));
                }
                itemInfo.nChargeLimit = Convert.ToInt32(vecColumn[2]);
                
                // On a duplicate id the log comes first, then Add throws, so parsing stops there
                // and the earlier row is kept.
                if (m_kItems.ContainsKey(itemInfo.id))
                {
                    Debug.LogError(String.Format("The id {0} is duplicated in CSVShopCard, line {1}", itemInfo.id, nLine));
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
            Debug.LogError("CSVShopCard load failed");
            Debug.LogError(e.Message);

            reader.Close();
            reader.Dispose();
        }
        finally
        {
            // Whatever happened inside the try, the resource is unloaded and the static field
            // cleared.
            _asset.Unload();
            _asset = null;
        }
    }	
	
	
    //按照字段取得的api
    //如果使用该方法，请先关闭代码，确保在仅仅一个程序循环中的逻辑并不对性能要求十分严格
    
          
    public bool Getd(int csvid, out int nValue)
    {
	       Item item = GetItem(csvid);
	       if (item == null)
	       {
		        nValue = 0;
		        return false;
	       }
	       nValue = item.id;
	       return true;
    }
          
    /// <summary>
    /// Returns false with 0 when csvid has no row; otherwise returns the nShopID parsed from column
    /// 1.
    /// </summary>
    public bool GetShopID(int csvid, out int nValue)
    {
	       Item item = GetItem(csvid);
	       if (item == null)
	       {
		        nValue = 0;
		        return false;
	       }
	       nValue = item.nShopID;
	       return true;
    }
          
    public bool GetChargeLimit(int csvid, out int nValue)
    {
	       Item item = GetItem(csvid);
	       if (item == null)
	       {
		        nValue = 0;
		        return false;
	       }
	       nValue = item.nChargeLimit;
	       return true;
    }
        
}
