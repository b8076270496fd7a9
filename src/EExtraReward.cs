/// <summary>
/// 额外奖励(比如奖励翻倍)保存默认的arraylist
/// </summary>
public enum EExtraReward
{
    /// <summary>
    /// 类型
    /// </summary>
    EER_Max_Lottype = 7,

    /// <summary>
    /// 奖励
    /// </summary>
    EER_Max_RewardType = 3,
}
