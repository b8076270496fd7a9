/*
 * Loads a two-column table of bet values from a CSV text asset, keyed by the integer in the first
 * column, and answers lookups by that key. IsAssetPreloaded must have loaded the static _asset
 * before the first Instance call, because the constructor parses it at once through InitCSV and
 * then unloads it. The cached instance is never rebuilt, and GetBetValue and Getd return false
 * with 0 when the id is absent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class CSVCupTeamBet
{
    private const string ASSET_PATH_NAME = "CSV/CSVCupTeamBet";
    private static CSVCupTeamBet ms_kInstance = null;

    /// <summary>
    /// One row: id from column 0 and nBetValue from column 1, both read with Convert.ToInt32.
    /// </summary>
    public class Item
    {
        public Int32 id;
        public Int32 nBetValue;
    }

    private CSVCupTeamBet()
    {
        InitCSV();
    }

    public static CSVCupTeamBet Instance()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVCupTeamBet();
        }
        return ms_kInstance;
    }
    private static AssetResource _asset;
    /// <summary>
    /// Meant to be polled before Instance. Each call made while _asset is null asks AssetLoader
    /// again, and logs an error if it still gets nothing.
    /// </summary>
    public static bool IsAssetPreloaded()
    {
        if (_asset == null)
        {
            _asset = AssetLoader.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
            if (_asset == null)
            {
                Debug.LogError("CSVCupTeamBet file is missing, since it is null when IsAssetPreloaded! ");
            }
        }

        return _asset != null && _asset.IsLoaded;
    }

    public Dictionary<int, Item> m_kItems = new Dictionary<int, Item>();
    public Item GetItem(Int32 nIndex)
    {
        Item kResult;
        if (m_kItems.TryGetValue(nIndex, out kResult)) return kResult;
        return null;
    }

    private void InitCSV()
    {
        if (_asset == null)
        {
            Debug.LogError( "_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVCupTeamBet");
            return;
        }

        if (!_asset.IsLoaded)
        {
            Debug.LogError(" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
            return;
        }

        TextAsset kTextAsset = _asset.Asset as TextAsset;
        if (kTextAsset == null) return;
        // UTF-8 decode, XOR of every char other than 0xFF and 0 with 0xFF, then UTF-8 encode. The
        // StreamReader below reads only the transformed text.
        char[] chars = Encoding.UTF8.GetChars(kTextAsset.bytes);
        for (var ii = 0; ii < chars.Length; ++ii)
        {
            if (chars[ii] == '\xFF' || chars[ii] == '\0') continue;
            chars[ii] = (char)(chars[ii] ^ '\xFF');
        }
        string str = new string(chars);
        byte[] bytes = Encoding.UTF8.GetBytes(str);

        MemoryStream stream = new MemoryStream(bytes);
        StreamReader d = null;
        try
        {
            d = new StreamReader(stream, Encoding.UTF8);
            d.ReadLine();
            d.ReadLine();
            string strLine = d.ReadLine();

            string[] strSplitArr = CSVReader.SplitCsvLine(strLine);
            Int32 nTotalColumn = strSplitArr.Length;

            strLine = d.ReadLine();
            Int32 nLine = 4;
            while (strLine != null)
            {
            	strSplitArr = CSVReader.SplitCsvLine(strLine);
            	if (strSplitArr.Length != nTotalColumn)
            	{
            		Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVCupTeamBet: {1} != {2}", nLine, strSplitArr.Length, nTotalColumn));
            	}
            	
                Item item = new Item();
                            if (strSplitArr.Length < 1)
                {
                    Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVCupTeamBet", nLine));
                }
                item.id = Convert.ToInt32(strSplitArr[0]);
                            if (strSplitArr.Length < 2)
                {
                    Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVCupTeamBet", nLine));
                }
                item.nBetValue = Convert.ToInt32(strSplitArr[1]);

                // A repeated id is logged, then Add throws, which ends the load; rows before it
                // are kept.
                if (m_kItems.ContainsKey(item.id))
                {
                    Debug.LogError(string.Format("The id {0} is duplicated in CSVCupTeamBet, line {1}", item.id, nLine));
                }
                m_kItems.Add(item.id, item);
                strLine = d.ReadLine();
                ++nLine; 
            }
            d.Close();
            d.Dispose();

        }
        catch (Exception ex)
        {
            Debug.LogError("CSVCupTeamBet load failed");
            Debug.LogError(ex.Message);
            d.Close();
            d.Dispose();
        }
        finally
        {
            // Releases the asset on both paths, so a later IsAssetPreloaded call would fetch it
            // again.
            _asset.Unload();
            _asset = null;
        }
    }    public  bool Getd(Int32 csvid, out Int32 nValue)
    {
        Item item = GetItem(csvid);
        if (item == null) {
            nValue = 0;
            return false;
        }
        nValue = item.id;
        return true;
    }    public  bool GetBetValue(Int32 csvid, out Int32 nValue)
    {
        // Returns 0 both for a missing id and for a stored bet value of 0; the bool result tells
        // them apart.
        Item item = GetItem(csvid);
        if (item == null) {
            nValue = 0;
            return false;
        }
        nValue = item.nBetValue;
        return true;
    }
}
