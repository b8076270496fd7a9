/*
 * Turns the CSVShopFushang text asset into a dictionary of nine-integer rows keyed by the first
 * column, reached through a lazily built singleton. The static _asset links two phases:
 * IsAssetPreloaded loads it, and the constructor's InitCSV consumes it, then unloads it and sets
 * it to null in finally. InitCSV reverses the character XOR, skips two lines, takes the expected
 * column count from the third and converts each later line into an Item, logging column and
 * duplicate-id problems. Lookups go through GetItem or the per-field getters, which return false
 * and 0 when the id is missing.
 */
using System.Collections.Generic;
using System.Text;
using System.IO;
using System;
using UnityEngine;

public class CSVShopFushang
{
    private const string ASSET_PATH_NAME = "CSV/CSVShopFushang";
    private static CSVShopFushang ms_kInstance = null;
    //字段定义
    public class Item
    {
        /// <summary>
        /// Columns 0 to 8 fill these fields in declaration order, from id to nParam4; every cell
        /// must parse as an int.
        /// </summary>
        public int id;
        public int nCardID;
        public int nCount;
        public int nType;
        public int nNum;
        /// <summary>
        /// nParam1 to nParam4 come from columns 5 to 8 and are stored as read; nothing in this
        /// class interprets them.
        /// </summary>
        public int nParam1;
        public int nParam2;
        public int nParam3;
        public int nParam4;
    }

    //数据
    public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();

    /// <summary>
    /// InitCSV runs here once, when Instance first builds the object.
    /// </summary>
    private CSVShopFushang()
    {
        InitCSV();
    }
	
