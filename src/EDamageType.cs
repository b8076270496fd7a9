public enum EDamageType
{
    /// <summary>
    /// 未知
    /// </summary>
    DT_None,

    /// <summary>
    /// 物理攻击区间,仅作为判断使用
    /// </summary>
    DT_Physics,

    /// <summary>
    /// Physical kinds lie between DT_Physics (1) and DT_Physics_End (52). Normal attacks run 3 to 8
    /// and skills sit above 50.
    /// </summary>
    DT_Physics_Normal_Start,
    /// <summary>
    /// 方天画戟火戟
    /// </summary>
    DT_Hand2Hand,
    /// <summary>
    /// 弩弓
    /// </summary>
    DT_Tuji,
    /// <summary>
    /// 月光宝刀
    /// </summary>
    DT_Yingji,
    /// <summary>
    /// 枪戟一般攻击
    /// </summary>
    DT_Qiangjian,
    /// <summary>
    /// 弯弓
    /// </summary>
    DT_Sheji,
    /// <summary>
    /// 冷月弓
    /// </summary>
    DT_Guanchuansheji,


    //枪戟技能攻击区间
    DT_Physics_Skill_Start = 50,
    /// <summary>
    /// 蛇矛蓄力
    /// </summary>
    DT_ForceSkill,

    /// <summary>
    /// Fixed at 52, right after DT_ForceSkill (51). A further physical skill would reach it.
    /// </summary>
    DT_Physics_End = 52,

    /// <summary>
    /// 魔法攻击区间,仅作为判断使用
    /// </summary>
    DT_Magic = 101,

    /// <summary>
    /// 魔法法术一般攻击区间
    /// </summary>
    DT_Magic_Normal_Start = 102,

    /// <summary>
    /// 魔法法术技能攻击区间
    /// </summary>
    DT_Magic_Skill_Start = 150,
    /// <summary>
    /// 魔法技能
    /// </summary>
    DT_Skill,
    /// <summary>
    /// 浴火凤刀
    /// </summary>
    DT_Fire,
    /// <summary>
    /// 紫电青霜剑
    /// </summary>
    DT_Lighting,
    /// <summary>
    /// 冰魄银枪
    /// </summary>
    DT_Ice,
    /// <summary>
    /// 烛龙锥
    /// </summary>
    DT_Poison,
    /// <summary>
    /// 魔法
    /// </summary>
    DT_Maigc_End = 156,

    /// <summary>
    /// 其他
    /// </summary>
    DT_Other = 201,
    /// <summary>
    /// 帕尼刀片
    /// </summary>
    DT_PK,
    /// <summary>
    /// DT_Count is 203, one past DT_PK, not a count of members.
    /// </summary>
    DT_Count
}
