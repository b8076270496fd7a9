/// <summary>
/// Stored as a byte. Values run 0 to 7 in declared order.
/// </summary>
internal enum BattleEffectStateId : byte
{
    OPENING_SHOW, //开场武将秀
    BACKSTAGE, //主将退场
    NORMAL,       //普通动作状态
    SKILL_CAST, //技能出招
    SKILL_DESCRIPTION, //技能介绍
    PKStart,    //主将PK开始
    PKEnd,     //主将PK结束
    DEATH,        //主将阵亡
};
