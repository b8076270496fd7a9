/// <summary>
/// Values start at 1, and 0 is not a member.
/// </summary>
public enum EGPBuyCondition
{
    /// <summary>
    /// 免费，能量等先在客户端检测
    /// </summary>
    GPBC_WITHOUT_ANY = 1,
    /// <summary>
    /// 战力
    /// </summary>
    GPBC_ZHANLI = 2,  //保留数据时使用
    /// <summary>
    /// 充值
    /// </summary>
    GPBC_RECHARGE = 3,
    /// <summary>
    /// 卡
    /// </summary>
    GPBC_CARD = 4,
    /// <summary>
    /// 登录
    /// </summary>
    GPBC_LOGIN_RECORD = 5,
    /// <summary>
    /// 时间，每日限制需要检测是否刷新
    /// </summary>
    GPBC_TIME = 6,
}

public enum EGPCountdownType
{
    /// <summary>
    /// GPCT_REFRESH is 1 and GPCT_TIME_CONDITION is 2, so 0 means unset.
    /// </summary>
    GPCT_REFRESH = 1,
    /// <summary>
    /// 时间限制
    /// </summary>
    GPCT_TIME_CONDITION = 2,
}
