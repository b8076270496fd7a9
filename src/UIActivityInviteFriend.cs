/*
 * Shows the player's invite ID and progress for up to nine invite reward tiers. The tiers come
 * from CSVInviteConfig rows in dictionary enumeration order, matched by position to
 * InviteAesst.iInviteState. Update redraws when the DTI_InviteInfo dirty flag changes, and tapping
 * a visible claim button sends EGE_InviteClickReward with the tier index.
 */
using UnityEngine;
using sanguoprotocol;

public class UIActivityInviteFriend : MonoBehaviour 
{
    public UILabel m_kLabMyID;
    public UILabel[] m_kLabState = new UILabel[MAX_TYPE_COUNT];
    public UITexture[] m_kTexSuccess = new UITexture[MAX_TYPE_COUNT];
    public GameObject[] m_kOBJGetReward = new GameObject[MAX_TYPE_COUNT];
    private int m_iDirtyFlag = 0;

    public static int MAX_TYPE_COUNT = 9;// 配置表一共有多少配置条目
    public static int MAX_INVITE_COUNT = 10000;// 如果大于这个数,就说明那条被抽过了

    void Start ()
    {
        for (int i = 0; i < MAX_TYPE_COUNT; i++)
        {
            UIEventListener.Get(m_kOBJGetReward[i]).onClick += onGetReward;
        }
    }

    /// <summary>
    /// The whole page is hidden for any activity that is not EAT_FriendInvite.
    /// </summary>
    public void SetData(int iActivityID)
    {
        CSVActivity.Item kItem = CSVActivity.Instance().GetItem(iActivityID);
        if (kItem.nType != (int)EActivityType.EAT_FriendInvite)
        {
            base.gameObject.SetActive(false);
            return;
        }
        base.gameObject.SetActive(true);
        _refreshUI();
    }

    void Update()
    {
        int iDirty = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_InviteInfo);
        if (m_iDirtyFlag != iDirty)
        {
            _refreshUI();
            m_iDirtyFlag = iDirty;
        }
    }

	private void _refreshUI()
    {
        // 玩家ID
        uint puid = PlayerData.Instance().GetPlayerID();
        // The avatar id is scaled by 100000000 and added to the player id, and the sum is cast to
        // int. For example, avatar 1 and player 2345 give 100002345.
        uint uit = (uint)(PlayerData.Instance().GetCharAvatarID() * 100000000);
        int iMyID = (int)(puid + uit);

        int iSum = 0;
        int iSM;
        // Sums the decimal digits, e.g. 100002345 gives 15, so the suffix is 'A' + 15 = 'P' and
        // the text is "100002345P". A zero or negative id skips the loop and gets 'A'.
        for (iSM = iMyID; iSM > 0; iSM /= 10)
        {
            iSum += iSM % 10;
        }
        char ch = 'A';
        ch += (char)(iSum % 26);
        m_kLabMyID.text = string.Format(ConstString.UI_Invite_ID, iMyID.ToString() + ch);

        // Everything is hidden first, so tiers beyond the data's length stay hidden.
        for (int i = 0; i < MAX_TYPE_COUNT; i ++ )
        {
           m_kOBJGetReward[i].SetActive(false);
           m_kTexSuccess[i].gameObject.SetActive(false);
           m_kLabState[i].gameObject.SetActive(false);
        }


        InviteAesst kData = PlayerData.Instance().GetDataObject<InviteAesst>(DataTypeIndex.DTI_InviteInfo);
        if (null == kData)
        {
            return;
        }

        // iCout walks config rows and iInviteState together and stops at nine entries or at the
        // shorter list.
        int iCout = 0;
        foreach (var kPair in CSVInviteConfig.Instance().m_kItems)
        {
            CSVInviteConfig.Item kItem = kPair.Value;
            if (iCout >= MAX_TYPE_COUNT)
            {
                break;
            }
            if (iCout >=kData.iInviteState.Count)
            {
                break;
            }
            int iNumCount = 0;
            // 如果大于这个数,就说明那条被抽过了
            if (kData.iInviteState[iCout] >= MAX_INVITE_COUNT)
            {
                // A claimed tier shows the success mark and displays its count as the full need.
                m_kTexSuccess[iCout].gameObject.SetActive(true);
                iNumCount = kItem.nNeedCount;
            }
            else
            {
                // An unclaimed tier shows the claim button once the count reaches nNeedCount, and
                // the displayed count is capped at the need, e.g. 7 of 5 shows 5 of 5.
                iNumCount = kData.iInviteState[iCout];
                // 达到条件未领取
                if (iNumCount < MAX_INVITE_COUNT && iNumCount >= kItem.nNeedCount)
                {
                    m_kOBJGetReward[iCout].SetActive(true);
                }
                // 已经领取或未达成
                if (iNumCount >= kItem.nNeedCount)
                {
                    iNumCount = kItem.nNeedCount;
                }
            }

            m_kLabState[iCout].gameObject.SetActive(true);
            m_kLabState[iCout].text = string.Format(ConstString.UI_INVITE_STETE, iNumCount, kItem.nNeedCount);
            ++iCout;
        }
    }

    /// <summary>
    /// Finds the tier index from the clicked button and sends the event only for tiers not yet
    /// marked claimed.
    /// </summary>
    void onGetReward(GameObject go)
    {
        int iIndex = -1;
        for (int i = 0; i < MAX_TYPE_COUNT; i++)
        {
            if (m_kOBJGetReward[i] == go)
            {
                iIndex = i;
                break;
            }
        }
        if (iIndex < 0)
        {
            return;
        }
        InviteAesst kData = PlayerData.Instance().GetDataObject<InviteAesst>(DataTypeIndex.DTI_InviteInfo);
        if (null == kData)
        {
            return;
        }
        int iState = kData.iInviteState[iIndex];
        // 如果大于这个数,就说明那条被抽过了
        if (iState >= MAX_INVITE_COUNT)
        {
            return;
        }
        SYSEventSystem.Instance().SendGameEvent((int)EGameEvent.EGE_InviteClickReward, iIndex);
    }
}
