/// <summary>
/// Kakao channel data kept in FriendAsset_KK.
/// </summary>
public class ActiveInfo_KK
{
}
