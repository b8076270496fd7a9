/*
 * Plain data holders: FriendAsset_KK groups friend, rank, gift and player lists with single active
 * and user info objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class GiftInfo_KK
{
    public string item_id;
    public string send_person_id;
}
public class FriendAsset_KK
{
    /// <summary>
    /// Every field starts non-null, so readers need no null checks unless a field is later
    /// reassigned.
    /// </summary>
    public List<Friend_KK> sdkFriends = new List<Friend_KK>();
    public List<Friend_KK> gameFriends = new List<Friend_KK>();
    public List<RankInfo_KK> rankInfos = new List<RankInfo_KK>();
    public ActiveInfo_KK activeInfo = new ActiveInfo_KK();
    public List<GiftInfo_KK> giftInfo = new List<GiftInfo_KK>();
    public UserInfo_KK userInfo = new UserInfo_KK();

    public List<FriendPlayer_KK> friendPlayers = new List<FriendPlayer_KK>();
}
