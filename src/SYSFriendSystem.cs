using sanguoprotocol;

/// <summary>
/// Keeps the player's friends, the friend requests and the strangers' skills from the server, and sends the
/// friend requests (add, accept, refuse, delete, gift) as game events under their message ids.
/// </summary>
public class SYSFriendSystem : Singleton<SYSFriendSystem>
{
    public FriendAesst m_kFriendAesst;
    public FriendReqList m_kFriendReqList;
    public FriendReqList m_kStrangerSkillList;
    private int m_iLastBattleFriendCardID;
    private int m_iLastBattleFriendID;

    public SYSFriendSystem()
    {
        MessageDispatcher.Instance().RegeditEventFunc((int)EGameEvent.GE_FriendReq, OnFriendReqEvent);
    }

    public void OnFriendAessetUpdate()
    {
        m_kFriendAesst = PlayerData.Instance().GetDataObject<FriendAesst>(DataTypeIndex.DTI_FriendAsset);
    }

    public void OnFriendReqListUpdate()
    {
        m_kFriendReqList = PlayerData.Instance().GetDataObject<FriendReqList>(DataTypeIndex.DTI_FriendReqList);
    }

    public void OnStrangerSkillListUpdate()
    {
        m_kStrangerSkillList = PlayerData.Instance().GetDataObject<FriendReqList>(DataTypeIndex.DTI_StrangerSkill);
    }

    public bool GetIfHasFriendRequest()
    {
        return m_kFriendReqList != null && m_kFriendReqList.kFriendReqList != null && m_kFriendReqList.kFriendReqList.Count > 0;
    }

    public void SetLastBattleFriendCardID(int iCardID)
    {
        m_iLastBattleFriendCardID = iCardID;
    }

    public int GettLastBattleFriendCardID()
    {
        return m_iLastBattleFriendCardID;
    }

    public void SetLastBattleFriendID(int iPlayerID)
    {
        m_iLastBattleFriendID = iPlayerID;
    }

    public bool IsFriend(int iPlayerID)
    {
        return m_kFriendAesst != null && m_kFriendAesst.kFriendAesst.Exists(f => f.iPlayerID == iPlayerID);
    }

    /// <summary>Why the player can't be asked to be a friend (self, already a friend, list full); empty if they can.</summary>
    public string CheckFriend(int iPlayerID)
    {
        if (iPlayerID == (int)PlayerData.Instance().GetPlayerID())
        {
            return ConstString.UI_Add_Detail_AddSelfNotice;
        }
        if (IsFriend(iPlayerID))
        {
            return ConstString.UI_Add_Detail_BeFriend;
        }
        if (m_kFriendAesst != null && m_kFriendAesst.kFriendAesst.Count >= m_kFriendAesst.iFriendLimit)
        {
            return ConstString.UI_Add_Detail_CannotAddMore;
        }
        return string.Empty;
    }

    /// <summary>The friend id shown to players is the player id plus the avatar times 100000000.</summary>
    public void ReqAddByFriendID(int iFriendID)
    {
        Send(ProtocolType.CS_FRIEND_REQ_PLAYERID, iFriendID % 100000000);
    }

    public void ReqConfirmAddFriend(int iPlayerID)
    {
        Send(ProtocolType.CS_FRIEND_CONFIRM, iPlayerID);
    }

    public void ReqRefuseFriend(int iPlayerID)
    {
        Send(ProtocolType.CS_REQ_REFUSE_FRIEND, iPlayerID);
    }

    public void ReqDeleteFriend(int iPlayerID)
    {
        Send(ProtocolType.CS_FRIEND_REMOVE, iPlayerID);
    }

    public void ReqGiveJunLin(int iPlayerID)
    {
        Send(ProtocolType.CS_FRIEND_ADD_JUNLIN, iPlayerID);
    }

    /// <summary>Asks for the friend list and requests of the player.</summary>
    public void ReqFriendInfo(int iPlayerID)
    {
        Send(ProtocolType.CS_FRIEND_REQ_INFO, iPlayerID);
    }

    static void Send(ProtocolType eType, int iPlayerID)
    {
        GameEvent kEvent = new GameEvent();
        kEvent.eventtype = (int)eType;
        kEvent.intparam.Add(iPlayerID);
        Game.Instance().GetNetMsgSender().Send(kEvent, eType);
    }

    /// <summary>The server's answer to an add request: an EAddFriendEventType, or -1 when no player has that id.</summary>
    void OnFriendReqEvent()
    {
        GameEvent kEvent = PlayerData.Instance().GetGameEvent();
        switch (kEvent.intparam.Count > 0 ? kEvent.intparam[0] : 0)
        {
            case -1:
                SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_Add_Detail_NotSelected);
                break;
            case (int)EAddFriendEventType.EAFET_IsFriend:
                SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_Add_Detail_BeFriend);
                break;
            case (int)EAddFriendEventType.EAFET_TargetFriendFull:
            case (int)EAddFriendEventType.EAFET_MyFriendFull:
                SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_Add_Detail_CannotAddMore);
                break;
        }
    }
}
