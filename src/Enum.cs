/// <summary>
/// Numeric constants for scenes, difficulty, event ids, UI screens, guide steps, resources,
/// rewards, limits, guild states and error codes. Many members carry explicit values, so a stored
/// or exchanged number keeps its meaning only while those values stay fixed. Several enums leave
/// gaps, end in Count or Max sentinels that are one past the last member, or alias one member to
/// another. A few are bit masks meant to be combined with |. The base type is int by default, so a
/// cast from any int never fails and can yield a value with no name.
/// </summary>
public enum ELevel{
	LVL_Start = 0,
	LVL_CharCreate = 1,
//备战营地
	LVL_Town = 2,
//主城，基城
	LVL_Jinzhou = 3,
//军营
	LVL_Junying = 4,
//决战地点0
	LVL_BattleField_0 = 5,
//决战地点1
	LVL_BattleField_1 = 6,
//决战地点2
	LVL_BattleField_2 = 7,
//决战地点3
	LVL_BattleField_3 = 8,

//战盟-白天
	LVL_Guild_Day = 9,
//战盟-傍晚
	LVL_Guild_Night = 10,
//战盟-战场-行军
	LVL_Guild_Battle = 11,

//区域转换
	LVL_ScenesTransition = 12,
//断开链接
	LVL_Disconnection = 13,

	/// <summary>
	/// 14 equals the number of scene members, 0 through 13, so it can bound loops or size per-scene
	/// arrays; adding a scene at 14 keeps that property only if this is raised to 15.
	/// </summary>
	LVL_Count = 14
}

/// <summary>
/// Shares 0 and 1 with GQ_Normal and GQ_Hell in EGuanQiaType, so a cast between the two enums maps
/// normal to normal and hell to hell.
/// </summary>
public enum ELevelDiffculty{
	LD_Normal = 0,	//普通难度
	LD_Hell = 1,	//噩梦难抵	
};

public enum EGuanQiaType
{
	GQ_Normal = 0,
	GQ_Hell = 1,
	/// <summary>
	/// Values 2 to 6 are unnamed, and GQ_Count at 8 is one past GQ_Challenge rather than the number
	/// of named kinds, which is three.
	/// </summary>
	GQ_Challenge = 7,
	GQ_Count = 8,
}

public enum EGameEvent{
	/// <summary>
	/// GE_None 0 is the default value, and every id below is set explicitly, so reordering members
	/// does not change any number; a repeated number would still compile without error.
	/// </summary>
	GE_None = 0,
	
//协议消息
	GE_HarvestResMsg = 1,	//收获奖励
	GE_PlunderResMsg = 2,	//掠夺奖励
	GE_LimitOpen = 3,	//限制调用
	GE_LimitValue = 4,	//限制值
	GE_ZhanliLevelChange = 5,	//战力
	GE_AssetAddInfo = 6,	//资源
	GE_Card = 7,	//卡牌
	GE_BePlunderResMsg = 8,	//被掠夺
	GE_Level = 9,	//等级
	GE_TuituReward = 10, //推图奖励
	GE_Revenge_Plunder = 11,	//复仇掠夺
	GE_TempShop = 12 ,// 临时商店
	GE_Broadcast = 13,//服务器广播 
	GE_ServerTime = 14,	//服务器时间
	GE_Activity = 15,
	GE_FriendReq = 16,	//好友消息
	GE_FriendConfirm = 17,	//好友同意
	GE_FriendAdd = 18,	//好友添加
	GE_FriendRemove = 19,	//好友删除
	GE_FriendSendGift = 20,	//送礼
	GE_FriendReciveGift = 21,	//收礼
	GE_FriendAddValue = 22,	//友情值上升
	
	GE_ShopGameGoods = 23,		//商城 游戏物品
	GE_ShopRedeem = 24,	//兑换码
	GE_ShopMoneyGoods = 25,	//元宝物品
	GE_BattleRestart = 26,
	GE_BattleExtraInfo = 27,
	
	GE_ArenChance = 28,	//竞技场购入挑战次数
	GE_ArenGift = 29,	//竞技场赠送挑战次数
	GE_ArenLevelUp = 30,	//竞技场自升级
	GE_ArenInfo = 31,		//竞技场信息
	
	GE_Notice = 32, // 公告
	GE_Mail = 33, // 邮件
	GE_InvalidName = 34, //不合法的名字
	GE_WorldChatBanned = 35,	//世界聊天频道被禁言
	GE_BattleException = 36,
	GE_ArenaInBattle = 37,//远程对战中
	GE_ArenaInBattleOverTime = 38,	//远程对战中超时
	GE_FirstRecharge = 39,	//充值
	GE_CASUALFIGHTRESULT = 40,	//遭遇战
	GE_PopMessageBox = 41,	//弹出提示框
	GE_ModifyConstString = 42,	//提示语
	GE_InviteFriend = 43,	//推荐好友
	GE_Challenge = 44,	//挑战次数刷新
	GE_ServerPrompt = 45,	//即时更新：服务器提示
	GE_RepeatBattle = 46,	//扫荡返回结果
	GE_APPLY_JOIN_GUILD = 47,		//申请加入战盟消息
	GE_PASS_GUILD_APPLICANT = 48,	//同意/拒绝战盟申请消息
	GE_VISIT_GUILD_MEMBER = 49,		//问候战盟消息 同意就是单个问候 拒绝就是批量问候
	GE_KICK_GUILD_MEMBER = 50,		//踢出战盟消息
	GE_CHANGE_GUILD_VICE_MEMBER_TITLE = 51,	//战盟成员升迁降职消息
	GE_DONATE_TO_GUILD = 52,		//捐赠消息
	GE_GUILD_INVEST_JUBAOPEN = 53,	//战盟聚宝盆投资消息
	GE_GUILD_REWARD_JUBAOPEN = 54,	//战盟聚宝盆领奖消息
	GE_ACCREDIT_CARDS = 55,		//委托英雄 只回通知 主要用刷新
	GE_COMPLETE_EVENT = 56, 	//获取派遣领奖
	GE_COMPLETE_COUNT_REWARD = 57,	//获取战盟额外奖励
	
