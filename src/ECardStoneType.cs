/// <summary>
/// 石头种类
/// </summary>
public enum ECardStoneType
{
    /// <summary>
    /// 骁
    /// </summary>
    CST_Dragon,
    /// <summary>
    /// 坚
    /// </summary>
    CST_Tiger,
    /// <summary>
    /// 勇
    /// </summary>
    CST_Rosefinch,
    /// <summary>
    /// 智
    /// </summary>
    CST_Redtortoise,
    /// <summary>
    /// CST_Max is 4, the number of stone kinds.
    /// </summary>
    CST_Max
}
