/// <summary>
/// Defines two integer code sets: MessageName for in-client events such as UI, camera, story and
/// battle changes, and ProtocolType for message kinds passed between client and servers and among
/// servers, grouped into numeric ranges by feature. A member without an explicit value takes the
/// previous value plus one, so inside each run the order of lines sets the numbers. Explicit
/// assignments start new runs and leave gaps between groups.
/// </summary>
public enum MessageName
{
    /// <summary>
    /// MN_None holds 0, the default value of any unset MessageName field, so it stays apart from
    /// every real event.
    /// </summary>
    MN_None = 0,

    /// <summary>
    /// Explicit 1 starts the implicit run: MN_CurrentFullscreenUIChanged gets 2, MN_CameraMove 3,
    /// and so on down to MN_GuideSkillFinish at 48.
    /// </summary>
    MN_LotStoneResult = 1,
    MN_CurrentFullscreenUIChanged, //当前全屏UI发生了变化
    MN_CameraMove,
    MN_SetCameraYRot, //设置相机位置
    MN_PlayerGoto, //角色前往指定场景
    MN_ExitBattlefield, //退出战场
    MN_EvnetCameraFihish, //场景相机播放完毕
    MN_BattlePause, //战斗暂时中止
    MN_BattleResultUIClose, //战斗结果界面关闭
    MN_BattleLotteryUIClose, //战斗转盘界面关闭
    MN_BattleActivityFinish, //活动战斗结束
    MN_ObjectFadeBlack,
    MN_StoryIDChanged,
    MN_StoryFinishMsgSend,
    MN_SoldireDead, // soldier死掉了


    /// <summary>
    /// Blank lines do not break the run; MN_SoldireDead is 15, and this member continues at 16.
    /// </summary>
    MN_UITuituItemSelected,                 // 推图挑战UI中选择item发生变化
    MN_SetSelectedLevelItem,                //修改选中物件

    MN_FinishedAdventure,   //离线探索结束

    MN_SceneChanged, //场景切换了
    MN_StoryTypeChanged, // 剧情类型修改完成
    MN_LevelLoadedPercent, //关卡加载百分比
    MN_ShowOpenUnitUI,//打开兵团开放界面
    MN_StartPlunderPVP,
    MN_HandlerEventHarvestRes, // 更新资源生产信息后的回调
    MN_BattleFrameChanged,//战场帧变化
    MN_BuZhenObjClick,
    MN_ZhanfaSelect,        // 选中战法集合中的某一个战法-供战斗界面显示战法释放滑块

    MN_RequestSkillCast, //请求释放技能(包括战法释放)

    MN_SelectWarrior,
    MN_CardSelectChange,
    MN_TaskLevelOpen, //开启检查关卡开启状态
    MN_LotteryTypeChange, //抽卡类型改变
    MN_SendLotteryRequest, //发送抽卡请求
    MN_LotteryCardRsp, //CS_LotteryCard回包
    MN_ClearMoneyState, //清除钻石和金币状态
    MN_BattlePKFinish, //竞技场战斗结束
    MN_BattlePKResultFinish, //竞技场战斗结算界面关闭
    MN_ActivityPromptFinish, //活动文字提示关闭消息

    MN_AdvanceStarSucess, //升星成功
    MN_CompoundSucess, //神将合成成功
    MN_MWeaponSelectChange,         // 神兵选择发生变化
    MN_LotteryTimesChange, //累计奖励次数发生变化
    MN_AddSelectedGoldCardNum, //增加所选金色卡牌数量
    MN_AddSelectedDiamondCardNum, //增加所选钻石卡牌数量
    MN_RemoveSelectedGoldCardNum, //减少所选金色卡牌数量
    MN_RemoveSelectedDiamondCardNum, //减少所选钻石卡牌数量
    MN_RefreshCardCheckState, //刷新所有卡牌的选择状态
    /// <summary>
    /// Last member of the first run, valued 48; a member added before MN_BattleAttack would take 49
    /// and leave the explicit 52 unchanged.
    /// </summary>
    MN_GuideSkillFinish, //新手引导战斗结束技能结束播放
    /// <summary>
    /// Explicit 52 skips 49 to 51, so no member holds those values; MN_BattleUnitDie follows at 53,
    /// MN_CAH_FacebookInivte at 54 and MN_DownloadFailUabNtf at 55.
    /// </summary>
    MN_BattleAttack = 52, //新手引导战斗普通攻击
    MN_BattleUnitDie,//新手引导战斗，兵团
    MN_CAH_FacebookInivte, // 显示facebook邀请反馈界面
    MN_DownloadFailUabNtf, //下载ItemUab失败

    /// <summary>
    /// Jumps to 91 after 55; the SDK login and logout events follow at 92 and 93, and
    /// MN_UI_UPDATE_START ends the enum at 94.
    /// </summary>
    MN_GetNewChatMsg = 91,
    MN_SDKLoginSuccess, //SDK登录成功
    MN_SDKLogoutSuccess,//登出成功
    MN_UI_UPDATE_START,
}
public enum ProtocolType
{
    /// <summary>
    /// PT_NONE is 0, the default for an unset ProtocolType; no member holds 1, because SC_LOGIN is
    /// set to 2.
    /// </summary>
    PT_NONE,

