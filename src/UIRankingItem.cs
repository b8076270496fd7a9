/*
 * Displays one ranking list from SYSRankingSystem: column titles and a reward image for the
 * selected type, up to 50 player rows, the player's own rank, and the list's reset time. SetType
 * switches the type, requests its data at most once per type, and clears m_iLastUpdateTime so that
 * the next Refresh rebuilds. Refresh runs every frame but rebuilds the rows only when the system's
 * update time for the type differs from the last one seen. Start clones the row template into a
 * fixed pool, which Refresh fills in order and trims. OnRankItemSelect highlights a row and opens
 * player details.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class UIRankingItem : MonoBehaviour 
{
	const int ms_nMaxItemCount = 50;     //最多50条排名

	public UIPanel m_kDragPanel;             //contentPanel 用于计算和Rank的垂直距离
	public UIRankingItemFiller   m_kItem;    //该行的行为
	public CP_LabelFiller        m_kTitle;   //contentGrid的首选项（各列的标识）
	public GameObject     m_kLabelDefault;
	public UILabel        m_kLabelResetTime;
	public UIGrid         m_kContentGrid;
	public UIGrid         m_kRewardGrid;
	public UILabel        m_kMyRank;
    public UITexture      m_kTextureReward;
    public UIAddFriend_PlayerDetail	 m_kAddFriend_Detail;	//玩家详细信息显示
	public Color		  m_kTitleDesc;
	public Color		  m_kMyLine;
	public Color		  m_kDefaultColor;
	
	/// <summary>
	/// Holds the last update time seen for m_iRankType. A value of 0 forces the next Refresh to
	/// rebuild, unless the system also reports 0.
	/// </summary>
	int                   m_iLastUpdateTime = 0;
	int                   m_iResetTime = 0;
	bool				  m_bReqUpdate = false;  //type 是否请求变更
	private int		m_iRankType = -1;
	

	List<UIRankingItemFiller> m_TopLabels = new List<UIRankingItemFiller>();		//前50名的排名列表
	/// <summary>
	/// An entry set to true blocks any further request for that type for the life of this
	/// component.
	/// </summary>
	Dictionary<int, bool>  			 m_ReqUpdate = new Dictionary<int, bool>();	
	
	void Awake()
	{
		//初始化详细信息显示界面
		m_kAddFriend_Detail.Init(true, true);
		
		m_kItem.gameObject.SetActive(false);
		
		m_kLabelDefault.GetComponent<UILabel>().text = ConstString.WaitingForMessage;
		m_kLabelDefault.SetActive(true);
		// This is placeholder text until the first rebuild replaces it.
		m_kMyRank.text = string.Format(ConstString.OutOfRank, 100);
		
		m_kLabelResetTime.text = GetTime(946684800); //2000,1,1
	}
	
	void Start()
	{
		_initItems();
		
		m_kTitle.SetColor(m_kTitleDesc);
	}
	
	void _initItems()
	{
		for (int i = 0; i < ms_nMaxItemCount; ++i)
		{
			// Rows are cloned under the content grid. The template is destroyed afterward, so
			// m_kItem is null from then on.
			UIRankingItemFiller item = NGUITools.AddChild(m_kContentGrid.gameObject, m_kItem.gameObject).GetComponent<UIRankingItemFiller>();
			
			m_TopLabels.Add(item);
		}

        Destroy(m_kItem.gameObject);
		m_kItem = null;
	}

    void Update()
    {
        // Attention:
        //在设计UI的时候已经给UITexture资源设置好的大小，但是动态加载的资源必须通过MakePixelPerfect方法来设定
        //当UI机制第一次加载资源后，UITexture的localScale会变为（1，1，1）作为一个标记，
        //下一次再加载资源时就不会初始化Scale了
        //这可能是NGUI机制的一个bug吧
        //这里通过Update()来轮询检测，当UITexture的Scale为（1，1，1）时手动调用MakePixelPerfect()方法
        Refresh();
    }
	
	public void Refresh()
	{
		if (Mathf.Approximately(1.0f, m_kTextureReward.transform.localScale.x))
		{
			m_kTextureReward.MakePixelPerfect();
		}

        // An unchanged update time means nothing new has arrived, so the rows are left as they
        // are.
        if (m_iLastUpdateTime == Singleton<SYSRankingSystem>.Instance().GetUpdateTime(m_iRankType))
        {
            return;
        }
		
		m_iLastUpdateTime = Singleton<SYSRankingSystem>.Instance().GetUpdateTime(m_iRankType);
        
		// A reset time of 0 shows the unreset text instead of a formatted time.
		m_iResetTime = Singleton<SYSRankingSystem>.Instance().GetResetTime(m_iRankType);
		// 重置时间
        if (m_iResetTime != 0)
        {
            m_kLabelResetTime.text = GetTime(m_iResetTime);
        }
        else
        {
            m_kLabelResetTime.text = ConstString.UnReset;
        }
		
		// 排行榜信息
		List<SYSRankingSystem.TopListItem> kRankItems = Singleton<SYSRankingSystem>.Instance().GetRankItems(m_iRankType, true);
		// Null or empty data hides every row and shows the empty-rank message, leaving the earlier
		// my-rank text in place.
		if(null == kRankItems || kRankItems.Count == 0)
		{
            for (int i = 0; i < m_TopLabels.Count; ++i)
            {
                m_TopLabels[i].gameObject.SetActive(false);
            }
			m_kLabelDefault.SetActive(true);
			m_kLabelDefault.GetComponent<UILabel>().text = ConstString.EmptyRank;
			return;
		}
		
		// 我的排名
		int iMyRank = Singleton<SYSRankingSystem>.Instance().GetMyRank(m_iRankType);
		// A rank of -1 means the player is not ranked.
		if (-1 != iMyRank)
		{
			m_kMyRank.text = iMyRank.ToString();
		}
		else
		{
			m_kMyRank.text = ConstString.OutOfRank;
		}
		
		m_kLabelDefault.SetActive(false);
		//前50名数据显示
		int nCurLine = 0;
		// Rank entries beyond the 50 pooled rows are dropped by the count check below.
		foreach (SYSRankingSystem.TopListItem rankItem in kRankItems)
		{
			if (nCurLine >= m_TopLabels.Count)
			{
				break;
			}
			UIRankingItemFiller item = m_TopLabels[nCurLine];
			// Incrementing before use makes nCurLine the 1-based rank, so it compares directly
			// with iMyRank; for example, an iMyRank of 3 colors the third row.
			nCurLine++;
			
			//我的排名底纹颜色
			Color bkColor = m_kDefaultColor;
			if (nCurLine == iMyRank)
			{
				bkColor = m_kMyLine;
			}
			
			item.SetRank(nCurLine, Singleton<SYSRankingSystem>.Instance().GetRankLabelItems(rankItem,m_iRankType), bkColor, rankItem.playerID);
			if (!item.gameObject.activeSelf)
			{
				item.gameObject.SetActive(true);
			}
		}
		// Hides the pooled rows past the data; for example, 12 entries leave rows 12 to 49 hidden.
		for (int i = kRankItems.Count; i < m_TopLabels.Count; ++i)
		{
			m_TopLabels[i].gameObject.SetActive(false);
		}
		//重排版
		m_kContentGrid.repositionNow = true;
		// Rows were shown and hidden above, so both grids are laid out again right away.
		m_kContentGrid.Reposition();
        m_kRewardGrid.repositionNow = true;
        m_kRewardGrid.Reposition();
	}
	
	public void SetType(int nType)
	{
        // 请求则不再请求数据
        if (!m_ReqUpdate.ContainsKey(nType) || !m_ReqUpdate[nType])
        {
            // Requests are tracked per type, so switching back to a type does not request its data
            // again.
            Singleton<SYSRankingSystem>.Instance().RequestUpdate(nType);
            m_ReqUpdate[nType] = true;
        }
        
		m_iRankType = nType;
        
		// Clearing both times makes the next Refresh treat the type as changed and rebuild the
		// rows.
		m_iLastUpdateTime = 0;
        m_iResetTime = 0;
        
        m_kLabelDefault.GetComponent<UILabel>().text = ConstString.WaitingForMessage;
        m_kLabelDefault.SetActive(true);

		// Without a CSV row, the column titles and reward image keep the previous type's content.
		CSVTopList.Item csvitem = CSVTopList.Instance().GetItem(nType);
		if ( null != csvitem )
		{
			List<string> ColumTitle = new List<string>();
			ColumTitle.Add(csvitem.strCol1);
			ColumTitle.Add(csvitem.strCol2);
			ColumTitle.Add(csvitem.strCol3);
			ColumTitle.Add(csvitem.strCol4);
			m_kTitle.Fill(ColumTitle);

            // MakePixelPerfect right after loading sizes the image, and Refresh repeats it while
            // the scale reads 1.
            RenderUtility.LoadUITexture(m_kTextureReward, System.IO.Path.Combine("UI/Activity", csvitem.strRewardImg),
                RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
            m_kTextureReward.MakePixelPerfect();
        }

	}
	
	/// <summary>
    /// 转换字符时间
    /// </summary>
    string GetTime(int timestamp)
    {
        string ts = timestamp.ToString();
        DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        // Appending seven zeros multiplies the seconds by ten million, which gives ticks; for
        // example, 5 becomes 50000000 ticks, or five seconds.
        long lTime = long.Parse(ts + "0000000");
        TimeSpan toNow = new TimeSpan(lTime);

        // For this language, the text shows the time left until the timestamp rather than a date.
        if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
        {
            string strHaoDeTime = ConstString.UI_Mail_LessThanOneMin;

            // The negated server time span is the time remaining. A negative result logs a warning
            // and falls through to the under-a-minute text.
            TimeSpan leftTime = TimeSpan.FromSeconds(-Singleton<UT_TimeSystem>.Instance().GetServerTimeSpan((uint)timestamp));
            if (leftTime.TotalSeconds < 0)
            {
                Debug.LogWarning("ranking refresh time error ");
            }

            // Example: 90000 seconds is at least one day but under two, giving 1 and the singular
            // day text, while 7200 seconds gives 2 hours.
            if (leftTime.TotalSeconds >= UT_TimeSystem.SecondsOfDay * 2)
            {
                strHaoDeTime = leftTime.Days + " " + ConstString.TimeLeftDays;
            }
            else if (leftTime.TotalSeconds >= UT_TimeSystem.SecondsOfDay)
            {
                strHaoDeTime = leftTime.Days + " " + ConstString.TimeLeftDay;
            }
            else if (leftTime.TotalSeconds >= UT_TimeSystem.SecondsOfHour)
            {
                strHaoDeTime = leftTime.Hours + " " + ConstString.TimeLeftHour;
            }
            else if (leftTime.TotalSeconds >= UT_TimeSystem.SecondsOfMinute)
            {
                strHaoDeTime = leftTime.Minutes + " " + ConstString.TimeLeftMinite;
            }
            else
            {
                strHaoDeTime = ConstString.UI_Mail_LessThanOneMin;
            }
            return strHaoDeTime;
        }

        // The result is the epoch in local time, plus the timestamp, plus the time system's
        // timezone offset.
        DateTime now = dtStart.Add(toNow).AddSeconds(Singleton<UT_TimeSystem>.Instance().timezoneOffsetSeconds);

        // strMin carries the hour and strSec the minute, each padded to two digits; for example,
        // 9:05 becomes 09 and 05.
        string strYear = string.Empty, strMonth = string.Empty, strDay = string.Empty, strMin = string.Empty, strSec = string.Empty;

        strYear = now.Year.ToString();
        if (now.Month < 10)
        {
            strMonth = "0";
        }
        strMonth += now.Month;
        if (now.Day < 10)
        {
            strDay = "0";
        }
        strDay += now.Day;
        if (now.Hour < 10)
        {
            strMin = "0";
        }
        strMin += now.Hour;
        if (now.Minute < 10)
        {
            strSec = "0";
        }
        strSec += now.Minute;

        return strYear + ConstString.Year + strMonth + ConstString.Month + strDay + ConstString.Day + " " + strMin + ConstString.Colon + strSec;
    }
	
	public bool OnRankItemSelect(int nPlayerID)
	{
        // A player id of 0 is rejected and returns false.
        if (nPlayerID == 0)
            return false;

		bool bShow = false;
		if (null != m_TopLabels && m_TopLabels.Count > 0)
		{
			foreach (UIRankingItemFiller item in m_TopLabels)
			{
                // Every row with a matching id is selected and all others are cleared.
                if (item.GetPlayerID() == nPlayerID)
                {
                    item.m_kSelectSprite.gameObject.SetActive(true);
                    bShow = true;
                }
                else if (item.m_kSelectSprite.gameObject.activeSelf)
                {
                    item.m_kSelectSprite.gameObject.SetActive(false);
                }
			}
		}
		
		//显示详细信息
		if (bShow)
		{
			// Details open only when a row matched; otherwise an error is logged and false is
			// returned.
			m_kAddFriend_Detail.Setdata(nPlayerID, true);
			return true;
		}
		else
		{
            Debug.LogError("no playerid matched was found !!!");
		}
		
		return false;
	}
}
