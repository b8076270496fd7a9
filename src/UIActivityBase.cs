/*
 * Lists the player's open activities as rows and shows the selected one's detail pages. Start
 * clones 50 rows from a seed, and refreshUI fills them from the activity data held in PlayerData.
 * Update reruns refreshUI whenever that data's dirty flag changes, retries a pending default
 * selection and finishes a background texture load. Clicking a row calls ShowActivitDetail, which
 * switches the detail pages by activity type. The join button routes to a screen or action in
 * OnBtnJoinClick, and rows report remaining time back through onLeftTimeUpdate.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using sanguoprotocol;

public class UIActivityBase : MonoBehaviour
{
	/// <summary>
	/// Fixed pool size: refreshUI shows at most this many activities and ignores the rest.
	/// </summary>
	private const int ms_nMaxActivtyItemCount = 50;

	public GameObject m_kGrid;
	public GameObject m_kItemSeed;

	public GameObject m_kPanelMain;
	public GameObject m_kBtnJoin;
	public UILabel m_kLabelJoin;

	public GameObject m_kRightClip;
	public UITexture m_kTexBaseGB;

	public GameObject m_kPanelDetail;

	public int m_iSelectActivityID;

    public UIGoldCardEntryItem m_kGoldCardEntryItem;
    
	public UIExtraRewardEnter m_kPageExraReward;
	public UIActivityPageLoginReward m_kPageLoginReward;
	public UIActivityPageDefault m_kPageDefault;
	public UIActivityInviteFriend m_kPageInvite;
    public UIActivityPageLunaCard m_kPageLunaCard;

    public UILabel m_kLabelRightTime;

	UIActivityBaseItem[] m_kItems = new UIActivityBaseItem[ms_nMaxActivtyItemCount];
	List<int> m_iOpenActivityID = new List<int>();
	/// <summary>
	/// Activity ID to select once its row exists, or -1 when none is pending.
	/// </summary>
	int m_iDefaultSelect = -1;

	string m_strTextureBaseGB = string.Empty;
	/// <summary>
	/// Set when a new background texture starts loading; Update clears it once the load finishes
	/// and the texture is resized.
	/// </summary>
	bool m_bLoading = false;

	void Start()
	{
		m_kLabelRightTime.gameObject.SetActive (false) ;

		for (int i = 0; i < ms_nMaxActivtyItemCount; ++i)
		{
			GameObject kGO = (GameObject)NGUITools.AddChild(m_kGrid.gameObject, m_kItemSeed);
			m_kItems[i] = kGO.GetComponent<UIActivityBaseItem>();
			if (m_kItems[i] != null)
			{
				m_kItems[i].Init(this);
				m_kItems[i].gameObject.SetActive(false);
			}
		}
		// The seed is only a template for the clones above, so it is destroyed once they exist.
		Destroy(m_kItemSeed);
		// Zero as the selected ID makes the first ShowActivitDetail call with any nonzero ID load
		// the background.
		m_iSelectActivityID = 0;
		refreshUI();

		// A default set earlier through SetDefaultSelect takes priority; otherwise the first row
		// after sorting becomes the default.
		if (-1 == m_iDefaultSelect && m_iOpenActivityID.Count>0)
		{
			m_iDefaultSelect = m_iOpenActivityID[0];
		}

		Singleton<UIManager>.Instance().AddTitleToPanel(m_kPanelMain, 0, false);

		UIEventListener.Get(m_kBtnJoin).onClick += OnBtnJoinClick;
	}

	void OnDestroy()
	{}

	public void ShowActivitDetail(int iActivityID)
	{
		// Stays true unless a new background load reports failure; its inverse tells
		// m_kPageDefault that no background texture is present.
		bool bTexturing = true;
		// dailysign 根据不同活动有不同底纹
		if (m_iSelectActivityID != iActivityID)
		{
			string strBaseGBTexture = Singleton<SYSActivitySystem>.Instance().GetAcivityBaseGBTexture(iActivityID);
			if (m_strTextureBaseGB != strBaseGBTexture)
			{
				m_kTexBaseGB.m_bLoaded = false;
				bTexturing = RenderUtility.LoadUITexture(m_kTexBaseGB, Path.Combine("UI/Activity", strBaseGBTexture), 
						RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, "Essential/_Sync/UI/Activity/DescAllT_Tex");
				m_strTextureBaseGB = strBaseGBTexture;

				// An empty texture name hides the background object instead of showing a blank
				// one.
				if (strBaseGBTexture == string.Empty)
				{
					m_kTexBaseGB.gameObject.SetActive (false) ;
				}
				else
				{
					m_kTexBaseGB.gameObject.SetActive (true) ;
				}

				m_bLoading = true;
			}

			m_kTexBaseGB.MakePixelPerfect();
			m_kTexBaseGB.MarkAsChanged();
		}

		for (int i = 0; i < ms_nMaxActivtyItemCount; ++i)
		{
			if (m_kItems[i] != null)
			{
				if (m_kItems[i].m_iActivityID == iActivityID)
				{
					m_kItems[i].SetGray(true);
				}
				else
				{
					m_kItems[i].SetGray(false);
				}
			}
		}

		// Without a CSV row the method returns here, leaving the pages and m_iSelectActivityID
		// unchanged.
		CSVActivity.Item kActivityInfo = CSVActivity.Instance().GetItem(iActivityID);
		if (kActivityInfo == null)
		{
			return;
		}
		
        m_kGoldCardEntryItem.gameObject.SetActive(kActivityInfo.nType == 2);
        if( kActivityInfo.nType == 2)
        {
            m_kGoldCardEntryItem.SetActivity(iActivityID);
        }
        m_kPageLoginReward.SetData(iActivityID);
        m_kPageInvite.SetData(iActivityID);

        m_kPageExraReward.gameObject.SetActive(kActivityInfo.nType == 8);
        m_kPageLunaCard.SetData(iActivityID);
		// The extra reward page is visible for every type 8 activity but filled only when that
		// activity is open.
		if(kActivityInfo.nType == 8 && Singleton<SYSActivitySystem>.Instance().IsActivtiyOpen(kActivityInfo.id) )
		{
			m_kPageExraReward.SetActivity(iActivityID);
		}

		// When the default page accepts the activity, the gold card, login reward and luna card
		// pages are hidden; otherwise type 15 shows just its time on the default page.
		bool suc = m_kPageDefault.SetData(iActivityID, !bTexturing);
		if (suc)
        {
			m_kGoldCardEntryItem.gameObject.SetActive(false);
			m_kPageLoginReward.gameObject.SetActive(false);
            m_kPageLunaCard.gameObject.SetActive(false);
		}
		else if (kActivityInfo.nType == 15)	//活动副本
		{
			m_kPageDefault.ShowActivityTimeOnly();
		}

		m_iSelectActivityID = iActivityID;

		SYSAcivityBase activity = Singleton<SYSActivitySystem>.Instance().GetAcivity(iActivityID);
		if (activity == null)
		{
			m_kBtnJoin.SetActive(false);
		}
		else
		{
			// The join button appears only when the activity system knows the activity and its CSV
			// row has button text.
			m_kBtnJoin.SetActive(!string.IsNullOrEmpty(kActivityInfo.strBtnText));
			m_kLabelJoin.text = kActivityInfo.strBtnText;
		}

		// Reset the scroll view, then force the y offset to 0 so the detail starts at the top.
		m_kRightClip.GetComponent<UIDraggablePanel>().ResetPosition();
		Vector3 v3 = m_kRightClip.transform.localPosition;
		v3.y = 0;
		m_kRightClip.transform.localPosition = v3;
	}

	/// <summary>
	/// Last dirty flag seen for activity data. It starts at 0, so the first Update refreshes only
	/// if the flag already differs.
	/// </summary>
	int m_nDataDirtyflag = 0;
	void Update()
	{
		int nDirtyFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_ActivityInfoData);
		if (m_nDataDirtyflag != nDirtyFlag)
		{
			m_nDataDirtyflag = nDirtyFlag;
			refreshUI();
		}

		// Retried every frame until a shown row carries the default ID, since the rows may not
		// exist yet.
		if (m_iDefaultSelect != -1 )
		{
			SetDefaultSelectChild();
		}
		
		if (m_bLoading)
		{
			if (m_kTexBaseGB.m_bLoaded)
			{
				m_kTexBaseGB.MakePixelPerfect();
                m_kTexBaseGB.MarkAsChanged();
				
				m_bLoading = false;
			}
		}
	}

	void onLeftTimeUpdate(string timeLeft)
	{
		// Rows send the literal string null when there is no time to show, which hides the label.
		if (timeLeft == "null")
		{
			m_kLabelRightTime.gameObject.SetActive (false);
		}
		else
		{
			m_kLabelRightTime.text  = timeLeft;
			m_kLabelRightTime.gameObject.SetActive (true) ;
		}
	}

	private void refreshUI()
	{
		for (int i = 0; i < ms_nMaxActivtyItemCount; ++i)
		{
			if (m_kItems[i] != null)
			{
				m_kItems[i].gameObject.SetActive(false);
			}
		}

		ActivityInfo kActInfo = PlayerData.Instance().GetDataObject<ActivityInfo>(DataTypeIndex.DTI_ActivityInfoData);
		if (kActInfo == null)
			return;

		if (kActInfo.kActivityInfo == null)
			return;

        // Sorts the stored list in place with higher nSortID first, for example 7 before 3;
        // entries without a CSV row compare as equal.
        kActInfo.kActivityInfo.Sort(
                (rleft, right) => { 
                    CSVActivity.Item rL = CSVActivity.Instance().GetItem(rleft.iID);
                    if (rL == null)
                    {
                        return 0;
                    }

                    CSVActivity.Item rR = CSVActivity.Instance().GetItem(right.iID);
                    if (rR == null)
                    {
                        return 0;
                    }

                    return ((int)rR.nSortID) - ((int)rL.nSortID);
                } 
            );

		// Next free row. It advances only for activities actually shown, so shown rows stay packed
		// from index 0 even when list entries are skipped.
		int iKibItemIndex = 0;
		for (int i = 0; i < kActInfo.kActivityInfo.Count && i < ms_nMaxActivtyItemCount; ++i)
		{
			CSVActivity.Item kActivityInfo;

			if (kActInfo.kActivityInfo[i] == null)
				continue;
			// Entries flagged bNeccessary get no row, and neither do those without a CSV row,
			// those with iNeedShow 0 or closed activities.
			if (kActInfo.kActivityInfo[i].bNeccessary)
				continue;
			if (m_kItems[iKibItemIndex] == null)
				break;

			kActivityInfo = CSVActivity.Instance().GetItem(kActInfo.kActivityInfo[i].iID);
			if (null == kActivityInfo)
				continue;
			if (kActivityInfo.iNeedShow == 0)
				continue;

			bool bOpen = Singleton<SYSActivitySystem>.Instance().IsActivtiyOpen(kActInfo.kActivityInfo[i].iID);
			if (!bOpen)
				continue;

			m_kItems[iKibItemIndex].SetActivityID(kActInfo.kActivityInfo[i].iID);
			m_iOpenActivityID.Add(kActInfo.kActivityInfo[i].iID);
			m_kItems[iKibItemIndex].gameObject.SetActive(true);
			iKibItemIndex++;
		}
	}

	void OnBtnJoinClick(GameObject go)
	{
		// The join request is sent first. The chain below then takes the first branch that
		// matches, so a nonzero nUIIndex overrides every type check.
		Singleton<SYSActivitySystem>.Instance().JoinActivity(m_iSelectActivityID);
        
        //节日活动从这里跳转
        CSVActivity.Item kActivityInfo = CSVActivity.Instance().GetItem(m_iSelectActivityID);
        if (null == kActivityInfo)
            return;

        // A nonzero nLimitIndex whose feature is not yet open only shows the open prompt.
        if (kActivityInfo.nLimitIndex != 0 && !SYSInfoSystem.Instance().IsOpened(kActivityInfo.nLimitIndex))
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(kActivityInfo.strOpenPrompt);
        }
        else if (kActivityInfo.nUIIndex != 0 )
        {
            Singleton<UIManager>.Instance().ShowUI( (FULLSCREENUI) kActivityInfo.nUIIndex);
        }
		else if (kActivityInfo.nType == 6)
		{
			Singleton<UIManager>.Instance().ShowLotteryStoneUI();
		}
		else if (kActivityInfo.nType == 9)
		{
			Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_Rebate);
		}
		else if (kActivityInfo.nType == 11)
		{
			Singleton<SYSShopSystem>.Instance().ShowPayment();
		}
        else if (kActivityInfo.nType == 14)
        {
            // Type 14 relies on the activity system returning a SYSActivityLunaCard for this ID.
            SYSActivityLunaCard kActivity = (SYSActivityLunaCard)Singleton<SYSActivitySystem>.Instance().GetAcivity(m_iSelectActivityID);
            kActivity.RequestBuyLunaCard();
        }
		else if (kActivityInfo.nType == 8 || kActivityInfo.nType == 51 )
		{
			Singleton<UIManager>.Instance().ShowUI( FULLSCREENUI.UI_CARD_SHOP );
		}
		else if( kActivityInfo.nType == 16 )			//BOSS活动
		{
			Singleton<UIManager>.Instance().ShowUI( FULLSCREENUI.UI_BOSS_CHALLENGE );
		}
        else if (kActivityInfo.nType == 100)
        {
            Application.OpenURL(kActivityInfo.strParam1);
        }
	}

	void OnTitleReturn()
	{
		Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_ACTIVITY_BASE);
	}

	public void SetDefaultSelect(int nActivityID)
	{
		m_iDefaultSelect = nActivityID;
	}

	private void SetDefaultSelectChild()
	{
		// GetComponentsInChildren without includeInactive returns only active rows, so a default
		// ID whose row is hidden stays pending.
		UIActivityBaseItem[] kArrayComponent = m_kGrid.gameObject.GetComponentsInChildren<UIActivityBaseItem>();
		foreach (UIActivityBaseItem kItem in kArrayComponent)
		{
			if (kItem.GetActivtiyID() == m_iDefaultSelect )
			{
				kItem.OnBtnSelectClick(null);
				m_iDefaultSelect = -1;
				break;
			}
		}
	}
}
