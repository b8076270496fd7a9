/// <summary>
/// The event tag of an extra-reward draw in the card shop (the reward type of SYSActivityExtraReward); N shows sprite TextNN.
/// </summary>
public enum ECardShopSpecialType
{
    ECSST_Lover = 1,
    ECSST_BreathYuan,
    ECSST_Cleaning,
    ECSST_Winter,
    ECSST_Autumn,
    ECSST_Summer,
    ECSST_Spring,
    ECSST_GoldCurrency,
    ECSST_ExcitingMelee,
    ECSST_Redjuice,
    ECSST_RopesPulling,
    ECSST_InciteJapan,
    ECSST_ChaosKingdom,
    ECSST_LandBonus,
}
