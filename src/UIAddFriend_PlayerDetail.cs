/*
 * Backs an add-friend button and a detail button that act on one selected player ID, where 0 means
 * nothing is selected. Setdata stores the ID and switches each button between two background
 * objects, index 0 for enabled and 1 for disabled. Init sets which buttons are visible and resets
 * to the empty state. A click with no selection posts a notice; otherwise it sends a friend
 * request or opens the global player info view for that ID.
 */
using UnityEngine;
using System;

public class UIAddFriend_PlayerDetail : MonoBehaviour {
    public GameObject m_kBtnAddFriend;
    public GameObject m_kBtnDetail;

    public GameObject[] m_kBackGround_Add;
    public GameObject[] m_kBackGround_Detail;

    int targetPlayerID = 0;

    public UIGlobalPlayerInfo m_kUIGlobalPlayerInfo;

	// Use this for initialization

	void Awake () {
        // Hides the add-friend button while the social feature is closed; a later Init call can
        // set it again.
        m_kBtnAddFriend.SetActive(SYSInfoSystem.Instance().IsOpened(BK_TYPE.BK_Social));
	}

    void Start()
    {
        UIEventListener.Get(m_kBtnAddFriend).onClick += OnBtnAddFriendClicked;
        UIEventListener.Get(m_kBtnDetail).onClick += OnBtnDetailClicked;     
    }

    public void Init(bool bShowBtnAddFriend = true, bool bShowBtnDetail = true)
    {
        NGUITools.SetActive(m_kBtnAddFriend, bShowBtnAddFriend);
        NGUITools.SetActive(m_kBtnDetail, bShowBtnDetail);
        Setdata(0, false);  //默认处于Empty状态而不是传入的InBenRank状态
    }

    void OnBtnAddFriendClicked(GameObject go)
    {

        if (targetPlayerID == 0)
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_Add_Detail_NotSelected);
        }
        else
        {
            string strMsg = Singleton<SYSFriendSystem>.Instance().CheckFriend(targetPlayerID);
            // A non-empty message from CheckFriend means the request is refused, so that message
            // is shown and nothing is sent.
            if ( strMsg != string.Empty)
            {
                SYSInfoSystem.Instance().AddUIMessageNotice(strMsg);
                return;
            }
            
            Singleton<SYSFriendSystem>.Instance().ReqAddByFriendID(targetPlayerID);
        }
    }

    void OnBtnDetailClicked(GameObject go)
    {
        if (targetPlayerID == 0)
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_Add_Detail_NotSelected);
        }
        else
        {
            m_kUIGlobalPlayerInfo.SetTargetPlayerId((UInt32)targetPlayerID);
            // The info panel gets the target ID before the info request is sent and before the
            // panel is shown.
            Singleton<SysGlobalPlayerInfoSystem>.Instance().ReqGetPlayerInfoByID((UInt32)targetPlayerID);
            Singleton<SYSMsgWaitSystem>.Instance().DisableScreenWaitForMsg(MessageName.MN_UI_UPDATE_START, 0.1f, 2.0f);
            m_kUIGlobalPlayerInfo.gameObject.SetActive(true);
        }
       
    }
   
    void Enable_AddFriend(bool bEnable)
    {
        m_kBackGround_Add[0].SetActive(bEnable);
        m_kBackGround_Add[1].SetActive(!bEnable);
    }
 

    void Enable_Detail(bool bEnable)
    {
        m_kBackGround_Detail[0].SetActive(bEnable);
        m_kBackGround_Detail[1].SetActive(!bEnable);
    }




    void SetPlayerID(int id)
    {
        targetPlayerID = id;
    }

    public void Setdata(int id, bool bEnable_Detail = true)
    {
        if(id == 0)
        {
            SetPlayerID(0);
            Enable_AddFriend(false);
            Enable_Detail(false);
            return;
        }

        SetPlayerID(id);

        // Backgrounds are only switched for active buttons, so a hidden button keeps its last
        // state.
        if (m_kBtnDetail.activeSelf)
        {
            Enable_Detail(bEnable_Detail);
        }

        if (m_kBtnAddFriend.activeSelf)
        {
            string strMsg = Singleton<SYSFriendSystem>.Instance().CheckFriend(targetPlayerID);
            // The add background shows as enabled only when CheckFriend returns an empty string
            // for this player.
            Enable_AddFriend(( strMsg == string.Empty ) ? true : false);
        }
    }
}
