/// <summary>
/// Kakao channel data kept in FriendAsset_KK.
/// </summary>
public class UserInfo_KK
{
}
