/************************************************************************/
/* E66(派遣卡牌类型)                                                    */
/************************************************************************/
internal enum EDispatchCardType
{
    /// <summary>
    /// EDCT_Start takes 0, so card types run from EDCT_MJ = 1 to EDCT_NJ = 5.
    /// </summary>
    EDCT_Start,
    /// <summary>
    /// 名将
    /// </summary>
    EDCT_MJ,
    /// <summary>
    /// 奖将
    /// </summary>
    EDCT_JJ,
    /// <summary>
    /// 战将
    /// </summary>
    EDCT_ZJ,
    /// <summary>
    /// 策士
    /// </summary>
    EDCT_CS,
    /// <summary>
    /// 女将
    /// </summary>
    EDCT_NJ,
}
