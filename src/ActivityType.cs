/// <summary>
/// Activity kinds with fixed numeric codes, rich-card message kinds, and styles for showing an
/// activity's remaining time.
/// </summary>
public enum EActivityType
{
    EAT_None = 0,
    EAT_RichCard = 1,
    EAT_GoldCard = 2,
    EAT_LoginReward = 3,
    EAT_Advertisement = 4,
    EAT_YellowBattle = 5,
    EAT_LotteryStone = 6,
    EAT_FriendInvite = 7,
    EAT_ExtraReward = 8,
    EAT_Accumulation = 9,
    EAT_VIP = 10,
    EAT_FirstRechargeBack = 11,
    EAT_NormalRechargeBack = 12,
    EAT_FirstRecharge = 13,
    EAT_LunaCard = 14,
    EAT_LotteryCard = 15,
    EAT_Challenge = 16,
    /// <summary>
    /// No member takes the values 17 to 19, 21 to 50 or 52 to 99.
    /// </summary>
    EAT_FacebookInviteFriend = 20,
    EAT_SpecialLottery = 51,
    EAT_URL = 100,
    EAT_Count = 101,
}

public enum EActivityRichCardMsgType
{
    RCMT_None,
    RCMT_Level,
    RCMT_Luck,
    RCMT_Reward,
    RCMT_Regrested,
    RCMT_Count,
}

internal enum EActivityTimeLeftStyle
{
    EATLS_NotShow,
    EATLS_OpenLeft,
    EATLS_CloseLeft,
}
