using sanguoprotocol;

/// <summary>
/// Keeps the player's friends, the friend requests and the strangers' skills from the server.
/// </summary>
public class SYSFriendSystem : Singleton<SYSFriendSystem>
{
    public FriendAesst m_kFriendAesst;
    public FriendReqList m_kFriendReqList;
    public FriendReqList m_kStrangerSkillList;
    private int m_iLastBattleFriendCardID;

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
}
