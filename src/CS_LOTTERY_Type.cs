/// <summary>
/// The kind of a CS_LOTTERY reply (SCRechargeReward.rspType): the shop listing or a taken card.
/// </summary>
public enum CS_LOTTERY_Type
{
    CS_LOTTERY_QUERY,
    CS_LOTTERY_TAKE,
}
