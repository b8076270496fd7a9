/*
 * Reports client statistics as HTTP GET requests sent with UnityEngine.WWW from a coroutine on the
 * Game instance. Each event or exception becomes a query string appended to the base URL and a
 * session parameter. Init resets the exception list and reads the URL prefix and report cycle from
 * the INI config. A LoginSucess event must come first, because it creates the BaseData that every
 * send needs; until then SendMsg only logs an error and drops the message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BS_DataBase : Singleton<BS_DataBase>
{
	public class ExceptionData
	{
		public DataBaseException Type;

		public DateTime Time;

		public float SpanTime;

		public string Description;

		public ExceptionData()
		{
		}
	}

	/// <summary>
	/// Session fields captured at log-in; LocalUrl, PlayID and StarTime build every report URL.
	/// </summary>
	public class BaseData
	{
		public string LocalUrl;

		public string Platform;

		public string Account;

		public string Server;

		public string PlayID;

		public string Device;

		public DateTime StarTime;

		public BaseData()
		{
		}
	}

	public class ServerList
	{
		public DateTime StarTime;

		public DateTime EndTime;

		public float BeginTime;

		public float SpanTime;

		public ServerList()
		{
		}
	}

	public class UTF8Data
	{
		public DateTime StarTime;

		public DateTime EndTime;

		public float DownloadBeginTime;

		public float DownloadSpanTime;

		public float UpdateBeginTime;

		public float UpdateSpanTime;

		public UTF8Data()
		{
		}
	}

	public class UABData
	{
		public DateTime StarTime;

		public DateTime EndTime;

		public float InfoBeginTime;

		public float InfoSpanTime;

		public float EssentialBeginTime;

		public float EssentialSpanTime;

		public float CSVBeginTime;

		public float CSVSpanTime;

		public int Total;

		public int Current;

		public UABData()
		{
		}
	}

	public class SDKData
	{
		public DateTime StarTime;

		public DateTime EndTime;

		public float BeginTime;

		public float SpanTime;

		public SDKData()
		{
		}
	}

	public class BtnEvent
	{
		public DateTime LoginTime;

		public int LoginCount;

		public DateTime ServiceTime;

		public int ServiceCount;

		public DateTime ActivityTime;

		public int ActivityCount;

		public BtnEvent()
		{
		}
	}

	public class DBPurchaseData
	{
		public float BeginTime;

		public float SpanTime;

		public DBPurchaseData()
		{
		}
	}

	private BaseData m_baseData;

	private ServerList m_serverList;

	private UTF8Data m_utf8;

	private UABData m_uab;

	private SDKData m_sdk;

	private BtnEvent m_btnEvents;

	private DBPurchaseData m_purchase;

	private List<ExceptionData> m_exception = new List<ExceptionData>();

	/// <summary>
	/// Event URLs become, e.g., "…statistics.php?stat_type=client&amp;SESSN=…&amp;TYPE=…"; Init may
	/// replace this prefix from the config.
	/// </summary>
	public string m_tempURL = SdkDataBase.HostUrl + "statistics.php?stat_type=";

	public int m_urlReportCycle = 100;

	public BS_DataBase()
	{
	}

	public void Init()
	{
		m_exception.Clear();
		m_btnEvents = new BtnEvent();
		// The out argument is assigned even when the key is missing, so the default prefix is
		// restored here.
		if (!Singleton<UT_IniConfigSystem>.Instance().Get("Database", "TempURL", out m_tempURL))
		{
			m_tempURL = SdkDataBase.HostUrl + "statistics.php?stat_type=";
		}
		string value = string.Empty;
		if (Singleton<UT_IniConfigSystem>.Instance().Get("Database", "ReportCycle", out value))
		{
			// int.Parse throws FormatException for a non-numeric ReportCycle value.
			m_urlReportCycle = int.Parse(value);
		}
		else
		{
			m_urlReportCycle = 100;
		}
	}

	public void Update()
	{
	}

	/// <summary>
	/// Records the event and sends it as TYPE, TIME and DESC. Log-in success starts the session's
	/// base data (strParam is the player ID) and sends it; a purchase's end sends the seconds since
	/// its start, the activity button its count of presses.
	/// </summary>
	public void Event(DataBaseEventType type, string strParam = "")
	{
		switch (type)
		{
		case DataBaseEventType.LoginSucess:
			m_baseData = new BaseData();
			m_baseData.LocalUrl = m_tempURL + "client";
			m_baseData.Platform = Singleton<SdkInterface>.Instance().Data.ChannelType.ToString();
			m_baseData.Account = Singleton<SdkInterface>.Instance().Data.SdkUId;
			m_baseData.Server = SYSServerSystem.Instance().GetSelectConnectInfo().m_iGameServerID.ToString();
			m_baseData.PlayID = strParam;
			m_baseData.Device = SystemInfo.deviceModel;
			m_baseData.StarTime = DateTime.Now;
			// DESC for this event becomes "id&PLAT=…&ACNT=…&SERV=…&DEV=…". Because m_baseData was
			// set above, this is the first message SendMsg sends.
			strParam = string.Format("{0}&PLAT={1}&ACNT={2}&SERV={3}&DEV={4}", strParam, m_baseData.Platform, m_baseData.Account, m_baseData.Server, m_baseData.Device);
			break;
		case DataBaseEventType.PurchaseStart:
			m_purchase = new DBPurchaseData();
			m_purchase.BeginTime = Time.realtimeSinceStartup;
			break;
		case DataBaseEventType.PurchaseEnd:
			// Without a preceding PurchaseStart, DESC stays the caller's strParam.
			if (m_purchase != null)
			{
				// Started at 12.5 s and ended at 20.0 s of real time gives DESC "7.5".
				m_purchase.SpanTime = Time.realtimeSinceStartup - m_purchase.BeginTime;
				strParam = m_purchase.SpanTime.ToString();
			}
			break;
		case DataBaseEventType.ActivityEvent:
			m_btnEvents.ActivityTime = DateTime.Now;
			// Pre-increment, so the first press sends "1".
			strParam = (++m_btnEvents.ActivityCount).ToString();
			break;
		}
		SendMsg(string.Format("&TYPE={0}&TIME={1}&DESC={2}", type.ToString(), DateTime.Now, strParam));
	}

	/// <summary>
	/// Null data is ignored; otherwise the data is kept until the next Init and sent like an event.
	/// </summary>
	public void Exception(ExceptionData data)
	{
		if (data != null)
		{
			m_exception.Add(data);
			SendMsg(string.Format("&TYPE={0}&TIME={1}&DESC={2}", data.Type.ToString(), data.Time, data.Description));
		}
	}

	public void SetUABStateCount(int cur, int total)
	{
		// Ignored while m_uab is null.
		if (m_uab != null)
		{
			m_uab.Current = cur;
			m_uab.Total = total;
		}
	}

	private void SendMsg(string content)
	{
		if (m_baseData == null)
		{
			Debug.LogError("[DB SendMsg Err] [m_baseData is null]");
		}
		else
		{
			Game.Instance().StartCoroutine(Send(content));
		}
	}

	private IEnumerator Send(string content)
	{
		// MD5 of the player ID joined with the log-in time's string form. Both are fixed at
		// log-in, so all messages of one session share it.
		string session = string.Format("&SESSN={0}", SYSInfoSystem.Instance().GetMD5String(m_baseData.PlayID + m_baseData.StarTime));
		string url = $"{m_baseData.LocalUrl}{session}{content}";
		if (!string.IsNullOrEmpty(url))
		{
			// Spaces, such as the one DateTime's default string puts between date and time, become
			// '*'.
			url = url.Replace(" ", "*");
			WWW www = new WWW(url);
			// Waits for the request to complete; the response is not inspected.
			yield return www;
		}
	}
}