    /// <summary>
    /// Starts the longest implicit run: CS_LOGOUT is 3 and CS_MOVE 4, and it continues without gaps
    /// through CS_PLAN_TROOPS at 68. Inserting a line anywhere in between renumbers every later
    /// member up to that point, so any saved or exchanged number would then map to a different
    /// member.
    /// </summary>
    SC_LOGIN = 2,
    CS_LOGOUT,

    CS_MOVE,
    SC_PLAYERINFO,
    CS_GET_PLAYER_BASIC_INFO,
    CS_BATTLE,
    SC_BATTLE_RESULT,
    SC_USER,
    SC_USERLEVEL,
    SC_FUNCTIONOPEN,
    SC_SOLDIRES,
    SC_TROOPS,
    SC_MYCARDS,
    CS_TROOPS_BUZHEN_INFO,          //前端发给后端用来调整出战武将编队的信息
    CS_TROOPS_ROLE_CHANGED,

    CS_HEART_BEAT,
    SC_DATALEVELS,
    CS_TASK_FINISHED,
    SC_DATA_MYTASKS,
    CS_SOLDIRETECH_UPGRADE,
    SC_DATA_MYASSETS,

    CS_CARD_DECOMPOSE,
    CS_CARD_UPGRADE,
    CS_CARD_ADVANCED,
    SC_CARD_ADV_RESULT,

    CS_LOTTERY_CARD,
    SC_LOTTERY_CARD,

    CS_CREATE_CHAR,
    SC_CREATE_CHAR_RESULT,

    CS_PICK_FIRST_CARD,
    CS_CARD_SMRITI_REQUEST,
    SC_LIMIT_ASSET,
    SC_RESERVED_ASSET,
    CS_ZHANLI_CHANGE,
    SC_CHALLENGE_ASSET,
    CS_CHALLENGE_LEVEL,
    CS_REQ_SHOP_BUY,
    SC_RSP_SHOP_BUY,
    CS_REQ_SET_SKILL_PRIORITY,
    CS_TUITU_REWARD_REQUEST,         // 请求领取推图招募到的卡牌
    SC_TUITU_REWARD_ASSET,          // 下发的推图招募所得卡牌
    CS_DAILY_FREE_DIAMOND,
    SC_POSITON_DIFFDATA,
    SC_PLAYERVIEW_ADD,
    SC_PLAYERVIEW_REMOVE,
    CS_RECHARGE_REWARD,            //充值奖励
    SC_RECHARGE_REWARD,            //充值奖励响应
    CS_REDEEM,                    //兑换码
    SC_REDEEM,                    //兑换码响应

    CS_RESTARTBATTLECONFIRM,
    CS_TECH_CLEAN,
    CS_CARDSTONE_UPGRADE,

    SC_YELLOWBATTLE_ACTIVITYINFO,      //圣杯战争的信息
    SC_YELLOWBATTLE_PLAYERINFO,        //玩家的圣杯战争信息
    SC_YELLOWBATTLE_NOTICE,            //圣杯战争通知消息
    CS_REQ_REMOTEPLAYER_DETAILEDINFO,
    SC_REMOTEPLAYER_DETAILEDINFO,
    SC_POSITION_ASSET_INFO,
    CS_CARD_ADVSTAR_REQUEST,       //增幅卡增加武将的星级

    SC_RECHARGE_BACK_ASSET,         // 充返资产

    CS_CASUAL_FIGHT,                // 日常挑战，扫荡
    SC_LUNACARD_ASSET,              // 月卡

    CS_CARD_COMPOUND_REQUEST,       // 卡牌合成
    CS_Challenge_Index,
    CS_LOTTERY_COMPLETE,
    SC_PLAN_TROOPS,
    CS_PLAN_TROOPS,
    /// <summary>
    /// Explicit 71 leaves 69 and 70 unassigned after CS_PLAN_TROOPS at 68; the explicit values from
    /// here to 75 keep each code in place regardless of line order.
    /// </summary>
    CS_Challenge_RepeatLevel = 71,
    SC_Challenge_RepeatResult = 72,
    SC_SPECIALLOTTERY = 73,         // 卡牌特殊奖励项
    CS_REQBATTLE_SETTING = 74,      // 玩家请求战斗设置信息
    SC_ACKBATTLE_SETTING = 75,      // 玩家的战斗设置信息

    /// <summary>
    /// Gift package codes run 90 to 93; the explicit 93 on CS_GIFT_PACKAGE_BUY_COUNT_RESET matches
    /// the value the implicit run would give, so it changes nothing now but keeps 93 in place if
    /// lines above it move.
    /// </summary>
    SC_GIFT_PACKAGE = 90,           // 礼包数据下发(第一次全量下发)
    SC_GIFT_PACKAGE_REQ,            // 购买请求下发
    CS_GIFT_PACKAGE_RSP,            // 购买回复
    CS_GIFT_PACKAGE_BUY_COUNT_RESET = 93,   // 礼包时间到时要求激活重置购买次数

    /// <summary>
    /// Codes 100 to 107 are each assigned directly, so their order in the source has no effect on
    /// their values.
    /// </summary>
    CS_CLIENT_INFO = 100,	        //客户端信息
    CS_CLIENT_IDENTIFY_INFO = 101, // 客户端平台信息
    CS_CHAR_ACTIVE = 102, //玩家是否活动
    CS_SKILL_CONFIG = 103,
    CS_REQ_REPEAT_BATTLE = 104,     // 玩家请求战斗信息
    SC_RLT_REPEAT_BATTLE = 105,     // 玩家战斗信息
    CS_REQ_ADD_REPEAT_BATTLE_COUNT = 106, // 玩家请求增加战斗次数
    CS_TROOPS_MWEAPON_EUIP = 107,   // 神兵镶嵌

