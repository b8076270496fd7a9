/// <summary>
/// The card draw types of CSVLotteryType (1 to 7): free, diamond, god, then the four country pools.
/// </summary>
public enum LotteryType
{
    LOTTERY_TYPE_FIRST = 1,
    LOTTERY_TYPE_SECOND = 2,
    LOTTERY_TYPE_GOD = 3,
    LOTTERY_TYPE_PUB = 4,
    LOTTERY_TYPE_USE_ITEM_BLUE = 5,
    LOTTERY_TYPE_USE_ITEM_VIOLET = 6,
    LOTTERY_TYPE_USE_ITEM_ORANGE = 7,
}
