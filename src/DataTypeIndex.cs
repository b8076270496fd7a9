/// <summary>
/// Values are implicit and positional, so inserting a member shifts every later one.
/// </summary>
public enum DataTypeIndex
{
    DTI_Troops, //人口
    DTI_User, //玩家信息
    DTI_Tech, //科技信息
    DTI_Base_Assets, //玩家资产信息
    DTI_Card, //卡片
    DTI_Res, //资源信息
    DTI_PVP, //PVP信息（下线快照）
    DTI_Limit, //限制信息
    /// <summary>
    /// Removing DTI_Reserved would move every later value down by one.
    /// </summary>
    DTI_Reserved,
    DTI_Challenge, //挑战信息
    DTI_Guide, //引导信息
    DTI_Task, //副本信息
    DTI_Level, //等级信息
    DTI_Adventure, //奇遇信息
    DTI_Enemy, //玩家地图信息
    DTI_Shop, //商店信息
    DTI_ShopGameGoods, //道具商店的东西
    DTI_ShopRedeemGoods, //兑换商店的东西
    DTI_TuituReward, //推图奖励信息
    DTI_ActivityAsset, //活动信息
    DTI_AccumulationActivityAsset,  //累计充值活动信息
    DTI_ActivityInfoData, // 活动入口信息

    DTI_MailAsset,
    DTI_MailDetailInfo,
    DTI_FriendAsset,    //好友信息
    DTI_FriendReqList,  //请求好友列表
    DTI_FriendSkill,    //好友技能信息
    DTI_StrangerSkill,    //陌生人技能信息
    DTI_ChatMsg,    //聊天信息
	DTI_ArenaAesst,     //竞技场信息
	DTI_ArenaBattleInfo,      //战后信息
    DTI_ArenaTotalRank,       //当前排行信息
    DTI_ArenaLastTotalRank,   //前一天排行信息
    DTI_ArenaBattleRecord,    //战报信息
    DTI_InviteInfo, //好友邀请信息
    DTI_PositionAsset,//阵法信息
    DTI_RechargeBackAsset, //充值返利信息
    DTI_RemotePlayerDetailedInfo, //玩家详细信息
    DTI_LunaCardAsset,//月卡信息
    DTI_BattleResultAsset, //战斗结果信息
    DTI_MagicWeapon, //法宝信息
    DTI_MagicWeaponMaterial, //法宝材料信息
    DTI_SMarket, //SMarket信息

    /// <summary>
    /// The guild and competitor members continue the sequence, from 43 to 64.
    /// </summary>
    DTI_GuildInfo,
    DTI_GuildCreate,
    DTI_GuildList,
    DTI_GuildApplyResult,
    DTI_GuildMemberInfo,
    DTI_GuildNotice,
    DTI_GuildNews,
    DTI_GuildDonation,
    DTI_GuildDissolve,
    DTI_GuildApplyList,
    DTI_GuildRefuseAll,
    DTI_GuildTech,
    DTI_GuildActivity,
    DTI_GuildCornucopia,
    DTI_GuildMember,
    DTI_GuildVisit,
    DTI_GuildMemberChange,
    DTI_GuildQuit,
    DTI_ChatNewChannel, //AddChannel
    DTI_CompetitorRankInfo,
    DTI_CompetitorBattleInfo,
    DTI_CompetitorTarget,

    DTI_AccreditCard, //认证卡信息

    DTI_DispatchCompleteEvent,  //发送完成某个事件
    DTI_DispatchReward, //派遣奖励
    DTI_DispatchEventRecord, //派遣记录
    DTI_DispatchBigEvent,    //派遣大事记先做实时的算了
    DTI_AdvStarSuccess,      //成功配将配出一星卡

    DTI_UpgradeSuccess,      //成功强化卡片
    DTI_AdvanceSuccess,      //成功进阶卡片

    DTI_StoneUpgradeSuccess,

    DTI_PauseGame,      //暂停游戏记录.

    /// <summary>
    /// DTI_PlanBudui is 75. Values rise by one to DTI_BattleSetting at 97.
    /// </summary>
    DTI_PlanBudui,   //布队记录
    DTI_ChallengeRepeat, //挑战卡牌详细信息
    DTI_SmritiCard,//回忆信息
    DTI_GuildWarInfo,
    DTI_GuildWarAction,
    DTI_GuildWarBuildingView,
    DTI_GuildWarBuildingState,
    DTI_GuildWarPlayerState,
    DTI_GuildWarStage,
    DTI_GuildInfoList,
    DTI_GuildJoinList,
    DTI_GuildLeaderInfo,
    DTI_GuildAllGuildRank,
    DTI_GuildPlayerRank,
    DTI_GuildWarSituation,
    DTI_GuildWarState,
    DTI_GuildBidInfo,
    DTI_GuildWarKillRank,
    DTI_CardShopRefreshFlag, //卡片商店定时刷新label
    DTI_GuildWarCmd,
    DTI_GiftPackage, //赏金任务
    DTI_GlobalPlayerInfo, // 玩家设置
    DTI_BattleSetting,  // 游戏设置
    /// <summary>
    /// DTI_MAX is 98, equal to the member count while it stays last.
    /// </summary>
    DTI_MAX            //最大值
};