    SS_CUP_TEAM_NOTIFI = 150,     // 颜料争霸剩余时间通知

    CS_CUP_TEAM_CHALL = 160,      // 颜料争霸挑战
    CS_CUP_TEAM_ADD_NOTE = 161,   // 颜料争霸增加票数
    CS_CUP_TEAM_GUESS = 162,      // 颜料争霸竞猜
    /// <summary>
    /// Jumps from 162 to 164; no member holds 163.
    /// </summary>
    CS_CUP_TEAM_GET_REWARD = 164, // 颜料争霸获取奖励

    /// <summary>
    /// Explicit 300 makes CS_FINISH_GUIDE 301.
    /// </summary>
    SC_DATA_GUIDE = 300,            // 新手引导
    CS_FINISH_GUIDE,                // 完成新手引导

    /// <summary>
    /// Mail codes 350 to 379 are each set directly; the SM_ and MS_ members mirror each other at an
    /// offset of 7, for example SM_MAIL_ADD 357 and MS_MAIL_ADD 364.
    /// </summary>
    SC_MAIL_BASE_INFO = 350,        // 邮件基本信息下发
    CS_MAIL_DETAIL_INFO = 351,        // 邮件详细信息请求
    SC_MAIL_DETAIL_INFO = 352,        // 邮件详细信息下发
    CS_MAIL_GET_AFFIX = 353,        // 领取附件

    SM_MAIL_ENTER = 354,        // 玩家等级变化通知  Server->Game
    SM_MAIL_LEAVE = 355,        // 玩家登出通知  Server-->Game
    SM_MAIL_REWARD = 356,        // 玩家奖励通知  Server-->Game
    SM_MAIL_ADD = 357,        // 服务器添加邮件通知  Server-->Game
    SM_MAIL_REMOVE = 358,        // 服务器移除邮件通知  Server-->Game
    SM_MAIL_REQ = 359,        // 服务器查询邮件信息请求通知  Server-->Game
    SM_MAIL_GETALL = 360,        // 一键领取所有附件请求通知  Server-->Game

    MS_MAIL_ENTER = 361,        // 玩家等级变化通知 Game->Server
    MS_MAIL_LEAVE = 362,        // 玩家登出通知  Game -->Server 
    MS_MAIL_REWARD = 363,        // 玩家奖励通知  Game -->Server
    MS_MAIL_ADD = 364,        // 服务器添加邮件通知  Game-->Server 
    MS_MAIL_REMOVE = 365,        // 服务器移除邮件通知  Game-->Server 
    MS_MAIL_REQ = 366,        // 服务器查询邮件信息请求通知  Game-->Server 
    MS_MAIL_GETALL = 367,        // 一键领取所有附件请求通知  Game-->Server 

    GM_MAIL_DOREWARD = 368,        // 玩家从Master查询附件请求通知  Master-->GameServer
    GM_MAIL_REMOVE = 369,        // Master往Game删除邮件  Master-->GameServer
    MG_MAIL_DOREWARD = 370,        // 玩家从Master查询附件请求通知  GameServer->Master
    MG_MAIL_REMOVE = 371,        // Master往Game删除邮件  GameServer->Master

    GM_MAIL_FILE_CREATE = 372,        // Game发送文件头 GameServer -> Master
    GM_MAIL_FILE_DATA = 373,        // Game发生文件数据 GameServer -> Master
    GM_MAIL_FILE_END = 374,        // Game发生文件传输完成 GameServer -> Master
    MG_MAIL_FILE_CREATE = 375,        // Master发送文件头 Master -> GameServer 
    MG_MAIL_FILE_DATA = 376,        // Master发生文件数据 Master -> GameServer
    MG_MAIL_FILE_END = 377,        // Master发生文件传输完成 Master -> GameServer

    GM_DEAL_RESULT = 378,        // 玩家处理邮件请求 GM
    MG_DEAL_RESULT = 379,        // Master返回处理邮件结果 GM

    /// <summary>
    /// Starts an implicit run of query and result pairs: GM_CARD_QUERY_RESULT is 381, then
    /// GM_DIAMOND_QUERY 382 and 383, GM_PLAYER_ASSET_QUERY 384 and 385, and
    /// GM_ACCOUNT_SERVER_PLAYER_QUERY 386 and 387.
    /// </summary>
    GM_CARD_QUERY = 380,        // 卡牌查询
    GM_CARD_QUERY_RESULT,            // 卡牌查询结果

    GM_DIAMOND_QUERY,        // 钻石查询
    GM_DIAMOND_QUERY_RESULT,            // 钻石查询结果

    GM_PLAYER_ASSET_QUERY,       // 玩家资产查询
    GM_PLAYER_ASSET_QUERY_RESULT,   //玩家资产查询结果

    GM_ACCOUNT_SERVER_PLAYER_QUERY,       // 玩家资产查询
    GM_ACCOUNT_SERVER_PLAYER_QUERY_RESULT,   //玩家资产查询结果

