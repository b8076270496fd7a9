/*
 * One entry of the activity drag list, filled by RefreshData from a UIData object handed over by
 * the base class. It loads the activity art and title from the CSVActivity row. The join button
 * appears only for the four types in mJoinActivity, and it shows its disabled sprite when the
 * activity is not open. Update recomputes the open or close countdown from server time about once
 * per second. Holding the background shows the activity's tip until release.
 */
using UnityEngine;
using System.IO;

public class UIActivityItem : UIDragBaseItem
{
    public UITexture m_kTexActivity;
    public UILabel m_kLabActivity;
    public UILabel m_kLabOverTime;
    public GameObject m_kBtnJoin;
    public UILabel m_kLabJoin;
    public GameObject m_kSprJoinEnable;
    public GameObject m_kSprJoinDisable;
    public UILabel m_kLabOpenTime;

    public GameObject m_kOpen;
    public GameObject m_kClose;

    public GameObject m_kBtnBG;

    private UITip m_kTip;

    /// <summary>
    /// Timestamps compared against GetServerTime; RefreshTime treats the difference as seconds.
    /// </summary>
    private long mOpenTime;
    private long mCloseTime;

    private int mActivityID;
    private float mTimer = 0;
    /// <summary>
    /// Only these activity types get a visible join button.
    /// </summary>
    private EActivityType[] mJoinActivity = { EActivityType.EAT_RichCard, EActivityType.EAT_GoldCard, EActivityType.EAT_YellowBattle, EActivityType.EAT_Challenge };

    public class UIData
    {
        public long mOpenTime;
        public long mCloseTime;
        public int mActivityID;
    }

    void Start()
    {
        m_kLabActivity.gameObject.SetActive(false);
        UIEventListener.Get(m_kBtnJoin).onClick += OnBtnJoin;
        UIEventListener.Get(m_kBtnBG).onLongPress += OnBtnBG;
    }

    void Update()
    {
        // Once more than one second has built up, the timer resets to 0 and the countdown text is
        // recomputed; the leftover fraction is dropped.
        mTimer += Time.deltaTime;
        if (mTimer > 1.0f)
        {
            mTimer = 0;
            RefreshTime();
        }

        // The title label is visible only while the activity texture has not finished loading.
        m_kLabActivity.gameObject.SetActive(!m_kTexActivity.m_bLoaded);
    }

    /// <summary>
    /// A closed activity shows a notice containing GetZhanliLimit instead of joining.
    /// </summary>
    void OnBtnJoin(GameObject go)
    {
        if (!SYSActivitySystem.Instance().GetAcivity(mActivityID).IsOpen())
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(string.Format(ConstString.UI_Activity_JoinZhanli, SYSActivitySystem.Instance().GetAcivity(mActivityID).GetZhanliLimit()));
            return;
        }

        SYSActivitySystem.Instance().JoinActivity(mActivityID);
    }

    /// <summary>
    /// On press it places a new tip at the button's x and y, keeping the tip's own z, and fills it
    /// from the CSV row. On release it closes the tip kept in m_kTip.
    /// </summary>
    void OnBtnBG(GameObject go, bool press)
    {
        if (press)
        {
            GameObject goTip = UIManager.Instance().ShowTip();
            if (goTip == null)
            {
                return;
            }
            m_kTip = goTip.GetComponent<UITip>();
            m_kTip.transform.position = new Vector3(go.transform.position.x, go.transform.position.y, m_kTip.transform.position.z);
            CSVActivity.Item item = CSVActivity.Instance().GetItem(mActivityID);
            if (item != null)
            {
                m_kTip.SetText(item.strDefaultTitle, item.strTip);
            }
        }
        else
        {
            if (m_kTip != null)
            {
                m_kTip.CloseTip(null);
            }
        }
    }

    protected override void RefreshData()
    {
        UIData data = Data as UIData;
        if (data == null)
        {
            return;
        }
        mOpenTime = data.mOpenTime;
        mCloseTime = data.mCloseTime;
        mActivityID = data.mActivityID;
        CSVActivity.Item item = CSVActivity.Instance().GetItem(mActivityID);
        if (item != null)
        {
            // m_bLoaded is cleared before loading, so a reused item shows the title text until the
            // new texture arrives.
            m_kTexActivity.m_bLoaded = false;
            RenderUtility.LoadUITexture(m_kTexActivity, Path.Combine("UI/Activity", item.strGBBasePic), RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, "Essential/_Sync/UI/Activity/DescAllT_Tex");
            m_kLabActivity.text = item.strDefaultTitle;

            m_kBtnJoin.SetActive(false);
            for (int i = 0; i < mJoinActivity.Length; i++)
            {
                if ((int)mJoinActivity[i] == item.nType)
                {
                    m_kBtnJoin.SetActive(true);
                     break;
                }
            }
            // The disabled sprite is shown exactly when the activity is not open.
            SetGray(!SYSActivitySystem.Instance().GetAcivity(mActivityID).IsOpen());
        }

        RefreshTime();
    }

    /// <summary>
    /// A close time of 0 means a countdown to opening; otherwise it counts down to closing. For
    /// example, a 90061-second gap gives 1 day, 1 hour and 1 minute, and the day format is used
    /// because the day count is above 0.
    /// </summary>
    void RefreshTime()
    {
        long time = (long)Singleton<UT_TimeSystem>.Instance().GetServerTime();
        if (mCloseTime == 0)
        {
            m_kOpen.SetActive(true);
            m_kClose.SetActive(false);
            int openday = (int)(mOpenTime - time) / 86400;
            int openhour = (int)(mOpenTime - time) % 86400 / 3600;
            int openmin = (int)(mOpenTime - time) % 3600 / 60;
            if (openday > 0)
            {
                m_kLabOpenTime.text = string.Format(ConstString.UI_ACTIVITY_LEFT_DAY, openday);
            }
            else
            {
                m_kLabOpenTime.text = string.Format(ConstString.UI_ACTIVITY_LEFT_HOUR, openhour, openmin);
            }
        }
        else
        {
            m_kOpen.SetActive(false);
            m_kClose.SetActive(true);
            int closeday = (int)(mCloseTime - time) / 86400;
            int closehour = (int)(mCloseTime - time) % 86400 / 3600;
            int closemin = (int)(mCloseTime - time) % 3600 / 60;
            if (closeday > 0)
            {
                m_kLabOverTime.text = string.Format(ConstString.UI_ACTIVITY_OVER_DAY, closeday);
            }
            else
            {
                m_kLabOverTime.text = string.Format(ConstString.UI_ACTIVITY_OVER_HOUR, closehour, closemin);
            }
        }
    }

    /// <summary>
    /// Swaps between the enabled and disabled join sprites.
    /// </summary>
    void SetGray(bool gray)
    {
        if (gray)
        {
            m_kSprJoinEnable.SetActive(false);
            m_kSprJoinDisable.SetActive(true);
        }
        else
        {
            m_kSprJoinEnable.SetActive(true);
            m_kSprJoinDisable.SetActive(false);
        }
    }

}
