/************************************************************************/
/* E25(弟子使用状态)                                                    */
/************************************************************************/
public enum ECardUsingState
{
    /// <summary>
    /// Values start at 1, so a zero-initialized field of this type matches no member.
    /// </summary>
    CUS_Commander = 1,
    CUS_Xianfeng = 2,
    CUS_Junshi = 3,
    CUS_Fujiang = 4,
    CUS_Shinv = 5,
    CUS_ResProduce = 6,
    /// <summary>
    /// Plan slots one to three take the values 7 to 9.
    /// </summary>
    CUS_Plan1 = 7,
    CUS_Plan2 = 8,
    CUS_Plan3 = 9,
    CUS_Free = 10
}
