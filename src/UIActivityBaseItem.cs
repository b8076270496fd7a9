/*
 * One row of the activity list. It shows the activity's picture or, when the load fails, its
 * default title, and forwards clicks to the owning UIActivityBase, which registers itself through
 * Init. Every 30th frame Update recomputes the activity's remaining time and, if this row is the
 * selected one, sends the text upward to onLeftTimeUpdate. A texture that loads in the background
 * is marked changed once its loaded flag turns true.
 */
using UnityEngine;
using System.IO;

public class UIActivityBaseItem : MonoBehaviour
{
	public int m_iActivityID;
	public GameObject m_kBtnSelect;
	public UITexture m_kTexActivityPic;
	public UILabel m_kLabDefName;

	string m_kTextureName;
	UIActivityBase m_kActivityBase;
	Color m_kOldColor;
	
	string m_kStrTimeLeft;
	bool m_kShowTime = false;
	bool m_bLoading = false;
	string m_kTmpTime = string.Empty;

	void Start()
	{
		UIEventListener.Get(m_kBtnSelect).onClick += OnBtnSelectClick;
		// Original picture color, which SetGray restores in place of gray.
		m_kOldColor = m_kTexActivityPic.color;
	}

	void OnDestroy()
	{
		m_kActivityBase = null;
	}

	public void Init(UIActivityBase rActivityBase)
	{
		m_kActivityBase = rActivityBase;
	}

	void Update()
	{
		if (m_bLoading)
		{
			if (m_kTexActivityPic.m_bLoaded)
			{
				m_kTexActivityPic.MarkAsChanged();
				m_bLoading = false;
			}
		}

		// Polling every 30th frame limits the activity lookup and time formatting to a fraction of
		// frames.
		if (Time.frameCount%30==0)
		{
			SYSAcivityBase activity = Singleton<SYSActivitySystem>.Instance().GetAcivity(m_iActivityID);
			// With no activity found, m_kShowTime keeps its previous value.
			if (activity != null)
			{
				if (activity.m_kActInfoData != null)
				{
					// Style 1 prefixes the open text and style 2 the close text; any other style
					// hides the time.
					if (activity.m_iTimeLeftStyle == 1 || activity.m_iTimeLeftStyle == 2)
					{
						string time = GetTimeLeft(activity.m_kActInfoData.inextclosetime);
						if (time.Equals(string.Empty))
						{
							m_kShowTime = false;
						}
						else
						{
							m_kShowTime = true;
							if (activity.m_iTimeLeftStyle == 1 )
							{
								m_kStrTimeLeft = ConstString.UI_Activity_TimeLeftOpen + time;
							}
							else
							{
								m_kStrTimeLeft = ConstString.UI_Activity_TimeLeftClose + time;
							}
						}
					}
					else
					{
						m_kShowTime = false;
					}
				}
			}
			
			if(m_iActivityID == m_kActivityBase.m_iSelectActivityID)
			{
				// The literal string null tells the receiver to hide its time label.
				m_kTmpTime = m_kShowTime?m_kStrTimeLeft:"null";
				SendMessageUpwards("onLeftTimeUpdate", m_kTmpTime);
			}
		}
	}

	public void OnBtnSelectClick(GameObject go)
	{
		if (m_kActivityBase != null)
		{
			m_kActivityBase.ShowActivitDetail(m_iActivityID);
		}
	}

	public void SetActivityID(int iActivityID)
	{
		// Work runs only when the ID changes, and the texture reloads only when the new activity's
		// texture name differs.
		if (m_iActivityID != iActivityID)
		{
			m_kLabDefName.text = string.Empty;
			 
			bool bTexturing = true;
			string kTextureName = Singleton<SYSActivitySystem>.Instance().GetAcivityTexture(iActivityID);
			if (m_kTextureName != kTextureName)
			{
				m_bLoading = true;
				m_kTexActivityPic.m_bLoaded = false;
				bTexturing = RenderUtility.LoadUITexture(m_kTexActivityPic, Path.Combine("UI/Activity", kTextureName), 
					RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, "Essential/_Sync/UI/Activity/MiniAllT_Tex");

				m_kTextureName = kTextureName;
			}

			// bTexturing false means the load call failed, so the CSV default title is shown
			// instead.
			if (bTexturing == false)
			{	// estimate default text
				CSVActivity.Item kActivityInfo = CSVActivity.Instance().GetItem(iActivityID);
				if (kActivityInfo != null)
				{
					m_kLabDefName.text = kActivityInfo.strDefaultTitle;
				}
			}
		}

		m_iActivityID = iActivityID;
	}

	public void SetGray(bool bGray)
	{
		if (bGray == false)
		{
			m_kTexActivityPic.color = Color.gray;
		}
		else
		{
			m_kTexActivityPic.color = m_kOldColor;
		}
	}

	public int GetActivtiyID()
	{
		return m_iActivityID;
	}
	
	private string GetTimeLeft( long timestamp)
	{
		string leftTime = "1 day 10 hour 20 min left";
		
		long leftTimeEnd = timestamp;
	    // The server time span for the timestamp is negated to give seconds left. A negative
	    // result yields the empty string, which hides the time.
	    System.TimeSpan span = System.TimeSpan.FromSeconds( -Singleton<UT_TimeSystem>.Instance().GetServerTimeSpan((uint)leftTimeEnd) );
		
		if (span.TotalSeconds<0)
		{
			Debug.LogWarning (("ranking refresh time error "));
			return string.Empty;
		}
		
		// Each branch overwrites the placeholder. For example, 100000 s gives 1 with the singular
		// day word, and 5000 s gives 1 hour 23 minutes.
		if (span.TotalSeconds >= 172800) // 2days
		{
			leftTime = span.Days + " " + ConstString.Days;
		}
		else if (span.TotalSeconds >= 86400)  // 1day
		{
			leftTime = span.Days + " " + ConstString.Day;
		}
		else if (span.TotalSeconds >= 7200) // 2hour
		{
			leftTime = span.Hours + " " + ConstString.Hour;
		}
		else if (span.TotalSeconds >= 900) // 15min
		{
			leftTime = span.Hours + " " + ConstString.Hour + " " + span.Minutes + " " + ConstString.Minute;
		}
		else
		{
			leftTime = span.Minutes + " " + ConstString.Minute + " " + span.Seconds + " " + ConstString.Second;
		}

		return leftTime;
	}
}