	/// <summary>
	/// The numbering jumps from 57 to 60, leaving 58 and 59 unnamed.
	/// </summary>
	GE_Competitor_Aesset = 60,			//群英会货币
	GE_Competitor_State = 61,			//群英会状态
	GE_GUILD_REFUSE_ALL_APPLICANTS = 62,	//全部拒绝战盟申请消息
	GE_CREATE_GUILD = 63, 			//创建战盟消息
	GE_Cupteam_Bet_OK = 64,			//队伍购买成功
	GE_Cupteam_Bet_Expire = 65,		//押宝没有队伍id，购买失败
	GE_Cupteam_Chall_Miss  = 66 , 	//挑战失败
	GE_Cupteam_Chall_Expire  = 67, 	//挑战次数不足
	GE_Cupteam_GetReward_OK = 68 ,	//获得奖励成功
	GE_Competitor_Cancel = 69,		//群英取消，其实意味着战盟战开始
	GE_GET_ACTION_POINT = 70,		//获得行动力
	GE_GET_RENOWN = 71,				//获得威望
	GE_GET_UPT_FRIEND_VAL_KK = 72,	//获得KAKAO人友情点
	GE_LOTTERY_PROMPT = 73,			//抽卡剩余时间提示
	GE_PAY_MONEY_SUCCESS = 74,		//充值成功回掉
	
	GE_BID_FOR_GUILD_WAR = 75,
	GE_GUILD_WAR_ACT_BUILDING = 76,
	GE_GUILD_WAR_VIEW_PAIR = 77,
	GE_GUILD_WAR_VIEW_RANKING = 78,
	GE_GUILD_WAR_BUY_BATTLE_COUNT = 79,
	GE_GUILD_WAR_CMD = 80,

	/// <summary>
	/// The numbering jumps from 80 to 100, leaving 81 to 99 unnamed.
	/// </summary>
	GE_CHANGENAME_STATE = 100,	//改名

	GE_Version_Info = 101 ,//获得远程包版本号
	GE_Server_Time = 102,	//服务器时间
	GE_FACEBOOK_INVITED_IDS = 103, //好友关系列表
	EGE_InviteClickReward = 107,	// claim an invite reward (104-106 are the repeat battle's)
};

public enum EPVPType{
	EPVPT_RANK = 0,	//普通演武
	EPVPT_RES_PLUNDER = 1,	//掠夺
	EPVPT_REVENGE_PLUNDER = 2,	//复仇
	/// <summary>
	/// EPVPT_MAX takes the implicit value 3, one past the last PVP type.
	/// </summary>
	EPVPT_MAX	
};

public enum ETestType
{
    ETT_Step_1,
    ETT_Step_2,
    ETT_Step_3,
    ETT_Step_4,
    /// <summary>
    /// EGT_BLUE is 4 here, while the same name in EGuildType is 1; each is reached only through its
    /// own enum name.
    /// </summary>
    EGT_BLUE
};

public enum ETimeZone
{
     ETZ_Default,  //默认时区
     ETZ_Unit,    //生成物 + 5时区
     ETZ_Europe,   //欧洲 + 1时区
};



public enum EGameFunction
{
    /// <summary>
    /// Each function is a distinct power of two, so several pack into one int mask: cards plus
    /// arena is 2 | 8 = 10, and (mask &amp; 8) != 0 tests for arena. 0 names no function.
    /// </summary>
    GF_BuduiSystem = 1,
    GF_CardSystem = 2,
    GF_TechSystem = 4,
    GF_ArenaSystem = 8,
    GF_InfoSystem = 16,
    GF_ChartSystem = 32,
    GF_TownFightingSystem = 64,
};

public enum FULLSCREENUI
{
    /// <summary>
    /// UI_MAIN through UI_Guild_War_Battle take implicit values 0 to 63, so inserting a screen in
    /// the middle shifts the number of every later screen.
    /// </summary>
    UI_MAIN,
    UI_TUITU,
    UI_BUZHEN,
    UI_BUDUI,
    UI_TECH,
    UI_LOTTERY_CARD,
    UI_CARD_BROWSE,
    UI_PICK_FIRST_CARD,
    UI_ADVENTURE,
    UI_RES_PRODUCE,
    UI_BOSS_CHALLENGE,
    UI_SHOP,
    UI_CONVERSATION,
    UI_Dialog,
    UI_CARD_SHOP,
    UI_CHAR_INFO,
    UI_HELP,
    UI_ACTIVITY_BASE,
    UI_ACTIVITY_GOLD_CARD,
    UI_DEFEAT_GUIDE,
    UI_FRIEND,
    UI_MAIL,
    UI_CHAT,
    UI_ACTIVITY_PROMPT,
    UI_ARENA,
    UI_CONFIG,
    UI_REMOTE_PLAYER,
    UI_CARD_SMRITI,
    UI_LOTTERY_STONE,

    UI_Activity_YellowBattle,
    UI_Evaluate,
    UI_Rebate,

    UI_AdvStar,
    UI_FiveStarView,
    UI_Weapon,
    UI_Invite,
    UI_RichCard,
    UI_Inherit_Set,
    UI_LotteryWeapon,
    UI_SMarket,
    UI_Ranking,

