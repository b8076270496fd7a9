/*
 * Declares event key strings and static logging entry points grouped by game area: player, fief,
 * level, card, tech and friends. Each group's methods match event keys by their Chinese comments.
 * Every method body is empty, so a call has no effect and reads none of its arguments. The methods
 * do not reference the constants.
 */
using UnityEngine;

namespace OSSLog
{
    /// <summary>
    /// Each constant names one logged statistic, and its doc comment pairs it with a method below,
    /// for example ms_strFieldOpenCount with Fengdi.OpenCount. Being const, the values are copied
    /// into calling code at compile time, so changing one needs callers rebuilt.
    /// </summary>
    public class EVENTID
    {
        ///国士
        public const string ms_strPower = "power";
        ///抢劫
        public const string ms_strRob = "field_rob";
        ///打开格子数
        public const string ms_strFieldOpenCount = "field_opened";
        ///封地等级
        public const string ms_strFieldLevels = "field_levels";
        ///产出兵源
        public const string ms_strFieldHarvest = "field_harvest";
        ///耗费军令
        public const string ms_strEnergyConssume = "miliOrder_conssume";
        ///招将结果
        public const string ms_strGacha = "gacha";
        ///招募魂魄数
        public const string ms_strSoul = "soul";
        ///带出卡牌品质
        public const string ms_strCardQualityInTroops = "cardQuality_inTroops";
        ///有卡牌品质
        public const string ms_strCardQualityInFollowers = "cardQuality_inFollowers";
        ///带出进阶熟练度
        public const string ms_strCardAdvancementInTroops = "cardAdvancement_inTroops";
        ///有进阶熟练度
        public const string ms_strCardAdvancementInFollowers = "cardAdvancement_inFollowers";
        ///科技点数
        public const string ms_strTechPoint = "tech_point";
        ///兵种等级
        public const string ms_strTechLevel = "tech_level";
        ///捐赠军令
        public const string ms_strDonateEnergy = "miliOrder_donate";
        ///好友互动获取友情值
        public const string ms_strRecieveFriendshipPoint = "friendShipPoint_recieve";
    }

    /// <summary>
    /// 玩家
    /// </summary>
    public class Player
    {
        //开始游戏
        public static void GameStart()
        {

        }

        //退出游戏
        public static void GameEnd()
        {

        }

        //账号存档
        public static void SetAccountID()
        {

        }

        /// 国士变化
        public static void PowerUp(int nPower)
        {

        }
    }

    /// <summary>
    /// 封地
    /// </summary>
    public class Fengdi
    {
        /// 抢劫
        public static void Rob()
        {

        }

        /// 打开格子数
        public static void OpenCount(int nCount)
        {

        }

        /// 封地等级
        public static void Levels(int nLevel1, int nLevel2, int nLevel3, int nLevel4, int nLevel5, int nLevel6)
        {

        }

        //产出兵源
        public static void Havest(int nCardSoul)
        {

        }
    }

    /// <summary>
    /// 关卡
    /// </summary>
    public class Level
    {
        /// 关卡类型
        public enum ELevelType : int
        {
            /// <summary>
            /// Explicit values fix the numeric form (normal 0, advanced 1, challenge 2), so an int
            /// cast gives the same code even if members are reordered.
            /// </summary>
            normal = 0,
            advanced = 1,
            challenge = 2,
        }

        //开始战斗
        public static void Start(ELevelType eType, int nLevelID)
        {

        }

        /// 结束战斗
        public static void End(ELevelType eType, int nLevel, bool bWin)
        {

        }

        /// 军令消耗
        public static void EnergyConssume (ELevelType eType, int nConssume)
        {

        }
    }

    /// <summary>
    /// 卡牌
    /// </summary>
    public class Card
    {
        /// 招募
        public static void GachaResult(ECardLotteryType eType, ECardQuality eQuality, int nCardID)
        {

        }

        /// 招募魂魄数
        public static void Soul(int nGet, int nTotal)
        {

        }

        //带出卡牌品质
        public static void CardInTroops(int nGolden, int nSilvery, int nBlack, int nWhite)
        {

        }

        //有卡牌品质
        public static void CardInFollowers(int nGolden, int nSilvery, int nBlack, int nWhite)
        {

        }

        //带出进阶熟练度
        public static void CardAdvancementInTroops(int nAdv1, int nAdv2, int nAdv3, int nAdv4, int nAdv5)
        {

        }

        //有进阶熟练度
        public static void CardAdvancementInFollowers(int[] arrAdvs)
        {

        }
    }

    /// <summary>
    /// 科技
    /// </summary>
    public class Tech
    {
        /// 兵种类型
        public enum EMiliType : int
        {
            /// <summary>
            /// Explicit values fix the numbers: spear 0, archer 1, cavalry 2.
            /// </summary>
            spear = 0,
            archer = 1,
            cavalry = 2,
        }

        ///科技点数
        public static void Points(int nTotal, int nAvailable)
        {

        }

        /// 兵种等级
        public static void UpgradePercent(int nSpearPercent, int nArcherPercent, int nCalvaryPercent)
        {

        }
    }

    /// <summary>
    /// 好友
    /// </summary>
    public class Friends
    {
        /// 捐赠军令
        public static void DonateEnergy()
        {

        }

        /// 互动接收友情值操作
        public static void GetFriendshipPoint(int nPoints)
        {

        }
    }
}
