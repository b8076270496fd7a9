/// <summary>
/// 名将抽卡类型
/// </summary>
public enum ECardLotterySource
{
    CLS_None,
    /// <summary>
    /// With this at -1, CLS_Free follows as 0 and shares that value with CLS_None; CLS_God is 1 and
    /// CLS_Diamond 2.
    /// </summary>
    CLS_Battle = -1,
    CLS_Free,
    CLS_God,
    CLS_Diamond,
    CLS_Count,
}

/// <summary>
/// 卡牌类型
/// </summary>
public enum ECardLotteryType
{
    CLT_None,
    CLT_Normal,
    CLT_RMB,
    CLT_GOD,
    CLT_Wei,
    CLT_Shu,
    CLT_Wu,
    CLT_Qun,
    CLT_Normal_Battle_Base,
    /// <summary>
    /// Each _Base alias shares its first member's value: normal battles run 8 to 11 and challenge
    /// entries 12 to 17.
    /// </summary>
    CLT_Normal_Battle1 = CLT_Normal_Battle_Base,
    CLT_Normal_Battle2,
    CLT_Normal_Battle3,
    CLT_Normal_Battle4,
    CLT_Chalge_Battle_Base,
    CLT_Chalge_Battle1 = CLT_Chalge_Battle_Base,
    CLT_Chalge_Boss1,
    CLT_Chalge_Battle2,
    CLT_Chalge_Boss2,
    CLT_Chalge_Battle3,
    CLT_Chalge_Boss3,
    CLT_No_FushangCard, //现阶段没有复上卡,需要通知服务器本次通关不能获得复上卡,添加一个新的成员识别
    CLT_Weapon = 1000,
    CLT_Count,
}