    UI_Guild_List,
    UI_Guild_Info,
    UI_Guild_Tech,
    UI_Guild_Activity,
    UI_Guild_Member,
	
	UI_Competitor,
	UI_CupTeam,

	UI_WarSituation,	

    UI_Dispatch,
    
    UI_Event,
	
	UI_KakaoFriend,
	UI_KakaoRank,
	UI_KakaoFlaunt,

    UI_Guild_Scene,
    
    UI_Lottery_Mode,

    UI_FiveCards,
    
    UI_Card_Operation,
    UI_Weapon_Operation,
    
    UI_Robot,

    UI_Guild_War,
    UI_Guild_War_Join,
    UI_Guild_War_Compition,
    UI_Guild_War_Battle,

    /// <summary>
    /// Explicit 67 leaves 64 to 66 unnamed; 68, 69 and 71 to 73 stay empty after the jumps below.
    /// </summary>
    UI_ACTIVITY_GAME = 67,

    UI_NAV = 70,
    UI_NormalGiftPackage = 74,

	/// <summary>
	/// Implicit after 74, so this is 75, followed by UI_Count at 76 and UI_NONE at 77; UI_Count is
	/// one past the highest screen, not the number of screens.
	/// </summary>
	UI_USA_facebook,

    UI_Count,

    UI_NONE,
    /// <summary>
    /// An alias with the same value 77, so a comparison against either name gives the same result.
    /// </summary>
    No_UI = UI_NONE,
};

public enum GUIDE_TYPE
{
    GT_STORY = 0,
    GT_TECH = 1,
    GT_BUZHEN = 2,
    GT_RESTRAINT = 3,
    GT_BUDUI = 4,
    GT_SKILL = 5,
    GT_RES_PROD = 6,
    GT_PLUNDER = 7,
    GT_BUDUI2 = 8,
    GT_WEAPON = 9,
    GT_ADVANCE = 10,
    GT_SiShengShi = 11,
    GT_UPGRADE = 12,
    /// <summary>
    /// Count 13 is one past GT_UPGRADE and has no matching GuideType member.
    /// </summary>
    Count = 13,
};

/// <summary> The guide types under the names the guide screens use. </summary>
public enum GuideType
{
    /// <summary>
    /// Each member takes its number from GUIDE_TYPE, so a cast between the two enums keeps the
    /// value, and changing a GUIDE_TYPE number moves the matching GuideType with it.
    /// </summary>
    GuideType_Story = GUIDE_TYPE.GT_STORY,
    GuideType_Technology = GUIDE_TYPE.GT_TECH,
    GuideType_BuZhen = GUIDE_TYPE.GT_BUZHEN,
    GuideType_Restraint = GUIDE_TYPE.GT_RESTRAINT,
    GuideType_Budui = GUIDE_TYPE.GT_BUDUI,
    GuideType_ActiveSkill = GUIDE_TYPE.GT_SKILL,
    GuideType_ResProd = GUIDE_TYPE.GT_RES_PROD,
    GuideType_Plunder = GUIDE_TYPE.GT_PLUNDER,
    /// <summary>
    /// GuideType_BuZhen2 takes GT_BUDUI2's value, 8.
    /// </summary>
    GuideType_BuZhen2 = GUIDE_TYPE.GT_BUDUI2,
    GuideType_Weapon = GUIDE_TYPE.GT_WEAPON,
    GuideType_Advance = GUIDE_TYPE.GT_ADVANCE,
    GuideType_SiShengShi = GUIDE_TYPE.GT_SiShengShi,
    GuideType_Upgrade = GUIDE_TYPE.GT_UPGRADE,
}

/// <summary> 资源 </summary>
public enum EResItemType
{
    /// <summary>
    /// RIT_None is 9 and sits among the real kinds, so RIT_LadderTower at 10 lies above the None
    /// marker.
    /// </summary>
    RIT_ResProduce = 0,
    RIT_Decompose = 1,
    RIT_LevelByCardSoul = 2,
    RIT_LevelByWarrior = 3,
    RIT_Lottery = 4,
    RIT_Challenge = 5,
    RIT_Hero = 6,
    RIT_Mall = 7,
    RIT_Activity = 8,
    RIT_None = 9,
    RIT_LadderTower = 10,
};

public enum EResPageType
{
    RPT_Card = 0,
    RPT_CardSoul = 1,
    RPT_Tech = 2,
    /// <summary>
    /// RPT_None 3 follows the three page kinds.
    /// </summary>
    RPT_None = 3,
};

public enum EResEventType
{
    RET_None = 0,
    RET_Bad = 1,
    RET_Good = 2,
};

public enum EResEventDetailType
{
    REDT_None = 0,
    /// <summary>
    /// Bad variants are odd and Good variants even, so value % 2 tells them apart; REDT_Good_Wuli 4
    /// gives 0, REDT_Bad_Wuli 3 gives 1.
    /// </summary>
    REDT_Bad_Zhili = 1,
    REDT_Good_Zhili = 2,
    REDT_Bad_Wuli = 3,
    REDT_Good_Wuli = 4,
};


/// <summary> 卡牌方框资源 </summary>
public enum EResIconType
{
    EBI_Small = 0,
    EBI_Big = 1,
    EBI_Holiday = 2,
    /// <summary>
    /// ERI_Border jumps to 10, leaving 3 to 9 unnamed.
    /// </summary>
    ERI_Border = 10,
};


public enum ETroopRoles
{
    /// <summary>
    /// TR_None 0 is the value a new ETroopRoles field starts with.
    /// </summary>
    TR_None = 0,
    TR_Chief = 1,
    TR_Forward = 2,
    TR_Counsellor = 3,
    TR_Maid = 4,
    TR_Assistant = 5,
    TR_MagicWeapon = 6,
};


