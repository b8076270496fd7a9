/************************************************************************/
/* E9(卡的品质)                                                         */
/************************************************************************/
public enum ECardQuality
{
    /// <summary>
    /// 未知
    /// </summary>
    CQ_NoDefined,
    /// <summary>
    /// 黑卡
    /// </summary>
    CQ_White,
    /// <summary>
    /// 青卡
    /// </summary>
    CQ_Black,
    /// <summary>
    /// 银卡
    /// </summary>
    CQ_Silver,
    /// <summary>
    /// 金卡
    /// </summary>
    CQ_Gold,
    /// <summary>
    /// 紫卡
    /// </summary>
    CQ_Diamond
}
