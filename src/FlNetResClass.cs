/*
 * Declares shared enums with explicit integer values and two delegate types of the same shape,
 * each taking a List<int> of selected cards and returning nothing; PkResult starts at -1 for an
 * unknown outcome.
 */
using System.Collections.Generic;

public enum SCAdventureResult
{
    AR_NOT_NOM = 1,                 // 现在不是领取时间
    AR_NOM_NOT_REWARD = 2,          // 领取时间没有剩余奖励
    AR_REWARD = 3,                  // 领取时间有奖励
}
public enum PayType
{
    PAY_TYPE_MONEY = 0,
    PAY_TYPE_CARD_SOUL = 1,
    PAY_TYPE_MONEY_OR_CARD_SOUL = 2,
}
public delegate void OnListItemSelect(List<int> selectCardList);
public delegate void OnListItemSelectCancel(List<int> selectCardList);
public enum NORMAL_SORT_TYPE
{

    NST_BIG_IN_FRONT = 0,
    NST_SML_IN_FRONT = 1,
}
/// <summary>
/// 胜负的类型
/// </summary>
public enum PkResult
{
    UNKNOWN = -1,
    KILLED = 0,
    DAMAGED = 1
}