public enum ERewardType
{
    /// <summary>
    /// Values run 0 to 41 in order; RT_GuildWar_Ticket jumps to 100, leaving 42 to 99 unnamed.
    /// </summary>
    RT_None = 0,
    RT_Card = 1,
    RT_CardSoul = 2,
    RT_Junling = 3,
    RT_Stars = 4,
    RT_Money = 5,
    RT_LotCardCount = 6,
    RT_UnlockLevel = 7,
    RT_OpenUI = 8,
    RT_OpenResProduct = 9,
    RT_UnlockLimit = 10,
    RT_LimitTroopCount = 11,
    RT_LimitCardUpgrade = 12,	//老武将经验
    RT_GodValue = 13,
    RT_TechPower = 14,
    RT_ShowBattle = 15,
    RT_DragonStone = 16,
    RT_TigerStone = 17,
    RT_Rosefinch = 18,
    RT_Redtortoise = 19,
    RT_FriendValue = 20,
    RT_ChallengeCount = 21,
    RT_ArenaCount = 22,
    RT_SmritiReel = 23,
    RT_LotTicket = 24,
    RT_LuckPoint = 25,
    RT_GoldCoin = 26,
    RT_SilverCoin = 27,
    RT_Jade = 28,
    RT_Blood = 29,
    RT_ChallengeItems = 30,
    RT_Weapon = 31,//兵和经验值
    RT_WeaponItem = 32,//兵道具
    RT_SilverKey = 33,
    RT_GoldKey = 34,
    RT_GuildContribution = 35,
    RT_Renown = 36,
    RT_FriendValue_KK = 37,
    RT_Hammer = 38,  //锤子
    RT_Gear = 39,	//工程齿轮
    RT_CardTransferdBlood = 40,	//可转化武将信息
    RT_TodayHammerBeatCount = 41, //今日敲击次数
    RT_GuildWar_Ticket = 100,
};

public enum EPassiveSkill
{
    /// <summary>
    /// ES_None is -1, so default(EPassiveSkill) is ES_FanQiang at 0, not ES_None.
    /// </summary>
    ES_None = -1,

    ES_FanQiang = 0,
	/// <summary>
	/// Implicit values follow 0: ES_FanGong 1, ES_FanQi 2, then ES_SheShen 3 through ES_ShenSuan 6.
	/// </summary>
	ES_FanGong,
	ES_FanQi,

	ES_SheShen,
	ES_JinShen,
	ES_Meili,
	ES_ShenSuan,
	/// <summary>
	/// The jump to 9 leaves 7 and 8 unnamed; ES_YongWu through ES_Haodou follow as 10 to 19.
	/// </summary>
	ES_JianRen = 9,
	ES_YongWu,
	ES_ZhiMou,
	ES_XiongShi,
	ES_WuXia,
	ES_ShenSu,
	ES_Shenyou,
	ES_Chidun,
	ES_Baoji,
	ES_Shipo,
	ES_Haodou,

    /// <summary>
    /// A second block starts at 1001, so ES_Pojia through ES_Chuantou are 1002 to 1006.
    /// </summary>
    ES_Hujia = 1001,
    ES_Pojia,
    ES_Kangxing,
    ES_Pofa,
    ES_Tiebi,
    ES_Chuantou,

    /// <summary>
    /// ES_Count is 1007, one past ES_Chuantou, and does not equal the number of skills.
    /// </summary>
    ES_Count,
	
};

public enum ESelectMode
{
    SM_Single = 0,
    SM_Multi
};

public enum ESelectSortType
{
	SST_Quality = 0,
	SST_Country,
	SST_Militype,
	/// <summary>
	/// SST_None is 3, after the three real sort keys.
	/// </summary>
	SST_None,
};

public enum ESeasonType
{
	/// <summary>
	/// Starts at 1, so EST_LastSeason is 2 and 0 has no name.
	/// </summary>
	EST_ThisSeason = 1,
	EST_LastSeason
};

public enum ETmpShopError
{
    ETSE_None = 0,
    ETSE_UnExistNum = -1,
    ETSE_GotNum = -2,
    /// <summary>
    /// ETSE_Count aliases ETSE_UnExistNum, so both are -1.
    /// </summary>
    ETSE_Count = ETSE_UnExistNum
};

public enum ESdkInviteReward
{
    SIR_Share = 0,
    SIR_Invite = 1
}

public enum EUrlMethodType
{
	/// <summary>
	/// Both URL enums reserve 0 for None and number the real entries from 1 with no gaps.
	/// </summary>
	EUMT_None = 0,
	EUMT_GETTEANINFO = 1,
	EUMT_GETWINNERINFO = 2,
	EUMT_GETBETHISTORY = 3,
	EUMT_GETNOTES = 4,
	EUMT_GETBRECORDS = 5,
	EUMT_GETCHALLTIMES = 6,
	EUMT_GETTROOP = 7,
	EUMT_GETTEAMPRICE = 8,
	EUMT_GETBRECORD = 9,
	EUMT_GETBRECORDABS = 10,
	EUMT_GETTROOPINFO = 11 	
};

public enum EUrlParamType
{
	EUPT_None = 0,
	EUPT_Serverid = 1,
	EUPT_Groupid = 2,
	EUPT_Method = 3,
	EUPT_Roundid = 4,
	EUPT_Playerid= 5,
	EUPT_Teamid = 6,
	EUPT_FromTeamid = 7,
	EUPT_ToTeamid = 8,
	EUPT_Seasonid = 9,
	EUPT_Battleid = 10,
	EUPT_BattleType = 11
}

