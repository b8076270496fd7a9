/// <summary>
/// The activity kinds (CSVActivity nType) and draw-type states that the card shop reads.
/// </summary>
public class SYSActivityInterface
{
    public enum ACT_TYPE
    {
        AT_EXTRA_REWARD = EActivityType.EAT_ExtraReward,
        AT_SPECIAL_LOTTERY = EActivityType.EAT_SpecialLottery,
        AT_REPLACE_TEX_LOTT = 52,
    }

    /// <summary>
    /// A draw type's state in an extra-reward activity: LT_GRAY marks the types that carry the extra reward.
    /// </summary>
    public enum LotType
    {
        LT_NORMAL,
        LT_GRAY,
    }
}
