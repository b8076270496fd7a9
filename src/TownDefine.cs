public enum EActivityGoldCardBattleMode
{
    BM_Easy,
    BM_Medium,
    BM_Hard,
}

//遇连环随机卡牌的消息
public enum EActivityGoldCardMsgType
{
    GMT_DataReq,
    GMT_Select,     //连环消息选择卡牌上阵
    GMT_Buzhen,     //消耗布阵
    GMT_Fight,      //战斗
    /// <summary>
    /// GMT_Result is fixed at 5, so 4 is unused after GMT_Fight (3).
    /// </summary>
    GMT_Result = 5, //结果
}



//遇捉妖消息
public enum EActivityYellowBattleMsgType
{                        
    YBMT_None,
    YBMT_Level,
    YBMT_Fight,      //战斗
    YBMT_Buy,       //购买赠送
    YBMT_Drop,       //掉落
    YBMT_Fatigue,    //疲劳

    YBMT_Baseinfo,
    YBMT_Playerinfo,   
    YBMT_Notice,
    YBMT_ActivityOver,
    YBMT_Count,
}

//遇捉妖不同级别的npc
public enum EActivityYellowBattleNPC
{
    YBNPC_None,
    YBNPC_Zhangmancheng,
    YBNPC_Zhangliang,
    YBNPC_Zhangbao,
    YBNPC_Zhangjiao,
    /// <summary>
    /// YBNPC_NormalStart is 5, after the four named NPCs, and YBNPC_MAX is 6.
    /// </summary>
    YBNPC_NormalStart,
    YBNPC_MAX,
}

//角色界面消息
public enum EBattleGuideType
{
    BGT_CardSoul,       //升级语句
    BGT_TechPower,      //科技研究
    BGT_FreeCard,       //免费卡
    BGT_Retinue,        //随从
    BGT_Warrior,        //上阵
    BGT_Strategy,       //强化
    BGT_AdvStar,        //晋升
    BGT_Count
}