//英雄分类
public enum EUncommonType
{
	/// <summary>
	/// Values 1 and 5 are unnamed.
	/// </summary>
	EUT_Normal = 0,	//正常 
	EUT_JueXing = 2,	//2对应的是到达突破上限的英雄 
	EUT_DuoTian = 3,	// 夺天类型
	EUT_Fushang = 4,  //伏尚 
	EUT_Holiday = 6,	//节日类型	
};

// 武器品质
enum EWeaponQuality
{
	/// <summary>
	/// Declared with no access modifier, so this enum and the next two are internal; qualities rise
	/// from 1, with 0 as undefined.
	/// </summary>
	EW_NoDefined = 0,
	EW_White = 1,   // 白色
	EW_Black = 2,   // 黑色
	EW_Silver = 3,  // 银
	EW_Gold = 4,	// 金
	EW_Diamond = 5, // 钻石
};

enum ESMaketType
{
	/// <summary>
	/// Starts at 1, so 0 has no name.
	/// </summary>
	ESMT_Stone = 1,
	ESMT_Guild = 2,
	ESMT_Dispatch = 3
}

// 排名信息
enum ERankType
{
	/// <summary>
	/// The values are out of order: Zhanli 100, Consume 1, Plunder 0, so default(ERankType) is
	/// ERT_Plunder.
	/// </summary>
	ERT_Zhanli = 100  ,
	ERT_Consume = 1   ,
	ERT_Plunder = 0    
}

public enum EGuideState
{
    Preview = 0,
    Guiding = 1,
    Over = 2,
};

public enum EGuildType
{
    /// <summary>
    /// EGT_COUNT is 2, one past EGT_BLUE.
    /// </summary>
    EGT_RED = 0,
    EGT_BLUE,
    EGT_COUNT
};

public enum EGuildWarriorStateType
{
    /// <summary>
    /// Implicit values 0 to 4 with Idle first, so a zeroed field reads as EGWST_Idle.
    /// </summary>
    EGWST_Idle,
    EGWST_Move, //前往点
    EGWST_Battle_Field, //战斗 屠村
    EGWST_Battle_City,   //战斗 城战
    EGWST_Dead //死亡

};

public enum EGuildWarriorSubStateType
{
   EGWSST_Battle_City_Prepare,   //matrix 移动到城内
   EGWSST_Battle_City_Find,      //寻找目标
   EGWSST_Battle_City_Attack,   //攻击城门


};

public enum EReservedData32Type
{
	RDT32_Zhanli_Max			= 0,		//历史最高战力
	RDT32_Indentify_Flag	= 1,		//是否实名注册
	RDT32_Evalute_Flag		= 2,		//评定次数
	RDT32_Invite_Flag		= 3,//对方的推荐码
	RDT32_Challenge_Toggle_Flag = 4	//挑战评价
}

public enum EReservedData64Type
{
	RDT64_Logout_Time = 0,
	RDT64_EnterGame_Time = 1,
	RDT64_AttendYellowBattle_Time_And_Count = 2
};

internal enum ELimitIndex
{
    /// <summary>
    /// LI_Begin is 1, so no named limit uses index 0, and LI_Troop aliases LI_Begin.
    /// </summary>
    LI_Begin = 1,
    LI_Troop = LI_Begin,	//阵型
    /// <summary>
    /// Implicit values count up from 1: LI_Tech 2 through LI_WeaponUpgrade 26, which makes LI_Count
    /// 27, one past the last limit and one more than their number.
    /// </summary>
    LI_Tech,	//科技
    LI_Manor,	//城池资源
    LI_Card,	//武将
    LI_PVP,		//演武
    LI_CardUpgrade,    //武将升级
    LI_CardDecompose,  //武将分解
    LI_CardLottery,    //武将抽取
    LI_BossBattle,		//天命
    LI_Attendant,		//侍魂
    LI_Welfare,			//全勤奖励
    LI_Hero,			//炼狱天象
    LI_Advance,			//武将升阶
    LI_Friend,			//好友
    LI_Mail,			//邮件
    LI_Arena,			//竞技场
    LI_Stone,			//锦囊
    LI_Smriti,			//珍藏
    LI_Chat,		    //聊天
    LI_AdvStar,			//武将升星
    LI_Weapon,			//兵
    LI_Guild,			//战盟
    LI_Dispatch,		//派遣，兼职
    LI_KakaoRank,		//KAKAO排名
	LI_Robot,			//机器人
	LI_WeaponUpgrade,	//兵器升级
    LI_Count,

    /// <summary>
    /// LI_Count_Max 40 leaves 27 to 39 free below it.
    /// </summary>
    LI_Count_Max = 40,

    /// <summary>
    /// The second block is offset from 1000; 1008 is skipped, and LI_WildIndex_End 1010 is one past
    /// LI_GiftPackage at 1009.
    /// </summary>
    LI_WildIndex_Begin = 1000,
    LI_Harmonious = LI_WildIndex_Begin + 0,	//和谐
    LI_CDKey = LI_WildIndex_Begin + 1,	//CDKEY
    LI_Invit = LI_WildIndex_Begin + 2,	//邀请码	
    LI_Goods = LI_WildIndex_Begin + 3,	//商城
    LI_ChangeName = LI_WildIndex_Begin + 4,	//改名
    LI_PauseBattle = LI_WildIndex_Begin + 5,// 暂停战斗按钮
    LI_Toplist = LI_WildIndex_Begin + 6,	//排行榜
    LI_FacebookInvite = LI_WildIndex_Begin + 7, //facebook邀请
    LI_GiftPackage = LI_WildIndex_Begin + 9, //礼包
    LI_WildIndex_End = LI_WildIndex_Begin + 10

}

internal enum ELimitIntIndex
{
	LII_TroopCount = 0,//阵型编队数量
	LII_CardUpgrade = 1 //武将等级上限
}

