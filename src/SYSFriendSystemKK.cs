/*
 * Stores the friend, gift and user-info data the SDK reports, each kept as the JsonData it arrived
 * as and replaced whole on every update. GetFriendAccountByPid searches the app-friend list for a
 * game player ID. The OnRespond methods receive the SDK's answers to friend actions and write them
 * to the log.
 */
using LitJson;
using UnityEngine;

/// <summary>
/// The Kakao channel's friends, gifts and user info as its SDK reports them, and the SDK's answers to
/// the friend actions.
/// </summary>
public class SYSFriendSystemKK : Singleton<SYSFriendSystemKK>
{
    /// <summary>
    /// These fields stay null until the matching Update call, and each Update replaces them
    /// outright with no merging.
    /// </summary>
    public JsonData m_kFriends;
    public JsonData m_kAppFriends;
    public JsonData m_kGiftRankInfo;
    public JsonData m_kActivityInfo;
    public JsonData m_kGifts;
    public JsonData m_kUserInfo;

    public void UpdateFriends(JsonData kFriends, JsonData kAppFriends, JsonData kGiftRankInfo, JsonData kActivityInfo)
    {
        m_kFriends = kFriends;
        m_kAppFriends = kAppFriends;
        m_kGiftRankInfo = kGiftRankInfo;
        m_kActivityInfo = kActivityInfo;
    }

    public void UpdateGifts(JsonData kGifts)
    {
        m_kGifts = kGifts;
    }

    public void UpdateUserInfo(JsonData kUserInfo)
    {
        m_kUserInfo = kUserInfo;
    }

    /// <summary>The app friend whose game player id is nPid, or null.</summary>
    public Friend_KK GetFriendAccountByPid(int nPid)
    {
        // The loop condition also covers a null or non-array list, which yields null.
        for (int i = 0; m_kAppFriends != null && m_kAppFriends.IsArray && i < m_kAppFriends.Count; i++)
        {
            // Each entry is serialized back to JSON and mapped into Friend_KK, and the first entry
            // whose player_id matches is returned. Every call repeats this conversion for each
            // entry it passes.
            Friend_KK kFriend = JsonMapper.ToObject<Friend_KK>(m_kAppFriends[i].ToJson());
            if (kFriend.player_id == nPid)
            {
                return kFriend;
            }
        }
        return null;
    }

    /// <summary>Logs what the SDK said when it did not answer success (0).</summary>
    public void DealErrorMsg(int nCode, string strMsg)
    {
        // A code of 0 means success and is not logged.
        if (nCode != 0)
        {
            Debug.LogWarning(string.Format("Kakao SDK: code={0}, msg={1}", nCode, strMsg));
        }
    }

    public void OnRespondRequestGift(string strFriendId, int nActionTypeCode, int nCode, string strMsg)
    {
        // The SDK's reply only reaches the log; no stored data changes.
        Debug.Log(string.Format("Kakao gift request {0} {1}: {2}", strFriendId, nActionTypeCode, nCode));
    }

    public void OnRespondGetGift(string strItemId, int nPlayerId, int nCode, string strMsg)
    {
        Debug.Log(string.Format("Kakao gift {0} from {1}: {2}", strItemId, nPlayerId, nCode));
    }

    public void OnRespondInviteFriend(string strFriendId, int nCode, string strMsg)
    {
        Debug.Log(string.Format("Kakao invite {0}: {1}", strFriendId, nCode));
    }

    public void OnRespondMessage(int nCode, string strMsg)
    {
        Debug.Log("Kakao message: " + nCode);
    }

    public void OnRespondUnregister(int nCode, string strMsg)
    {
        Debug.Log("Kakao unregister: " + nCode);
    }

    public void OnRespondRecovery(int nCode, string strMsg)
    {
        Debug.Log("Kakao recovery: " + nCode);
    }
}
