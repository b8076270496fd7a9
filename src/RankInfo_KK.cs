/// <summary>
/// Kakao channel data kept in FriendAsset_KK.
/// </summary>
public class RankInfo_KK
{
}