    /// <summary>
    /// Explicit 401 follows 387 with a gap; the adventure codes run 401 to 404.
    /// </summary>
    CS_ADVENTURE_REQUEST = 401,     // "离线探索"
    SC_ADVENTURE_RESULT,            // "离线探索" 结果
    SC_TIME_ADVENTURE_INIT,
    SC_ADVENTURE_ARCHIVE,

    /// <summary>
    /// Friend codes run implicitly from 451, so CHAT_MSG lands on 464, and 465 stays unassigned
    /// before the explicit 466.
    /// </summary>
    CS_FRIEND_REQ = 451,
    SC_FRIEND_REQ,
    CS_FRIEND_CONFIRM,
    SC_FRIEND_CONFIRM,
    CS_FRIEND_ADD_JUNLIN,
    CS_FRIEND_REMOVE,
    SC_FRIEND_ASSET,
    SC_FRIEND_REQ_LIST,
    CS_FRIEND_REQ_PLAYERID,
    CS_STRANGER_SKILL,
    SC_STRANGER_SKILL,
    CS_FRIEND_REQ_SKILL,
    CS_FRIEND_REQ_INFO,
    CHAT_MSG,
    CS_REQ_SET_INVITE_INFO = 466,
    SC_INVITE_ASSET_INFO,
    SS_INVITE_PLAYER_INFO, //玩家被邀请

    /// <summary>
    /// The explicit 469 equals the implicit successor of SS_INVITE_PLAYER_INFO at 468, as do 475
    /// and 476 below, so these assignments hold the values without leaving gaps;
    /// CS_REQ_REFUSE_FRIEND ends the run at 477.
    /// </summary>
    CS_INVITE_GET_REWARD = 469, //领取被邀请奖励

    CS_EVALUATE,
    CS_SHARE_GAME,
    CS_INVITE_FRIEND,
    SS_INVITE_PLAYER_INFO_ENTER,    // 服务器 通知 被邀请玩家 进入游戏
    CS_CHALL_FRIEND_KK,

    CS_OUTREWARD_REQ = 475, // 外服奖励

    SS_INVITE_PLAYER_INFO_ENTER_NEW = 476,    // 服务器 通知 被邀请玩家 进入游戏 (显示提示文字)

    CS_REQ_REFUSE_FRIEND ,  //拒绝好友

    /// <summary>
    /// Resource production and plunder codes run 500 to 507, ending with
    /// CS_REQ_PRODUCE_BATTLE_DATA.
    /// </summary>
    CS_RES_PRODUCE_OPEN_UNIT = 500, // 资源生产
    SC_RES_PRODUCE_SYNC_STAT,// "同步统计数据"
    CS_RES_PRODUCE_GET_RES,// "获取资源"(会背上包)
    CS_RES_PRODUCE_SET_ATTR_INDEX,// "设置守卫此屯田的兵团" 
    CS_RES_PRODUCE_DO_PLUNDER,// "掠夺战斗开始" 
    SC_ENEMY_ASSET,// "下发敌人的资产信息" 
    SC_RES_PRODUCE_BATTLE_DATA,         // 返回掠夺战斗数据
    CS_REQ_PRODUCE_BATTLE_DATA,         // 请求掠夺战斗数据

    /// <summary>
    /// Arena codes run 550 to 561, ending with SC_ARENA_BATTLE_RECORD.
    /// </summary>
    SC_ARENA_ASSET = 550,//  "下发竞技场资产(重连时用)"
    CS_ARENA_FIND_TARGET,//  "寻找对手"
    SC_ARENA_BATTLE_INFO,//  "下发对手信息或战斗结算信息"
    CS_ARENA_DO_BATTLE,//  "战斗开始" 
    CS_ARENA_ADD_BATTLE_COUNT,//  "增加竞技场战斗次数" 
    CS_ARENA_GET_REWARD,//  "领取排名奖励" 
    CS_ARENA_GET_TOTAL_RANK,//  "获取战力排行榜" 
    SC_ARENA_TOTAL_RANK,//  "下发战力排行榜"
    CS_ARENA_CANCEL, //"取消匹配" 
    CS_ARENA_FIND_TOP_TARGET,//  "寻找进入排行榜的对手"
    SC_ARENA_LAST_TOTAL_RANK,//  "下发上次战力排行"
    SC_ARENA_BATTLE_RECORD,      //  "下发战报记录"

    /// <summary>
    /// PvP codes run 600 to 605; the competitor block then restarts at 650 and ends at 657 with
    /// CS_COMPETITOR_CANCEL_FIND_TARGET.
    /// </summary>
    SC_PVP_INFO = 600,
    CS_PVP_FIND_BATTLE_TARGET,
    CS_PVP_FIND_RES_TARGET,
    CS_PVP_DO_BATTLE,
    SC_PVP_RANK_INFO,
    SC_BATTLE_INFO,
    CS_COMPETITOR_FIND_TARGET = 650,  // "请求匹配对手"
    CS_COMPETITOR_DO_BATTLE_TARGET,   // "开始战斗"
    SC_COMPETITOR_TOTAL_RANK,         // "返库战力排行榜"
    SC_COMPETITOR_BATTLE_INFO,        // "返回战报"
    SC_COMPETITOR_TOTAL_INFO,         // "返回玩家关卡进度战力"
    CS_COMPETITOR_REQ_RANK_INFO,      // "请求排行榜信息"
    CS_COMPETITOR_REQ_BATTLE_INFO,    // "请求战报信息"
    CS_COMPETITOR_CANCEL_FIND_TARGET, //  "取消匹配"           
    /// <summary>
    /// SC_GAME_EVENT takes 700 alone, and the guild war run starts right after it at 701.
    /// </summary>
    SC_GAME_EVENT = 700,// "玩法界面下发事件推送"

