/************************************************************************/
/* 卡的属性(E13)                                                        */
/************************************************************************/
public enum ECardAbility
{
    /// <summary>
    /// 未知
    /// </summary>
    CA_None,
    /// <summary>
    /// 武力
    /// </summary>
    CA_Wuli,
    /// <summary>
    /// 智力
    /// </summary>
    CA_Zhili,
    /// <summary>
    /// 兵力
    /// </summary>
    CA_Bingli,
    /// <summary>
    /// 战力
    /// </summary>
    CA_Zhanli,
    /// <summary>
    /// 士气
    /// </summary>
    CA_Morale
}
