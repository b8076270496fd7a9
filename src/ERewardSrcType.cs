/// <summary>
/// Where an asset the server adds came from (the source of an EID_AddAsset event); the sources that
/// ERewardSourceType also names keep its numbers.
/// </summary>
public enum ERewardSrcType
{
    RST_Task = 1,
    RST_Reward = 12,
    RST_DispatchReward = 19,
    RST_LotteryConsume = 20,
    RST_Package = 29,
    RST_BattleTask = 32,
    RST_RestIndexLandContventioal,
    RST_Guide,
    RST_RestIndexLandElite,
    RST_RestIndexLandSpecial,
    RST_MapNewMailMoneyBonus,
    RST_PlayerUpgrade,
    RST_EquipForge,
    RST_Dailytask,
    RST_Dailytask1,
    RST_RestIndexLandPowerful,
    RST_RestIndexLandPowerful2,
    RST_Dice,
    RST_EverydayLogin
}