    /// <summary>
    /// Guild war codes continue implicitly from 701 to SS_REQ_BUY_BATTLE_COUNT at 749, directly
    /// below the explicit 750 of CS_MWEAPON_UPGRADE; one more member in this run would get 750 and
    /// share that value, which C# accepts without error.
    /// </summary>
    CS_REQ_GET_ALL_GUILD_WAR_BID_INFO = 701,
    SC_GET_ALL_GUILD_WAR_BID_INFO,
    CS_REQ_BID_FOR_GUILD_WAR,
    SC_BID_FOR_GUILD_WAR,
    CS_REQ_GUILD_WAR_INFO,
    SC_GUILD_WAR_INFO,
    CS_REQ_GUILD_WAR_ACT,
    SC_GUILD_WAR_ACT,
    SC_VIEW_BUILDING,
    SC_NOTIFY_BUILDING_STATE,
    SC_NOTIFY_GUILD_WAR_PLAYER_STATE,
    SC_NOTIFY_GUILD_WAR_STAGE,
    SS_REQ_GUILD_WAR_ACT,
    SS_NOTIFY_BUILDING_STATE,
    SS_NOTIFY_GUILD_WAR_PLAYER_STATE,
    SS_NOTIFY_GUILD_WAR_STAGE,
    CS_REQ_GROUP_SERVER_GUILDS,
    SC_GROUP_SERVER_GUILDS,
    CS_REQ_GLOBAL_GUILD_INFO,
    SC_GLOBAL_GUILD_INFO,
    CS_REQ_GUILD_WAR_PAIR_INFO,
    SC_GUILD_WAR_SELF_PAIR_INFO,
    SC_GUILD_WAR_GROUP_ALL_PAIRS_INFO,
    CS_REQ_GUILD_WAR_GUILD_BATTLE_INFO,
    SC_GUILD_WAR_GUILD_BATTLE_INFO,
    CS_REQ_GUILD_WAR_GLOBAL_GUILD_RANKING,
    SC_GUILD_WAR_GLOBAL_GUILD_RANKING,
    CS_REQ_GUILD_WAR_GLOBAL_PLAYER_RANKING,
    SC_GUILD_WAR_GLOBAL_PLAYER_RANKING,
    CS_REQ_GUILD_WAR_ROUND_GUILD_PLAYER_RANKING,
    SCGUILD_WAR_ROUND_GUILD_PLAYER_RANKING,
    CS_REQ_GUILD_WAR_ROUND_GLOBAL_PLAYER_RANKING,
    SC_GUILD_WAR_ROUND_GLOBAL_PLAYER_RANKING,
    CS_REQ_GUILD_WAR_ROUND_BATTLE_FEED,
    SC_GUILD_WAR_ROUND_BATTLE_FEED,
    CS_REQ_GUILD_WAR_GROUP_ALL_PAIRS_INFO,
    CS_REQ_GUILD_WAR_VIEW_HEART_BEAT,
    CS_REQ_GUILD_WAR_STAGE,
    SS_NOTIFY_PLAYER_BATTLE,
    SC_NOTIFY_PLAYER_BATTLE,
    SS_NOTIFY_BUILDING_CONQUERE_STATE,
    SC_NOTIFY_BUILDING_CONQUERE_STATE,
    SS_NOTIFY_GUILD_WAR_BATTLE_RLT,
    SC_NOTIFY_GUILD_WAR_BATTLE_RLT,
    SS_NOTIFY_GUILD_WAR_GUILD_RANKING,
    SS_NOTIFY_GUILD_WAR_FEED,
    SC_NOTIFY_GUILD_WAR_FEED,
    CS_REQ_BUY_BATTLE_COUNT,                    // 购买攻城战相关投票次数
    SS_REQ_BUY_BATTLE_COUNT,                    // 购买攻城战相关投票次数

    /// <summary>
    /// Weapon codes run 750 to 766, ending with SC_MWEAPON_SMRITI; the guild war master command
    /// pair follows at 780 and 781.
    /// </summary>
    CS_MWEAPON_UPGRADE = 750,                   // 神兵升级
    SC_MWEAPON_UPGRADE,
    CS_MWEAPON_DECOMPOSE,                       // 神兵分解
    SC_MWEAPON_DECOMPOSE,
    CS_MWEAPON_RECAST,                          // 神兵改造
    SC_MWEAPON_RECAST,
    SC_MWEAPON_ADD,
    SC_MWEAPON_SYNC_WEAPON,                     // 玩家神兵
    SC_MWEAPON_SYNC_MATERIAL,                   // 玩家道具
    SC_MWEAPON_ADD_MATERIAL,                    // 添加道具
    SC_MWEAPON_BATTLE_REWARD,
    CS_MWEAPON_LOTTERY,
    SC_MWEAPON_LOTTERY,
    CS_MWEAPON_ENHANCE,
    SC_MWEAPON_ENHANCE,
    CS_MWEAPON_SMRITI,
    SC_MWEAPON_SMRITI,

    CS_REQ_GUILD_WAR_MASTER_CMD = 780,
    SC_GUILD_WAR_MASTER_CMD,