public enum ERewardSourceType
{
    /// <summary>
    /// Implicit values 0 to 24 run from RST_Normal to RST_Shop.
    /// </summary>
    RST_Normal = 0,
    RST_Task,
    RST_Adventure,
    RST_ResProduce,
    RST_Tech,
    RST_TuituBox,	//推图奖励
    RST_CardDec,    //武将分解
    RST_Mail,	//邮件
    RST_Friend,	//好友
    RST_GM,		//GM
    RST_Arena,	//竞技场
    RST_Lottery_Stone,	//抽卡
    RST_ExtraReward,	//额外奖励
    RST_AdvStar,		//武将升星
    RST_Challenge,		//炼狱
    RST_MagicWeapon,	//秘宝
    RST_SMarket,		//寻宝
    RST_Guild,			//战盟
    RST_TeamCup,		//占星术
    RST_Accredit,		//委托
    RST_Lottery_Card,	//抽武将
    RST_ROBOT_CARD_TRANSFER, //智能机器人武将转换
    RST_ROBOT_HAMMER_BEAT,  //智能机器人锤击宝箱
    RST_Challenge_Repeat, //炼狱重复挑战
    RST_Shop,			//商店
    /// <summary>
    /// The jump to 29 leaves 25 to 28 unnamed; RST_Evaluate is then 30, and the explicit 31 below
    /// matches what implicit numbering would give.
    /// </summary>
    RST_GIFT_PACKAGE = 29,//礼包兑换 
    RST_Evaluate,			//评价奖励
	RST_FacebookReward = 31, //Facebook奖励
};

public enum ETrigerType
{
    /// <summary>
    /// Starts at 1, so 0 is no trigger.
    /// </summary>
    TT_Time = 1,	//时间
    TT_Force = 2,	//等级
    TT_Card = 3,	//卡牌
    TT_Task = 4,	//任务结束
};

public enum ETaskDialogTrigerType
{
/// <summary>
/// Implicit values 0 to 5, from TDT_Location to TDT_BattleLose.
/// </summary>
TDT_Location = 0,
TDT_BuzhenUI,
TDT_BattleBegin,
TDT_BattleMid,
TDT_BattleWin,
TDT_BattleLose
}
public enum EStoneDesc
{
    SD_MaxLevel = 6,
    SD_MaxStar = 4
}

internal enum EStoreTabIndex
{
	ESTI_Diamond = 0,
	ESTI_Energy = 1,
	ESTI_CardSoul = 2,
	ESTI_TechPower = 3,
	ESTI_Gear = 4,
	ESTI_RedeemKey = 5,
}

public enum EUseType
{
	EUT_CardSoul = 0,
	EUT_Diamond = 1,
}

public enum EShopCardStatus
{
    SCS_None = 0,
    SCS_CannotGet,
    SCS_CanGet,
    SCS_HaveGot,
    SCS_Count
}

public enum ELocationType{
    LT_LoginScene = 0,
    LT_CityScene = 1,
    LT_BattleScene = 2
}

public enum EMiliType
{
    MT_QiangBing = 0,
    MT_GongBing,
    MT_QiBing,
    /// <summary>
    /// MT_Count is 3, one past MT_QiBing.
    /// </summary>
    MT_Count
}

public enum EZhanfa
{
    /// <summary>
    /// Each troop type owns a band of tactic values, with Min and Max aliasing its first and last
    /// member, so v belongs to the type when Min &lt;= v &lt;= Max; the Qiang band is 0 to 1.
    /// </summary>
    ZF_Qiang_Min = ZF_Qiang_Putong,
    ZF_Qiang_Putong = 0,
    ZF_Qiang_Changqiang,
    ZF_Qiang_Max = ZF_Qiang_Changqiang,

    ZF_Gong_Min = ZF_Gong_Putong,
    /// <summary>
    /// ZF_Gong_Putong is 2 and ZF_Gong_Yuanshe 3, so the Gong band is 2 to 3.
    /// </summary>
    ZF_Gong_Putong = 2,
    ZF_Gong_Yuanshe,
    ZF_Gong_Max = ZF_Gong_Yuanshe,

    ZF_Qi_Min = ZF_Qi_Putong,
    /// <summary>
    /// The Qi band is 4 to 7: Tuji 5, Tuji_Zuo 6, Tuji_You 7; a value of 5 falls only in this band.
    /// </summary>
    ZF_Qi_Putong = 4,
    ZF_Qi_Tuji,
    ZF_Qi_Tuji_Zuo,
    ZF_Qi_Tuji_You,
    ZF_Qi_Max = ZF_Qi_Tuji_You
}

public enum EPosition
{
    /// <summary>
    /// Each position is its own bit, with None at 0x1 rather than 0, so Front | Left = 0x22 and a
    /// value of zero names no position.
    /// </summary>
    None = 0x1,
    Front = 0x2,
    Back = 0x4,
    Up = 0x8,
    Down = 0x10,
    Left = 0x20,
    Right = 0x40
}

internal enum EMsgState
{
    EMS_OnSelect = 0,
    EMS_NewMsg = 1,
    EMS_Nothing = 2
}

public enum ESide
{
    SIDE_Red = 0,
    /// <summary>
    /// S_Red aliases SIDE_Red at 0; SIDE_Count 3 is one past SIDE_Neutral.
    /// </summary>
    S_Red = SIDE_Red,
    SIDE_Blue = 1,
    SIDE_Neutral = 2,
    SIDE_Count = 3
}

