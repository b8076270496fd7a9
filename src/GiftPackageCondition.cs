/*
 * Decides whether a gift package's purchase precondition holds and whether the package should be
 * hidden. Create maps a condition table row's nType to a subclass, which copies the row's params
 * into fields when built. Each Satisfy reads live game state when called: player reserved values,
 * the card system, the info system or server time. ShouldHide looks the row up again by the stored
 * id and hides only when the row exists, the condition is unmet and bHide is 1.
 */
using System;

/// <summary>
/// 购买前条件基类
/// </summary>
abstract class BuyConditionBase
{
    protected int m_nID;

    protected BuyConditionBase(int nID)
    {
        m_nID = nID;
    }

    public abstract bool Satisfy();

    /// <summary>
    /// Callers must null-check the result: an nType outside these six cases returns null.
    /// </summary>
    public static BuyConditionBase Create(CSVGiftPackageCondition.Item rConditionItem)
    {
        switch (rConditionItem.nType)
        {
            case (int)EGPBuyCondition.GPBC_WITHOUT_ANY:
                return new WithoutAnyCondition(rConditionItem);
            case (int)EGPBuyCondition.GPBC_ZHANLI:
                return new ZhanliBuyCondition(rConditionItem);
            case (int)EGPBuyCondition.GPBC_RECHARGE:
                return new RechargeCondition(rConditionItem);
            case (int)EGPBuyCondition.GPBC_CARD:
                return new CardCondition(rConditionItem);
            case (int)EGPBuyCondition.GPBC_LOGIN_RECORD:
                return new LoginRecordCondition(rConditionItem);
            case (int)EGPBuyCondition.GPBC_TIME:
                return new TimeCondition(rConditionItem);
        }

        return null;
    }

    /// <summary>
    /// A missing row or a met condition returns false before bHide is read, so a met condition
    /// never hides the package.
    /// </summary>
    public bool ShouldHide()
    {
        CSVGiftPackageCondition.Item rItem = CSVGiftPackageCondition.Instance().GetItem(m_nID);
        if (rItem == null)
        {
            return false;
        }

        if (Satisfy())
        {
            return false;
        }
        return rItem.bHide == 1;
    }
}

/// <summary>
/// 无条件
/// </summary>
class WithoutAnyCondition : BuyConditionBase
{
    public WithoutAnyCondition(CSVGiftPackageCondition.Item rConditionItem) : base(rConditionItem.id)
    {

    }

    public override bool Satisfy()
    {
        return true;
    }
}

/// <summary>
/// 战力条件
/// </summary>
class ZhanliBuyCondition : BuyConditionBase
{
    int m_nZhanliLimit;
    public ZhanliBuyCondition(CSVGiftPackageCondition.Item rConditionItem) : base(rConditionItem.id)
    {
        m_nZhanliLimit = rConditionItem.nParam1;
    }

    public override bool Satisfy()
    {
        // Inclusive comparison: a value equal to nParam1 passes.
        return PlayerData.Instance().GetReservedInt32Value((int)EReservedInt.EReservedInt_Zhanli) >= m_nZhanliLimit;
    }
}

class CardCondition : BuyConditionBase
{
    int m_nCardCSVID;
    int m_nCardLevel;
    int m_nCardAdvLevel;
    public CardCondition(CSVGiftPackageCondition.Item rConditionItem) : base(rConditionItem.id)
    {
        m_nCardCSVID = rConditionItem.nParam1;
        m_nCardLevel = rConditionItem.nParam2;
        m_nCardAdvLevel = rConditionItem.nParam3;
    }

    public override bool Satisfy()
    {
        // Scans every card guid; the first card with a matching csv id and both levels at or above
        // the thresholds satisfies the condition, and no cards means false.
        foreach (int nCardGuid in Singleton<SYSCardSystem>.Instance().GetAllCardGuid())
        {
            Card rCard = Singleton<SYSCardSystem>.Instance().FindOneCard(nCardGuid);
            if (rCard.GetCsvId() == m_nCardCSVID && 
                rCard.GetLevel() >= m_nCardLevel &&
                rCard.GetAdvancedLevel() >= m_nCardAdvLevel)
            {
                return true;
            }
        }

        return false;
    }
}
/// <summary>
/// 充值：nParam1 1 for a player who has recharged, 0 for one who has not
/// </summary>
class RechargeCondition : BuyConditionBase
{
    bool m_bRecharged;
    public RechargeCondition(CSVGiftPackageCondition.Item rConditionItem) : base(rConditionItem.id)
    {
        // Any nonzero nParam1 counts as true; Satisfy passes when GetFirstRecharge equals this
        // flag.
        m_bRecharged = rConditionItem.nParam1 != 0;
    }

    public override bool Satisfy()
    {
        return SYSInfoSystem.Instance().GetFirstRecharge() == m_bRecharged;
    }
}

/// <summary>
/// 登录：away at least nParam1 days between the last logout and this login
/// </summary>
class LoginRecordCondition : BuyConditionBase
{
    long m_nAwaySeconds;
    public LoginRecordCondition(CSVGiftPackageCondition.Item rConditionItem) : base(rConditionItem.id)
    {
        // The long literal makes the multiplication 64-bit, so large day counts don't overflow
        // int; for example, nParam1 = 3 gives 259200.
        m_nAwaySeconds = rConditionItem.nParam1 * 86400L;
    }

    public override bool Satisfy()
    {
        long nLogout = PlayerData.Instance().GetReservedInt64Value((int)EReservedData64Type.RDT64_Logout_Time);
        long nEnter = PlayerData.Instance().GetReservedInt64Value((int)EReservedData64Type.RDT64_EnterGame_Time);
        // A logout value of zero or less always fails; with m_nAwaySeconds = 259200, a difference
        // of 259200 passes and 259199 fails.
        return nLogout > 0 && nEnter - nLogout >= m_nAwaySeconds;
    }
}
class TimeCondition : BuyConditionBase
{
    UInt64 m_uiBeginTime;
    UInt64 m_uiEndTime;
    public TimeCondition(CSVGiftPackageCondition.Item rConditionItem) : base(rConditionItem.id)
    {
        // nParam1 to nParam6 fill the year, month, day, hour, minute and second arguments; an
        // out-of-range value throws ArgumentOutOfRangeException here, so Create throws too.
        DateTime dtBegin = new DateTime(rConditionItem.nParam1, rConditionItem.nParam2, rConditionItem.nParam3,
            rConditionItem.nParam4, rConditionItem.nParam5, rConditionItem.nParam6);
        // Ticks are never negative, so the cast to UInt64 keeps the order of the times.
        m_uiBeginTime = (UInt64)dtBegin.Ticks;

        DateTime dtEnd = new DateTime(rConditionItem.nParam7, rConditionItem.nParam8, rConditionItem.nParam9,
            rConditionItem.nParam10, rConditionItem.nParam11, rConditionItem.nParam12);
        m_uiEndTime = (UInt64)dtEnd.Ticks;
    }

    public override bool Satisfy()
    {
        DateTime dtNow = Singleton<UT_TimeSystem>.Instance().GetServerDateTime();
        // Both bounds are inclusive: a server time exactly at the begin or end tick passes.
        if ((UInt64)dtNow.Ticks < m_uiBeginTime)
        {
            return false;
        }
        if ((UInt64)Singleton<UT_TimeSystem>.Instance().GetServerDateTime().Ticks > m_uiEndTime)
        {
            return false;
        }
        return true;
    }
}
