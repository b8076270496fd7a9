public class CSVNPC
{
	//CSV file path
	private const string ASSET_PATH_NAME = "CSV/CSVNPC";

    //Data define
    public class Item
	{
	    public int id;
		public int iType;
		public int iMapID;
		public float fX;
		public float fY;
		public float fZ;
		public string strName;
		public string strTexture;
		public int nFunction;
	}

	// instance
	private static CSVNPC ms_kInstance;

	// kernel file data
	private static AssetResource _asset = null;

	//Row data
	//A dictionary structure with Key being the table's index value, and Value being the set of all row data, the member class Item
	public System.Collections.Generic.Dictionary<int, Item> m_kItems = new System.Collections.Generic.Dictionary<int, Item>();


	//Constructor
	private CSVNPC()
	{
		InitCSV();
	}

	public static CSVNPC Instance()
	{
        if (ms_kInstance == null)
        {
            ms_kInstance = new CSVNPC();
        }

        return ms_kInstance;
    }

	// check Asset Preloaded
	public static bool IsAssetPreloaded()
	{
		if(_asset == null)
		{
		   _asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
           if(_asset == null)
           {
              UnityEngine.Debug.LogError("CSVNPC file is missing, since it is null when IsAssetPreloaded! ");
           }
		}

		return _asset != null && _asset.IsLoaded;
	}

	//Get row data; if not found, return null
	public Item GetItem(int nIndex)
	{
            Item item;

            if (m_kItems.TryGetValue(nIndex, out item))
            {
                return item;
            }

            return null;
	}

	// Initialize CSV, read all data from CSV to dictionary
	private void InitCSV()
	{
	    if(_asset == null)
		{
		    UnityEngine.Debug.LogError("_asset is null in InitCSV, the reason may be that CsvManager doesn't contain CSVNPC");
			return;
		}

	    if(!_asset.IsLoaded)
		{
		    UnityEngine.Debug.LogError(" This should never happen. The logic must be wrong, since CsvManager should stay in PreloadAssets.");
			return;
		}

		UnityEngine.TextAsset bin = _asset.Asset as UnityEngine.TextAsset;
		if(bin == null)
		{
		    return;
		}
#if UNITY_IPHONE
        // Decrypt. Read Only.
        byte[] bytes = bin.bytes;
        char[] characters = System.Text.Encoding.UTF8.GetChars(bytes);
        for (int i = 0; i < characters.Length; i++)
        {
            char val = characters[i];
            if (val == 0xFF || val == 0x00)  // EOF and skipping
            {
                continue;
            }
            characters[i] ^= (char)0xFF;
        }
        string text = new string(characters);
        byte[] data = System.Text.Encoding.UTF8.GetBytes(text);
        System.IO.MemoryStream ms = new System.IO.MemoryStream(data);

        System.IO.StreamReader sr = null;
		try
        {
            sr = new System.IO.StreamReader(ms, System.Text.Encoding.UTF8);
			
			// kernel file, 2 lines of note, skip those lines
			sr.ReadLine();
			sr.ReadLine();
			
			string strLine = sr.ReadLine();
			//tables' separator character is comma
			string[] strArray = CSVReader.SplitCsvLine(strLine);
   		    int nColumnNum = strArray.Length;
            strLine = sr.ReadLine();
			
			// data begins from line 4, so line number begins with 4
            int nLine = 4;
			while(strLine != null)
			{
				strArray = CSVReader.SplitCsvLine(strLine);
				if(strArray.Length != nColumnNum)
				{
		            UnityEngine.Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVNPC: {1} != {2}",nLine, strArray.Length, nColumnNum));
				}
				
				Item kItem = new Item();
				if (0 >= strArray.Length)
				{
		            UnityEngine.Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVNPC", nLine));
				}
					kItem.id = System.Convert.ToInt32(strArray[0]);
								if (1 >= strArray.Length)
				{
		            UnityEngine.Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVNPC", nLine));
				}
					kItem.iType = System.Convert.ToInt32(strArray[1]);
								if (2 >= strArray.Length)
				{
		            UnityEngine.Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVNPC", nLine));
				}
					kItem.iMapID = System.Convert.ToInt32(strArray[2]);
								if (3 >= strArray.Length)
				{
		            UnityEngine.Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVNPC", nLine));
				}
					kItem.fX = float.Parse(strArray[3], System.Globalization.CultureInfo.InvariantCulture);
					if (4 >= strArray.Length)
				    {
		                UnityEngine.Debug.LogError(string.Format("Column is less than 5 in Line {0} CSVNPC", nLine));
				    }
					kItem.fY = float.Parse(strArray[4], System.Globalization.CultureInfo.InvariantCulture);
					if (5 >= strArray.Length)
				    {
		                UnityEngine.Debug.LogError(string.Format("Column is less than 6 in Line {0} CSVNPC", nLine));
				    }
					kItem.fZ = float.Parse(strArray[5], System.Globalization.CultureInfo.InvariantCulture);
					if (6 >= strArray.Length)
				    {
		                UnityEngine.Debug.LogError(string.Format("Column is less than 7 in Line {0} CSVNPC", nLine));
				    }
					kItem.strName = strArray[6].Trim();
					if (7 >= strArray.Length)
				    {
		                UnityEngine.Debug.LogError(string.Format("Column is less than 8 in Line {0} CSVNPC", nLine));
				    }
					kItem.strTexture = strArray[7].Trim();
					if (8 >= strArray.Length)
				    {
		                UnityEngine.Debug.LogError(string.Format("Column is less than 9 in Line {0} CSVNPC", nLine));
				    }
					kItem.nFunction = System.Convert.ToInt32(strArray[8]);
				if(m_kItems.ContainsKey(kItem.id))
				{
		            UnityEngine.Debug.LogError(string.Format("The id {0} is duplicated in CSVNPC, line {1}", kItem.id, nLine));
				}
				m_kItems.Add(kItem.id, kItem);
			
               // next line
               strLine = sr.ReadLine();
			   nLine++;
		    }
			sr.Close();
            sr.Dispose();
        }
        catch (System.Exception e)
        {
	       UnityEngine.Debug.LogError("CSVNPC load failed");
	       UnityEngine.Debug.LogError(e.Message);
            sr.Close();
            sr.Dispose();
        }
		finally
		{
	       _asset.Unload();
		   _asset = null;
		}
#else
      
        System.IO.MemoryStream memStream = new System.IO.MemoryStream(bin.bytes);
        System.IO.StreamReader sr = null;
		try
        {
            sr = new System.IO.StreamReader(memStream, System.Text.Encoding.UTF8);
			
			// kernel file, 2 lines of note, skip those lines
			sr.ReadLine();
			sr.ReadLine();
			
			string strLine = sr.ReadLine();
			//tables' separator character is comma
			string[] strArray = CSVReader.SplitCsvLine(strLine);
   		    int nColumnNum = strArray.Length;
            strLine = sr.ReadLine();
			
			// data begins from line 4, so line number begins with 4
            int nLine = 4;
			while(strLine != null)
			{
				strArray = CSVReader.SplitCsvLine(strLine);
				if(strArray.Length != nColumnNum)
				{
		            UnityEngine.Debug.LogError(string.Format("ColumnNum is not equal in line {0} of CSVNPC: {1} != {2}",nLine, strArray.Length, nColumnNum));
				}
				
				Item kItem = new Item();
				if (0 >= strArray.Length)
				{
		            UnityEngine.Debug.LogError(string.Format("Column is less than 1 in Line {0} CSVNPC", nLine));
				}
					kItem.id = System.Convert.ToInt32(strArray[0]);
								if (1 >= strArray.Length)
				{
		            UnityEngine.Debug.LogError(string.Format("Column is less than 2 in Line {0} CSVNPC", nLine));
				}
					kItem.iType = System.Convert.ToInt32(strArray[1]);
								if (2 >= strArray.Length)
				{
		            UnityEngine.Debug.LogError(string.Format("Column is less than 3 in Line {0} CSVNPC", nLine));
				}
					kItem.iMapID = System.Convert.ToInt32(strArray[2]);
								if (3 >= strArray.Length)
				{
		            UnityEngine.Debug.LogError(string.Format("Column is less than 4 in Line {0} CSVNPC", nLine));
				}
					kItem.fX = float.Parse(strArray[3], System.Globalization.CultureInfo.InvariantCulture);
					if (4 >= strArray.Length)
				    {
		                UnityEngine.Debug.LogError(string.Format("Column is less than 5 in Line {0} CSVNPC", nLine));
				    }
					kItem.fY = float.Parse(strArray[4], System.Globalization.CultureInfo.InvariantCulture);
					if (5 >= strArray.Length)
				    {
		                UnityEngine.Debug.LogError(string.Format("Column is less than 6 in Line {0} CSVNPC", nLine));
				    }
					kItem.fZ = float.Parse(strArray[5], System.Globalization.CultureInfo.InvariantCulture);
					if (6 >= strArray.Length)
				    {
		                UnityEngine.Debug.LogError(string.Format("Column is less than 7 in Line {0} CSVNPC", nLine));
				    }
					kItem.strName = strArray[6].Trim();
					if (7 >= strArray.Length)
				    {
		                UnityEngine.Debug.LogError(string.Format("Column is less than 8 in Line {0} CSVNPC", nLine));
				    }
					kItem.strTexture = strArray[7].Trim();
					if (8 >= strArray.Length)
				    {
		                UnityEngine.Debug.LogError(string.Format("Column is less than 9 in Line {0} CSVNPC", nLine));
				    }
					kItem.nFunction = System.Convert.ToInt32(strArray[8]);
				if(m_kItems.ContainsKey(kItem.id))
				{
		            UnityEngine.Debug.LogError(string.Format("The id {0} is duplicated in CSVNPC, line {1}", kItem.id, nLine));
				}
				m_kItems.Add(kItem.id, kItem);
			
               // next line
               strLine = sr.ReadLine();
			   nLine++;
		    }
			sr.Close();
            sr.Dispose();
        }
        catch (System.Exception e)
        {
	       UnityEngine.Debug.LogError("CSVNPC load failed");
	       UnityEngine.Debug.LogError(e.Message);
            sr.Close();
            sr.Dispose();
        }
		finally
		{
	       _asset.Unload();
		   _asset = null;
		}	

#endif
	}

						//'Read rows's ID field
	public bool Getd(int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if(kItem == null)
		{
			nValue = 0;
			return false;
		}

		else
		{
	       nValue = kItem.id;			  
		}

		return true;
	}

										//'Read rows's type field
	public bool GetType(int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if(kItem == null)
		{
			nValue = 0;
			return false;
		}

		else
		{
	       nValue = kItem.iType;			  
		}

		return true;
	}

										//'Read rows's mapID field
	public bool GetMapID(int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if(kItem == null)
		{
			nValue = 0;
			return false;
		}

		else
		{
	       nValue = kItem.iMapID;			  
		}

		return true;
	}

										//'Read rows's [X] field
	public bool GetX(int csvid, out float fValue)
	{
		Item kItem = GetItem(csvid);
		if(kItem == null)
		{
			fValue = 0;
			return false;
		}

		else
		{
	       fValue = kItem.fX;			  
		}

		return true;
	}

										//'Read rows's [Y] field
	public bool GetY(int csvid, out float fValue)
	{
		Item kItem = GetItem(csvid);
		if(kItem == null)
		{
			fValue = 0;
			return false;
		}

		else
		{
	       fValue = kItem.fY;			  
		}

		return true;
	}

										//'Read rows's [Z] field
	public bool GetZ(int csvid, out float fValue)
	{
		Item kItem = GetItem(csvid);
		if(kItem == null)
		{
			fValue = 0;
			return false;
		}

		else
		{
	       fValue = kItem.fZ;			  
		}

		return true;
	}

				//'Read rows's [NPC Name] field
	public bool GetName(int csvid, out string strValue)
	{
		Item kItem = GetItem(csvid);
		if(kItem == null)
		{
			strValue = string.Empty;
			return false;
		}

		else
		{
	       strValue = kItem.strName;			  
		}

		return true;
	}

								//'Read rows's [Face Texture Path] field
	public bool GetTexture(int csvid, out string strValue)
	{
		Item kItem = GetItem(csvid);
		if(kItem == null)
		{
			strValue = string.Empty;
			return false;
		}

		else
		{
	       strValue = kItem.strTexture;			  
		}

		return true;
	}

														//'Read rows's function field
	public bool GetFunction(int csvid, out int nValue)
	{
		Item kItem = GetItem(csvid);
		if(kItem == null)
		{
			nValue = 0;
			return false;
		}

		else
		{
	       nValue = kItem.nFunction;			  
		}

		return true;
	}

}
