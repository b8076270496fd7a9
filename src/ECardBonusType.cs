/************************************************************************/
/* 技能类型(E22)                                                        */
/************************************************************************/
public enum ECardBonusType
{
    /// <summary>
    /// 弟子等级技能
    /// </summary>
    CBT_Level = 1,
    /// <summary>
    /// 弟子进阶技能
    /// </summary>
    CBT_Advanced = 2,
    /// <summary>
    /// 弟子石头技能
    /// </summary>
    CBT_Stone = 3,
    /// <summary>
    /// 科技技能
    /// </summary>
    CBT_Tech = 4,
    /// <summary>
    /// 随从技能
    /// </summary>
    CBT_Retinue = 5,
    /// <summary>
    /// 连环技能
    /// </summary>
    CBT_Coop = 6,
    /// <summary>
    /// 法宝技能
    /// </summary>
    CBT_MagicWeapon = 7
}
