using System;

/// <summary>
/// 武将战斗信息
/// </summary>
[Serializable]
public class CHeroBattleInfo
{
    /// <summary>
    /// The int fields default to 0.
    /// </summary>
    public int HeroBattleResult; //武将战斗结果根据武将头像颜色判断显示战斗结果 结果统计使用
    public int HeroBattleLevel; //武将战斗等级 不是等级
    public int HeroBattleRuleID; //公式需要用到具体参数查表使用
    public int HeroBattleExp; //武将战斗经验 可用于计算排名 战胜对手奖励
    public int HeroBattleVip; //vip增益等级
    public int HeroBattleTitle; //武将军衔 排名信息ArenaInfoType控制显示
    /// <summary>
    /// Both name fields start as empty strings rather than null.
    /// </summary>
    public string HeroBattleName = "";
    public int FightingPower; //战斗力 这两个需要显示在上面
    public string GuildName = ""; //军团名
    public int BattleIndex; //大本营对人使用该index该index相当于在竞技场开始第准备时就有战斗
    public int HeroMRVS1; //信息统计N战M胜依赖于终结英雄信息有终结英雄会统计
    public int HeroMRVS2;
    public int HeroMRVS3;
}