public enum EPayMode
{
    /// <summary>
    /// Shares 0 to 2 with EPayType, so a cast keeps those meanings; PM_MoneyAndCardSoul 3 has no
    /// EPayType name.
    /// </summary>
    PM_Money = 0,
    PM_CardSoul = 1,
    PM_MoneyOrCardSoul = 2,
    PM_MoneyAndCardSoul = 3
}

public enum ELotStoneResMsgType{
     ESRMT_None = 0,
     ESRMT_Result = 1,
     ESRMT_Reward = 2
}

public enum EPayType
{
    PT_Money = 0,
    PT_CardSoul = 1,
    PT_MoneyOrCardSoul = 2
}

public enum ELotPanelFX
{
    ELPFX_None = 0,
    ELPFX_Lottery = 1,
    ELPFX_EnterLuck = 2,
    ELPFX_Multi =3,
    ELPFX_GoldPoint = 4,
    ELPFX_SilverPoint = 5,
    ELPFX_LuckButton = 6,
}

public enum ELotPanelSound
{
    ELPS_None = 0,
    ELPS_First = 1,
    ELPS_Second = 2,
    ELPS_Luck = 3,
    ELPS_MultiLot = 4,
}

public enum ELotStoneMultiNum
{
    ESMN_None = 0,
    /// <summary>
    /// The values are the multipliers themselves, 1 and 5, not sequential indices.
    /// </summary>
    ESMN_OneMulti = 1,
    ESMN_FiveMulti = 5,
}

public enum ELotStoneMsgType
{
    ESMT_None = 0,
    ESMT_Lottery = 1,
    ESMT_Reward = 2,
    ESMT_Luck = 3
}

public enum ELotTypeState
{
    ELTS_Close = 0,
    ELTS_Open = 1
}

public enum ENation
{
    /// <summary>
    /// Starts at 1, so default(ENation) is 0, which has no name.
    /// </summary>
    N_Wei = 1,
    N_Shu = 2,
    N_Wu = 3,
    N_Other = 4
}

public enum ERobotNum
{
    ERN_Max = 15,
}

internal enum ENpcFunction
{
    /// <summary>
    /// Implicit values follow 1: ENF_Rank 2 and ENF_Robot 3.
    /// </summary>
    ENF_Shop = 1,
    ENF_Rank,
    ENF_Robot
};

public enum EViewType
{
    EVT_None = 0,
    EVT_Normal,
    EVT_Global,
    EVT_Detail
}

internal enum EGuildWarState
{
    /// <summary>
    /// The ES_ prefix is also used in EPassiveSkill, but each enum is its own scope, so the names
    /// do not clash.
    /// </summary>
    ES_Bid = 0,                                          
    ES_Deploy = 1,                                  
    ES_Battle = 2,                                     
    ES_Idle = 3,                                        
    ES_Peace = 4                                       
}

internal enum EGuildWarOpenState
{
    EGWOS_CLOSE = 0,
    EGWOS_OPEN = 1
}

internal enum EGuildTechType
{
    GUILD_TECH_RESOURCE_PRODUCE = 0,
    GUILD_TECH_PLUNDER = 1,
    GUILD_TECH_CARD_DEC = 2,
    GUILD_TECH_JUNLING = 3
}
internal enum EGuildTitleType
{
    GUILD_TITLE_COMMON = 0,
    GUILD_TITLE_VICE_MASTER = 1,
    GUILD_TITLE_MASTER = 2
}
internal enum EGuildActivityType
{
    GUILD_ACTIVITY_NULL = 0,
    GUILD_ACTIVITY_HUANGJINRUQIN = 1,
    GUILD_ACTIVITY_JUBAOPEN = 2
}

internal enum EGuildChangeViceMasterTitleType
{
    CHANGE_UP_TO_VICE_MASTER = 0,
    CHANGE_DOWN_FROM_VICE_MASTER = 1,
    CHANGE_UP_FROM_VICE_MASTER = 2,	
    /// <summary>
    /// MAX is 3, one past the three change kinds.
    /// </summary>
    MAX
}

/// <summary>
/// 战盟新闻类型
/// </summary>
internal enum EGuildNewsType
{
    GUILD_NEWS_MEMBER_DONATE = 0,
    GUILD_NEWS_GUILD_UPGRADE = 1,
    GUILD_NEWS_RANK_IMPROVE = 2,
    GUILD_NEWS_BE_VICE_MASTER = 3,
	GUILD_NEWS_HUANGJIN_RANK = 4,
}

internal enum EGuildContentType
{
    EGCT_Notice = 0,
    EGCT_Desc = 1
}

public enum EPanelNum
{
 EPN_One = 1,
 EPN_Two = 2
}


public enum ESkillPriority
{
    PRIORITY_WARRIOR_COUNT = 3,
    PRIORITY_LEVEL_COUNT = 5
}

public enum ESkillTypeBit
{
    /// <summary>
    /// STB_None 0 is the empty mask; the others are single bits, so a skill that both cures and
    /// damages is 0x4 | 0x8 = 0xC.
    /// </summary>
    STB_None = 0x0,
    STB_Strenthen = 0x1,
    STB_Weaken = 0x2,
    STB_Cure = 0x4,
    STB_Damage = 0x8
}

public enum ESkillUIEffectType
{
    /// <summary>
    /// SUI_Count 4 is one past SUI_Other.
    /// </summary>
    SUI_NoramlAttack = 0,
    SUI_SpecialAttack = 1,
    SUI_Skill = 2,
    SUI_Other = 3,
    SUI_Count = 4,
}

public enum ETuituRewardStatus
{
    /// <summary>
    /// Same numbering as EShopCardStatus, None 0 through Count 4, so a cast between them keeps the
    /// meaning.
    /// </summary>
    TRS_None = 0,
    TRS_CannotGet = 1,
    TRS_CanGet = 2,
    TRS_HaveGot = 3,
    TRS_Count = 4
}