    /// <summary>
    /// Battle request and real-time battle codes run 801 to 810, ending with SC_REALTIME_UPDATE.
    /// </summary>
    CS_REQUEST_BATTLE = 801,		            // 客户端请求战斗
    SS_BATTLE_WARRIORS,	                        // 编队信息
    SC_PRO_BATTLE_INFO,                         // 服务发返回战斗请求结构

    CS_REAL_BATTLE_INFO,	                    // 实时战斗/战报-请求战斗信息
    CS_TASK_REAL_BATTLE_INFO,	                // 推图战斗请求
    CS_PLUNDER_REAL_BATTLE_INFO,                // 掠夺战斗请求

    CS_REALTIME_FIGHT,	                        // 实时战斗-开始战斗
    SC_REALTIME_FIGHT,		                    // 实时战斗-战斗开始数据
    CS_REALTIME_CONTROL,	                    // 实时战斗-玩家操作
    SC_REALTIME_UPDATE,                         // 实时战斗-服务器下发操作和事件

    /// <summary>
    /// Market codes are 850 to 854, and the top list pair after them is 870 and 871.
    /// </summary>
    CS_SMARKET_QUERY = 850,
    SC_SMARKET_QUERY,
    CS_SMARKET_REFRESH,
    CS_SMARKET_BUY,
    SC_SMARKET_BUY,

    CS_TOPLIST_QUERY = 870,
    SC_TOPLIST_REP,

    /// <summary>
    /// Activity codes run 901 to 905, and the block after them runs 920 to 929.
    /// </summary>
    CS_REQUEST_ACTIVITY_INFO = 901,         // 请求活动信息
    SC_ACTIVITY_INFO,                       // 服务器下发活动信息
    SC_PLAYER_ACTIVITY_ASSET,               // 下发玩家活动资产
    CS_ACTIVITY_EVENT,                      // 玩家活动事件
    SC_PLAYER_ACCUMULATION_ACTIVITY_ASSET,  // 玩家累积活动资产下发

    //祭天活动模块
    CS_REQ_CARD_TRANSFER_TO_BLOOD_INFO = 920,   //请求祭天基本信息 
    SC_CARD_TRANSFER_TO_BLOOD_INFO,             //返回祭天基本信息
    CS_REQ_CARD_TRANSFER_TO_BLOOD,              //请求祭天牌子
    SC_CARD_TRANSFER_TO_BLOOD,                  //返回祭天牌子
    CS_REQ_CARD_TRANSFER_TO_BLOOD_TOP_RANKING,  //请求前50名信息
    SC_CARD_TRANSFER_TO_BLOOD_TOP_RANKING,      //返回所有排行
    CS_REQ_HAMMER_BEAT_BLOOD,                   //请求敲击圣杯
    SC_HAMMER_BEAT_BLOOD,                       //返回敲击结果
    CS_REQ_CARD_TRANSFER_TO_BLOOD_FEED,         //请求动态
    SC_CARD_TRANSFER_TO_BLOOD_FEED,             //返回动态信息

    /// <summary>
    /// From here to 995 every code is set directly, so the out-of-order lines below keep their
    /// values: 941 and 944 appear before 942, 945 and 943.
    /// </summary>
    CS_REQ_ACCREDIT_CARD = 940,                 // 认证卡牌

    SC_ACCREDIT_CARDS_INFO = 941,               // 认证组下卡牌的信息集合...包含类型0，类型1
    SC_COMPLETE_EVENT_REWARD = 944,             // 获得已完成认证的奖励下发

    CS_REQ_COMPLETE_EVENT = 942,                // 请求完成事件
    SC_NOTIFY_EVENT_SHOW = 945,                 // 事件状态变化提示
    CS_REQ_COMPLETE_EVENT_REWARD  = 943,        // 请求发放事件完成奖励（类似领取兵团模板奖励的网络请求）

    /// <summary>
    /// Values 946 to 995 continue without gaps; from 950 on, each request at an even number is
    /// paired with its reply at the next odd number, for example 950 and 951 or 994 and 995.
    /// </summary>
    CS_REQ_ACCREDIT_CARDS_INFO = 946,           // 认证组下卡牌 采用分位同步
    CS_REQ_ACCREDIT_EVENT_LIST = 947,           // 事件列表请求
    SC_ACCREDIT_EVENT_LIST = 948,               // 事件列表通知
    CS_REQ_ACTION_POINT = 949,                  // 体力补充界面使用
    CS_REQ_GUILD_LIST = 950,                    // 公会列表请求
    SC_GUILD_LIST = 951,                        // 公会列表
    CS_REQ_CREATE_GUILD = 952,                  // 创建公会请求
    SC_CREATE_GUILD = 953,                      // 创建公会结果
    CS_REQ_APPLY_GUILD = 954,                   // 请求入驻公会
    SC_APPLY_GUILD = 955,                       // 申请结果
    CS_REQ_GUILD_BASE_INIFO = 956,              // 申请公会基本信息
    SC_GUILD_BASE_INFO = 957,                   // 返回公会基本信息
    CS_REQ_GUILD_MEMBER_LIST = 958,             // 申请公会成员列表
    SC_GUILD_MEMBER_LIST = 959,                 // 返回公会成员列表
    CS_REQ_DONATE_TO_GUILD = 960,               // 捐献
    SC_DONATE_TO_GUILD = 961,                   // 捐献返回
    CS_REQ_QUIT_GUILD = 962,                    // 退出
    SC_QUIT_GUILD = 963,                        // 退出返回
    CS_REQ_MODIFY_GUILD_DESC = 964,             // 修改公会描
    SC_MODIFY_GUILD_DESC = 965,                 // 修改公会描述结果返回
    CS_REQ_DISMISS_GUILD = 966,                 // 解散公会
    SC_DISMISS_GUILD = 967,                     // 解散公会返回

