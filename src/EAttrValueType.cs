/************************************************************************/
/* E57(侵略界面消息枚举)                                                */
/************************************************************************/
public enum EAttrValueType
{
    /// <summary>
    /// 武力值
    /// </summary>
    AVT_Wuli = 1,
    /// <summary>
    /// 智力值
    /// </summary>
    AVT_Zhili = 2,
    /// <summary>
    /// 兵力值
    /// </summary>
    AVT_Bingli = 3,
    /// <summary>
    /// 战力值
    /// </summary>
    AVT_Zhanli = 4
}