public enum EMagicWeaponUpgradeType
{
	MW_Upgrade_normal =  0,	//普通TAB
	NW_Upgrade_vip1 = 1		//vip1TAB
}

internal enum ELotterWeaponType
{
	ELW_None = 0,
	/// <summary>
	/// ELW_Count 3 is one past ELW_Ten.
	/// </summary>
	ELW_One	 = 1,
	ELW_Ten  = 2,
	ELW_Count = 3,
}

internal enum LoginType
{
	ELT_Normal = 0,
	ELT_Reconnection = 1,
	ELT_AutoReconnection = 2
}

public enum EShopGoodsType
{
	/// <summary>
	/// 4 is unnamed, and SGT_Count 7 is one past SGT_Gear.
	/// </summary>
	SGT_None = 0,
	SGT_Tech = 1,
	SGT_Junling = 2,
	SGT_CardSoul = 3,
    SGT_Redeem = 5,
	SGT_Gear = 6,
	SGT_Count = 7,
}

public enum EShopRewardType
{
    SRT_None = 0,
    SRT_CardList = 1,
    SRT_FreeCard = 2,
    SRT_Count = 3,
}

public enum FinderLimit
{
    /// <summary>
    /// INVALID_PATH_VALUE and INVALID_ARCH_VALUE share 10000, so the two compare equal, and
    /// Enum.ToString on that value may return either name.
    /// </summary>
    MAX_VERTEX_NUM = 15,
    INVALID_PATH_VALUE = 10000,
    INVALID_ARCH_VALUE = 10000,
}

internal enum GuildError
{
    /// <summary>
    /// Codes 1 to 36 mix refusals with outcomes named SUCCESS (15, 18, 19, 21, 26, 29, 33), so a
    /// nonzero code alone does not mean failure; 0 has no name.
    /// </summary>
    APPLIED_GUILD_NOT_EXIST = 1,
    APPLIED_GUILD_FULL = 2,
    APPLIED_GUILD_ALREADY = 3,
    APPLICANT_ALREADY_PASSED = 4,
    APPLICANT_ALREADY_PASSED_OTHER = 5,
    APPLICANT_ALREADY_NOT_APPLIED = 6,
    VISITING_PLAYER_NOT_SELF_GUILD = 7,
    VISITING_PLAYER_MAX = 8,
    VISITED_PLAYER_MAX = 9,
    PLAYER_NOT_SELF_GUILD = 10,
    KICK_PLAYER_NOT_ALLOWED = 11,
    OP_VICE_MASTER_NOT_ALLOWED = 12,
    DONATE_NOT_PASS_MIN_JOIN_TIME = 13,
    DONATE_ALREADY_TODAY = 14,
    APPLICANT_PASSED_SUCCESS = 15,
    VISITED_PLAYER_NOT_ACTIVE = 16,
    VISITED_PLAYER_NOTIFIED = 17,
    KICK_PLAYER_SUCCESS = 18,
    INVEST_JUBAOPEN_SUCCESS = 19,
    INVEST_JUBAOPEN_ALREADY = 20,
    JUBAOPEN_REWARD_SUCCESS = 21,
    JUBAOPEN_REWARD_ALREADY = 22,
    APPLIED_GUILD_NOT_ACTIVE = 23,
    APPLY_NOT_PASS_MIN_JOIN_TIME = 24,
    GUILD_ALREADY_MAX_VICE_COUNT = 25,
    PLAYER_KICKED_SUCCESS = 26,
    CAN_NOT_UP_AS_NOT_COMM = 27,
    CAN_NOT_DOWN_AS_NOT_VICE = 28,
    REFUSE_ALL_APPLICANTS_SUCCESS = 29,
    DOWN_TODAY_VICE_MASTER = 30,
    TRANS_TODAY_MASTER = 31,
    CREATE_GUILD_EXIST_NAME = 32,
    APPLIED_PASSED_SUCCESS = 33,
    APPLYED_MAX_GUILDS = 34,
    ALREADY_HAS_GUILD = 35,
    GUILD_MEMBER_FULL = 36,
}

internal enum GuildNewsMsgType
{
    /// <summary>
    /// Repeats EGuildNewsType's 0 to 4 with the same names and values and adds 5 to 8, so casting
    /// an EGuildNewsType to this enum keeps its meaning.
    /// </summary>
    GUILD_NEWS_MEMBER_DONATE = 0,
    GUILD_NEWS_GUILD_UPGRADE = 1,
    GUILD_NEWS_RANK_IMPROVE = 2,
    GUILD_NEWS_BE_VICE_MASTER = 3,
    GUILD_NEWS_HUANGJIN_RANK = 4,
    GUILD_NEWS_GUILD_WAR_STATE = 5,
    GUILD_NEWS_ENTRY_DONATE = 6,
    GUILD_NEWS_ENTRY_JUBAOPEN = 7,
    GUILD_NEWS_GUILD_WAR_ENTRY_RETURN = 8,
};

/// <summary> Title bar kinds (UITitle.SetTitleType): 0 card soul and diamond, 1 jade, 2 blood, 3 smriti reel. </summary>
public enum TitleType
{
    SmritiCard = 3,
}
public enum ETitleType
{
    TT_Common_NormalCard = 0,
    TT_Common_FuCard = 1,
}
public enum cs_confirm_window_type
{
    /// <summary>
    /// 1 is unnamed between the two window kinds.
    /// </summary>
    CONFIRM_WINDOW_CARD_BROWSE = 0,
    CONFIRM_WINDOW_DECOMPOSE_CARD = 2,
}
public enum ETitleButtonType
{
    TBT_NORMAL,
    TBT_RETURN,
}