    CS_REQ_PASS_GUILD_APPLICANT = 968,          // 通过某人入会请求
    SC_PASS_GUILD_APPLICANT = 969,              // 通过某人入会请求返回
    CS_REQ_REFUSE_ALL_APPLICANT = 970,          // 拒绝所有申请
    SC_REFUSE_ALL_APPLICANT = 971,              // 拒绝所有申请返回

    CS_REQ_GET_GUILD_TECH = 972,                // 请求公会科技项
    SC_GET_GUILD_TECH = 973,                    // 公会科技项返回

    CS_REQ_VISIT_GUILD_MEMBER = 974,            // 请求查看公会成员
    SC_VISIT_GUILD_MEMBER = 975,                // 请求查看公会成员返回

    CS_REQ_KICKOFF_GUILD_MEMBER = 976,          // 请求踢人
    SC_KICKOFF_GUILD_MEMBER = 977,              // 踢人返回

    CS_REQ_VICE_MASTER_TITLE_CHANGE = 978,      // 请求转让会长
    SC_VICE_MASTER_TITLE_CHANGE = 979,          // 转让会长返回

    CS_REQ_GUILD_ACTIVITY_INFO = 980,           // 请求公会聚宝盆活动信息
    SC_GUILD_ACTIVITY_INFO = 981,               // 返回公会聚宝盆活动信息
    CS_REQ_INVEST_JUNLING_JUBAOPEN = 982,       // 投入军令进聚宝盆
    SC_INVEST_JUNLING_JUBAOPEN = 983,           // 投入军令进聚宝盆返回
    CS_REQ_GAIN_REWARD_JUBAOPEN = 984,          // 领取公会聚宝盆奖励
    SC_GAIN_REWARD_JUBAOPEN = 985,              // 领取公会聚宝盆奖励返回

    CS_REQ_GUILD_APPLICANTS = 986,              // 请求公会入会申请人列表
    SC_GUILD_APPLICANTS = 987,                  // 公会入会申请人列表返回

    CS_REQ_GUILD_NEWS = 988,
    SC_GUILD_NEWS = 989,

    CS_REQ_GUILD_MEMBER_INFO = 990,             // 请求会员信息
    SC_GUILD_MEMBER_INFO = 991,                 // 请求会员信息返回

    CS_REQ_MODIFY_GUILD_NOTICE = 992,           // 通知修改
    SC_MODIFY_GUILD_NOTICE = 993,               // 修改通知返回

    CS_REQ_GUILD_HUANGJIN_RANKING = 994,        // 请求公会黄巾贡献度榜前三玩家信息
    SC_GUILD_HUANGJIN_RANKING = 995,            // 返回公会黄巾贡献度榜前三玩家信息

    /************************************************************************/
    /* 服间登录服之间的协议 范围1000到2000                                       */
    /************************************************************************/
    N_CS_LOGIN = 1000,
    N_LC_RTL_LOGIN,
    N_CS_LOGOUT,
    N_SC_VESION_ERROR,
    N_SC_SERVER_BUSY,

    N_SS_LOGIN_CHECK,               //服务器登录验证
    N_SS_RLT_LOGIN_CHECK,            //服务器登录验证结果	
    /************************************************************************/
    /* 服间通讯的协议                                                         */
    /* 范围 2000到3000                                                       */
    /************************************************************************/
    N_SESSION_TYPE = 2000,// 	(服务器发送自己是什么类型的session给对方)
    /// <summary>
    /// N_SESSION_TYPE is 2000, so this and the following members take 2001 through 2010, with
    /// N_LEAVE_GAME last.
    /// </summary>
    N_HEART_BEAT, //			(心跳检查)
    N_CLOSE_CLIENT_SOCKET,//	(客户端socket关闭)
    N_SS_USER_DISCONNECT,// 	(玩家断线通知gamesvr)
    N_SERVER_INIT,//			(gamesvr发送初始化信号)
    N_REQ_SYNC_PING,//			(服务器请求用户的ping值)
    N_RLT_SYNC_PING,//			(用户返回自己的ping值)
    N_USER_LOGOUT,//			(客户端发送登出)
    N_KICK_PLAYER,//			(服务器通知踢出玩家)
    N_ENTER_GAME,//				(服务器通知游戏)
    N_LEAVE_GAME,//				(服务器通知离开游戏)

