/// <summary>
/// Result codes for friend actions and for adding a friend, each enum starting at 0.
/// </summary>
internal enum EFriendEvent
{
    EFE_CountNotEnough,
    EFE_Success,
    EFE_PlayerNotOnLine,
    EFE_NotFriend,
    EFE_NoFriendValue,
}

internal enum EAddFriendEventType
{
    EAFET_Success,
    EAFET_IsFriend,
    EAFET_TargetFriendFull,
    EAFET_MyFriendFull,
}
