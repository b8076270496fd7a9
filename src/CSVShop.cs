/*
 * Builds an in-memory table of shop rows from a text asset and serves lookups by id.
 * IsAssetPreloaded loads the asset into the static _asset. The first Instance call then constructs
 * the singleton, whose constructor runs InitCSV: it undoes a per-character XOR, skips two lines,
 * takes the column count from the third line and turns each later line into an Item keyed by its
 * first column. InitCSV unloads and clears _asset in its finally block, so the text is held only
 * until parsing ends. Callers then use GetItem or the Get* methods, which return false with zero
 * when an id is missing.
 */
using System.Collections.Generic;
using System.Text;
using System.IO;
using System;
using UnityEngine;

public class CSVShop
{
    /// <summary>
    /// Path passed to TryLoadExternalAsset; InitCSV parses whatever resource that call returned.
    /// </summary>
    private const string ASSET_PATH_NAME = "CSV/CSVShop";
    /// <summary>
    /// Set on the first Instance call and cleared nowhere here, so if that first construction finds
    /// no asset, every later caller gets the same empty table.
    /// </summary>
    private static CSVShop ms_kInstance = null;
    //字段定义
    public class Item
    {
        /// <summary>
        /// Columns 0 to 4 of a data row fill id, nType, nCount, nPrice and nDaily in that order; id
        /// is also the dictionary key.
        /// </summary>
        public int id;
        public int nType;
        public int nCount;
        public int nPrice;
        public int nDaily;
    }

    //数据
    public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();

    /// <summary>
    /// Private, so the only way to construct is Instance; parsing runs once, inside this
    /// constructor.
    /// </summary>
    private CSVShop()
    {
        InitCSV();
    }
	
    /// <summary>
    /// Lazy and without locking; call IsAssetPreloaded first, or the constructor finds _asset null
    /// and the table stays empty.
    /// </summary>
    public static CSVShop Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVShop();
        }
        return ms_kInstance;
    }

    /// <summary>
    /// IsAssetPreloaded fills this field; InitCSV reads it, then unloads it and resets it to null.
    /// </summary>
    private static AssetResource _asset = null;
    /// <summary>
    /// Loads only while _asset is null, so repeated calls before Instance reuse one resource;
    /// returns true only when a resource exists and reports IsLoaded.
    /// </summary>
    public static bool IsAssetPreloaded()
    {
        if (_asset == null)
        {
            _asset = AssetLoader.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
            if (_asset == null)
            {
                Debug.LogError("CSVShop file is missing, since it is null when IsAssetPreloaded! ");
            }
        }

        return (_asset != null) && (_asset.IsLoaded == true);
    }

    /// <summary>
    /// Returns null for any id absent from m_kItems, which is every id if loading failed.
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
        // These early returns leave m_kItems empty; the last two happen before the try, so its
        // finally does not unload the resource and _asset keeps it.
        if (_asset == null)
        {
            Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVShop");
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
        // Each UTF-16 char is XORed with 255, flipping its low eight bits: U+00BE becomes U+0041
        // 'A'. Chars 0 and 255 are left alone, since XOR would swap each into the other.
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

            // Parsing expects two ignored lines, then a line whose split length becomes the column
            // count expected of every data row.
            reader.ReadLine(); //略过第一行
            reader.ReadLine(); //略过第二行

            line = reader.ReadLine(); //获得第三行内容
            string[] vecColumn = CSVReader.SplitCsvLine(line);
            int nColumn = vecColumn.Length; //得到某行所有列数

            line = reader.ReadLine(); //获得第四行内容
            int nLine = 4; //当前行数
            while (line != null)
            {
                // A row whose split length differs from nColumn is only logged and is still
                // parsed.
                vecColumn = CSVReader.SplitCsvLine(line); //分离出每行的列内容
                //容错比较行中内容数目（逗号个数）与列数（有内容的列数）
                if (vecColumn.Length != nColumn)
                {
                    Debug.LogError(String.Format("ColumnNum is not equal in line {0} of CSVShop: {1} != {2}", nLine, vecColumn.Length, nColumn));
                }
                Item itemInfo = new Item();
                
                // These checks only log. Reading the missing index afterwards throws
                // IndexOutOfRangeException, and the catch ends loading with earlier rows kept.
                if (0 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 1 in Line {0} CSVShop", nLine));
                }
                // Convert.ToInt32 throws FormatException for an empty or non-numeric cell and
                // OverflowException outside the int range, both ending the load through the catch.
                itemInfo.id = Convert.ToInt32(vecColumn[0]);
                
                if (1 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 2 in Line {0} CSVShop", nLine));
                }
                itemInfo.nType = Convert.ToInt32(vecColumn[1]);
                
                if (2 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 3 in Line {0} CSVShop", nLine));
                }
                itemInfo.nCount = Convert.ToInt32(vecColumn[2]);
                
                if (3 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 4 in Line {0} CSVShop", nLine));
                }
                itemInfo.nPrice = Convert.ToInt32(vecColumn[3]);
                
                if (4 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 5 in Line {0} CSVShop", nLine));
                }
                itemInfo.nDaily = Convert.ToInt32(vecColumn[4]);
                
                // A repeated id is logged, then Dictionary.Add throws, so the first row with that
                // id stays and parsing stops at the duplicate.
                if (m_kItems.ContainsKey(itemInfo.id))
                {
                    Debug.LogError(String.Format("The id {0} is duplicated in CSVShop, line {1}", itemInfo.id, nLine));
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
            Debug.LogError("CSVShop load failed");
            Debug.LogError(e.Message);

            reader.Close();
            reader.Dispose();
        }
        finally
        {
            // Runs after success and after a caught failure. Because _asset is then null, a later
            // IsAssetPreloaded call would load the resource again.
            _asset.Unload();
            _asset = null;
        }
    }	
	
	
    //按照字段取得的api
    //如果使用该方法，请先关闭代码，确保在仅仅一个程序循环中的逻辑并不对性能要求十分严格
    
          
    public bool Getd(int csvid, out int nValue)
    {
	       // The stored id equals csvid on success, so the result mainly tells whether the row
	       // exists; a miss gives false and 0.
	       Item item = GetItem(csvid);
	       if (item == null)
	       {
		        nValue = 0;
		        return false;
	       }
	       nValue = item.id;
	       return true;
    }
          
    public bool GetType(int csvid, out int nValue)
    {
	       Item item = GetItem(csvid);
	       if (item == null)
	       {
		        nValue = 0;
		        return false;
	       }
	       nValue = item.nType;
	       return true;
    }
          
    public bool GetCount(int csvid, out int nValue)
    {
	       Item item = GetItem(csvid);
	       if (item == null)
	       {
		        nValue = 0;
		        return false;
	       }
	       nValue = item.nCount;
	       return true;
    }
          
    public bool GetPrice(int csvid, out int nValue)
    {
	       Item item = GetItem(csvid);
	       if (item == null)
	       {
		        nValue = 0;
		        return false;
	       }
	       nValue = item.nPrice;
	       return true;
    }
          
    public bool GetDaily(int csvid, out int nValue)
    {
	       Item item = GetItem(csvid);
	       if (item == null)
	       {
		        nValue = 0;
		        return false;
	       }
	       nValue = item.nDaily;
	       return true;
    }
        
}