    /************************************************************************/
    /* 服间通讯的协议                                                         */
    /* 范围 3000到5000                                                       */
    /************************************************************************/
    // gamesvr和dbsvr之间的协议							//3000-3500 gamesvr和dbsvr的交互协议
    N_GD_REQ_GET_PLAYER_DATA = 3001,// 		          //玩家登陆，获取数据库的DATA
    N_GD_RLT_GET_PLAYER_DATA,//		             //玩家登陆，获取数据库的DATA返回
    N_GD_REQ_SAVE_PLAYER_DATA,//		             //玩家登离开游戏，保存数据库的DATA
    N_GD_REQ_PRE_LOAD_PLAYER_DATA,//		     //玩家即将登陆，预加载数据库的DATA
    N_GD_RLT_PRE_LOAD_PLAYER_DATA,//		     //玩家登陆，获取数据库的DATA返回
    N_GD_REQ_SAVE_BATTLE_DATA,//				   //玩家连续战斗结束时，保存数据库
    N_GD_REQ_LOAD_BATTLE_DATA,//				   //玩家连续战斗开始时，通知dbsvr去加载要连续战斗的更新机
    N_GD_RLT_LOAD_BATTLE_DATA,//				   //玩家连续战斗开始时，通知gamesvr加载要连续战斗的更新机
    N_SERVER_INIT_DB_BY_ID = 3010,
    N_GD_REQ_GET_PLAYER_DATA_BY_ID = 3011,
    N_GD_REQ_PRE_LOAD_PLAYER_DATA_BY_ID = 3012,
    N_GD_REQ_LOAD_BATTLE_DATA_BY_ID = 3013,

    // gamesvr和bss(按渠道来说是PP)之间的协议							//4000-5000
    BS_REQ_INDTIFY = 4001,// 		                   //玩家请求bss进行账号验证
    BS_RLT_INDTIFY,//			                   //玩家返回bss账号验证的结果
    BS_REQ_INDTIFY_ACTIVATE,//				       //玩家激活某一个账号
    BS_RLT_INDTIFY_ACTIVATE,//				       //玩家返回是否激活成功

    /// <summary>
    /// 5001 and 5002 are both set directly.
    /// </summary>
    N_GD_REQ_CHECK_REDEEMCODE = 5001,               //检查玩家的兑换码是否已经使用过了
    N_GD_RLT_CHECK_REDEEMCODE = 5002,               //检查玩家的兑换码是否已经使用过了

    /// <summary>
    /// The codes here take 6001 to 6005 by implicit increment.
    /// </summary>
    MG_REQ_GET_INFO = 6001,
    GM_RLT_GET_GAME_INFO,
    GM_RLT_GET_GAME_DETAIL_INFO,
    GM_RLT_GET_CMM_INFO,
    GM_RLT_GET_CMM_DETAIL_INFO,

    /// <summary>
    /// Payment codes run 7001 to 7006; MG_PG_REQ_PAYORDER_NEW at 7007 continues the same sequence,
    /// and MG_PG_RLT_PAYSUCCESS_NEW takes 7008.
    /// </summary>
    MG_PG_REQ_PAYINFO = 7001,                        //玩家点击充值按钮，发送充值请求
    MG_PG_RLT_PAYINFO,                               //返回玩家充值信息
    MG_PG_REQ_PAYORDER,                              //购买普通商品。注意不是补单时的不是这个
    MG_PG_RLT_PAYSUCCESS,                            //购买成功
    MG_CG_REQ_BUY,                                   //loginsvr向gamesvr发请求，gamesvr查询玩家状态
    MG_CG_RLT_BUY,                                   //loginsvr向gamesvr发请求的结果，购买成功/失败	
    MG_PG_REQ_PAYORDER_NEW = 7007,                  // 购买普通商品。无码iOS的新协议
    MG_PG_RLT_PAYSUCCESS_NEW,                       //购买成功，无码iOS的新协议

    /************************************************************************/
    /* GM -- Media协议															*/
    /* 范围 8000 -- 9000														*/
    /************************************************************************/
    GM_GAME_REQ_CONNECT = 8001,				//gameserver向Media连接服务器
    GM_CS_REQ_LOGIN,				            //gameserver向Media登录认证
    GM_SC_RLT_LOGIN,				            //gameserver向Media登录认证的结果
    GM_CS_REQ_UPDATE,				            //gameserver向Media请求带宽信息
    GM_SC_RLT_UPDATE,				            //Media给gameserver带宽信息响应包
    GM_REQ_SERVER_UPDATE,			            //Media强制更新gameserver
    GM_RLT_SERVER_UPDATE,			            //gameserver响应Media强制更新
    GM_SC_CHARSET,					            //Media配置编码格式信息
    GM_CS_REQ_CMD,					            //请求后台命令

    /// <summary>
    /// CS_VERIFY is 9000, SS_VERIFY 9001, CS_CHANGENAME_REQUEST 9002 and CS_CHALLENGE_TOGGLE 9003.
    /// </summary>
    CS_VERIFY = 9000,                   //登录后台做初始校验验证的协议
    SS_VERIFY,                          //返回登录后台做初始校验验证的协议

    CS_CHANGENAME_REQUEST, //改名

    CS_CHALLENGE_TOGGLE, //繁简切换

    // facebook 新增协议
    CS_FACEBOOK_INVITED_IDS = 9100,     // 请求facebook好友邀请奖励资产
    SC_FACEBOOK_INVITED_IDS,            // 下发facebook好友邀请奖励资产
    CS_FACEBOOK_RECEIVE_REWARD,         // 领取facebook好友邀请奖励
    SC_FACEBOOK_RECEIVE_REWARD,         // 领取facebook好友邀请奖励返回结果

    GameEvent_BuyGameGoods = 9104,      // bought game goods (GameEvent)
    MG_CG_WEAPONRANDSTORE = 9105,       // weapon random store (GameEvent)
    SC_GetFriendArenaTargets = 9106,    // competitor targets (ArenaBattleInfo)

}
