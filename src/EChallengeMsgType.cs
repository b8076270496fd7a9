/// <summary>
/// 小兵和BOSS详细信息显示类型
/// </summary>
public enum EChallengeMsgType
{
    /// <summary>
    /// ECMT_None is 0, and the others follow as 1 to 3.
    /// </summary>
    ECMT_None,
    ECMT_Result,
    ECMT_Normal,
    ECMT_Boss,
}