    /// <summary>
    /// Has no lock; the stored instance is returned on every later call whether or not its table
    /// was filled.
    /// </summary>
    public static CSVShopFushang Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVShopFushang();
        }
        return ms_kInstance;
    }

    /// <summary>
    /// Holds the loaded resource between IsAssetPreloaded and InitCSV; it is null before loading
    /// and again once InitCSV reaches its finally.
    /// </summary>
    private static AssetResource _asset = null;
    /// <summary>
    /// Returns false when the loader gives null (logged) or a resource that is not yet loaded. A
    /// non-null resource that is not yet loaded is kept and rechecked on the next call, not
    /// reloaded.
    /// </summary>
    public static bool IsAssetPreloaded()
    {
        if (_asset == null)
        {
            _asset = AssetLoader.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
            if (_asset == null)
            {
                Debug.LogError("CSVShopFushang file is missing, since it is null when IsAssetPreloaded! ");
            }
        }

        return (_asset != null) && (_asset.IsLoaded == true);
    }

    /// <summary>
    /// A single TryGetValue does the lookup; when the id is absent the out value is null and null
    /// is returned.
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
        // Exits with an empty table unless _asset is non-null, loaded and a TextAsset.
        if (_asset == null)
        {
            Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVShopFushang");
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
        // Worked case: 'A' is U+0041; XOR 255 gives U+00BE, and XOR again gives U+0041 back, so
        // the operation is its own inverse. 0 and 255 are skipped and stay as they are.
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
        // Re-encoding the decoded string as UTF-8 lets StreamReader split it into lines.
        MemoryStream fs = new MemoryStream(byteArray);

        StreamReader reader = null;
        try
        {
            reader = new StreamReader(fs, Encoding.UTF8);

            System.String line = null;

            reader.ReadLine(); //略过第一行
            reader.ReadLine(); //略过第二行

            line = reader.ReadLine(); //获得第三行内容
            // Each data row's split length is compared with this count from the third line.
            string[] vecColumn = CSVReader.SplitCsvLine(line);
            int nColumn = vecColumn.Length; //得到某行所有列数

            line = reader.ReadLine(); //获得第四行内容
            // Log line numbers start at 4 because three lines were consumed above.
            int nLine = 4; //当前行数
            while (line != null)
            {
                vecColumn = CSVReader.SplitCsvLine(line); //分离出每行的列内容
                //容错比较行中内容数目（逗号个数）与列数（有内容的列数）
                if (vecColumn.Length != nColumn)
                {
                    Debug.LogError(String.Format("ColumnNum is not equal in line {0} of CSVShopFushang: {1} != {2}", nLine, vecColumn.Length, nColumn));
                }
                Item itemInfo = new Item();
                
                // Each check only logs; indexing past the end then throws, and the catch stops
                // loading, so rows already added remain in the dictionary.
                if (0 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 1 in Line {0} CSVShopFushang", nLine));
                }
                // Convert.ToInt32 rejects empty, non-numeric or out-of-range cells with an
                // exception, ending the load the same way.
                itemInfo.id = Convert.ToInt32(vecColumn[0]);
                
                if (1 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 2 in Line {0} CSVShopFushang", nLine));
                }
                itemInfo.nCardID = Convert.ToInt32(vecColumn[1]);
                
                if (2 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 3 in Line {0} CSVShopFushang", nLine));
                }
                itemInfo.nCount = Convert.ToInt32(vecColumn[2]);
                
                if (3 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 4 in Line {0} CSVShopFushang", nLine));
                }
                itemInfo.nType = Convert.ToInt32(vecColumn[3]);
                
                if (4 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 5 in Line {0} CSVShopFushang", nLine));
                }
                itemInfo.nNum = Convert.ToInt32(vecColumn[4]);
                
                if (5 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 6 in Line {0} CSVShopFushang", nLine));
                }
                itemInfo.nParam1 = Convert.ToInt32(vecColumn[5]);
                
                if (6 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 7 in Line {0} CSVShopFushang", nLine));
                }
                itemInfo.nParam2 = Convert.ToInt32(vecColumn[6]);
                
                if (7 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 8 in Line {0} CSVShopFushang", nLine));
                }
                itemInfo.nParam3 = Convert.ToInt32(vecColumn[7]);
                
                if (8 >= vecColumn.Length)
                {
                    Debug.LogError(String.Format("Column is less than 9 in Line {0} CSVShopFushang", nLine));
                }
                itemInfo.nParam4 = Convert.ToInt32(vecColumn[8]);
                
                // The duplicate is logged first; Add then throws ArgumentException, keeping the
                // earlier row and ending the loop.
                if (m_kItems.ContainsKey(itemInfo.id))
                {
                    Debug.LogError(String.Format("The id {0} is duplicated in CSVShopFushang, line {1}", itemInfo.id, nLine));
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
            // Only the exception message is logged, not the stack trace.
            Debug.LogError("CSVShopFushang load failed");
            Debug.LogError(e.Message);

            reader.Close();
            reader.Dispose();
        }
        finally
        {
            // Unloads after both a full parse and a caught failure, and clears _asset so that
            // IsAssetPreloaded would load the resource afresh.
            _asset.Unload();
            _asset = null;
        }
    }	
	
	
    //按照字段取得的api
    //如果使用该方法，请先关闭代码，确保在仅仅一个程序循环中的逻辑并不对性能要求十分严格
    
          
    public bool Getd(int csvid, out int nValue)
    {
	       // Returns the stored id, equal to csvid when found; otherwise false and 0.
	       Item item = GetItem(csvid);
	       if (item == null)
	       {
		        nValue = 0;
		        return false;
	       }
	       nValue = item.id;
	       return true;
    }
          
    public bool GetCardID(int csvid, out int nValue)
    {
	       Item item = GetItem(csvid);
	       if (item == null)
	       {
		        nValue = 0;
		        return false;
	       }
	       nValue = item.nCardID;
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
          
    public bool GetNum(int csvid, out int nValue)
    {
	       Item item = GetItem(csvid);
	       if (item == null)
	       {
		        nValue = 0;
		        return false;
	       }
	       nValue = item.nNum;
	       return true;
    }
          
    public bool GetParam1(int csvid, out int nValue)
    {
	       // The four parameter getters share one shape: false and 0 for a missing row, otherwise
	       // the matching nParam field.
	       Item item = GetItem(csvid);
	       if (item == null)
	       {
		        nValue = 0;
		        return false;
	       }
	       nValue = item.nParam1;
	       return true;
    }
          
    public bool GetParam2(int csvid, out int nValue)
    {
	       Item item = GetItem(csvid);
	       if (item == null)
	       {
		        nValue = 0;
		        return false;
	       }
	       nValue = item.nParam2;
	       return true;
    }
          
    public bool GetParam3(int csvid, out int nValue)
    {
	       Item item = GetItem(csvid);
	       if (item == null)
	       {
		        nValue = 0;
		        return false;
	       }
	       nValue = item.nParam3;
	       return true;
    }
          
    public bool GetParam4(int csvid, out int nValue)
    {
	       Item item = GetItem(csvid);
	       if (item == null)
	       {
		        nValue = 0;
		        return false;
	       }
	       nValue = item.nParam4;
	       return true;
    }
        
}
