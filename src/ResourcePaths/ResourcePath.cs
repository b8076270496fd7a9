/*
 * Holds string constants naming NPC prefabs and guild battle camera animations, effects, UI
 * textures and models. They are grouped into one class per asset kind, so callers refer to
 * resources by constant rather than by literal.
 */
using System.Resources;

/// <summary>
/// 定义资源路径中所有的常量
/// </summary>
namespace ResourcePaths
{
    // npc name
	public class NPCName
    {
		/// <summary>
		/// NPC prefab names; all but the portal effect end in _prefab.
		/// </summary>
		public const string NPC_HANXIANDI = "hanxiandi_prefab";
		public const string NPC_ZHANGRANG = "zhangrang_prefab";
        public const string NPC_HETUI = "hetui_prefab";
        public const string NPC_WANGWEIFENG = "wangweifeng_prefab";
        public const string NPC_WANGYUYAN = "wangyuyan_prefab";
        public const string NPC_PORTALFX = "PortalFx";
        public const string NPC_ROBOT = "robot_prefab";
    }

    // 动画路径
    public class AnimationPath
    {
		// 公会战
        public const string GUILD_BATTLE_ANIM_PATH = "Animation/Ghz/"; 
        /// <summary>
        /// Each camera clip comes in a red and a blue variant.
        /// </summary>
        public const string GUILD_BATTLE_START_RED = "Cam_guild_battle_start_red";
        public const string GUILD_BATTLE_START_BLUE = "Cam_guild_battle_start_blue";
        public const string GUILD_TO_GLOBAL_VIEW_RED = "Cam_to_global_view_red";
        public const string GUILD_TO_GLOBAL_VIEW_BLUE = "Cam_to_global_view_blue";
		public const string GUILD_TO_GLOBAL_VIEW2_RED = "Cam_to_global_view2_red";
		public const string GUILD_TO_GLOBAL_VIEW2_BLUE = "Cam_to_global_view2_blue";
    }

    // 特效路径
    public class FXPath
    {
        // 公会战特效路径
		public const string GUILD_BATTLE_FX_PATH = "Effect/Ghz/"; 
        /// <summary>
        /// Effect names without their folder; the folder is kept in GUILD_BATTLE_FX_PATH, which
        /// ends in a slash.
        /// </summary>
        public const string GUILD_BATTLE_START_FX_RED = "fx_cloud_01";
        public const string GUILD_BATTLE_START_FX_BLUE = "fx_cloud_03";
        public const string GUILD_TO_GLOBAL_FX = "fx_cloud_02"; 
        public const string GUILD_SOLDIER_SMOKE_FX = "Fx_RunSmoke_001";
        public const string GUILD_SELECT_FX1 = "Fx_xuanzhong_01"; 
        public const string GUILD_SELECT_FX2 = "Fx_xuanzhong_02";
        public const string GUILD_CHANGE_FX_RED = "Fx_zhanling_Red";
        public const string GUILD_CHANGE_FX_BLUE = "Fx_zhanling_Blue";
        public const string GUILD_FX_ROUND_MY = "Fx_MyRound_001";
        public const string GUILD_FX_MEET_ENEMY = "Fx_yudi_001";
        public const string GUILD_FX_FOCUS = "Fx_jijie_01";
        public const string GUILD_FX_STAY = "Fx_zhucheng_001";

        /// <summary>
        /// The fire effects come in big, mid and small sizes, each with an _01 and an _02 variant,
        /// as the trailing comments pair them.
        /// </summary>
        public const string GUILD_FIRE_FX_CITY_BIG = "FX_CityFire_Big_01";      //郡qingkuang 大
        public const string GUILD_FIRE_FX_VILLAGE_BIG = "FX_CityFire_Big_02";   //城

        public const string GUILD_FIRE_FX_CITY_MID = "FX_CityFire_Mid_01";      //郡qingkuang 中
        public const string GUILD_FIRE_FX_VILLAGE_MID = "FX_CityFire_Mid_02";   //城

        public const string GUILD_FIRE_FX_CITY_SMALL = "FX_CityFire_Small_01";   //郡 清况 小
        public const string GUILD_FIRE_FX_VILLAGE_SMALL = "FX_CityFire_Small_02";    //城

        /// <summary>
        /// A second effect folder with its own names, kept apart from the guild battle effects.
        /// </summary>
        public const string BATTLE_FX_PATH = "Effect/Battle/";
        public const string BATTLE_FX_GUANSHE_ZI = "fx_guanshe_zi";
        public const string BATTLE_FX_QIANGTOU = "fx_qiangtou";
        public const string BATTLE_FX_QIANGJI_ZI = "fx_qiangji_zi";
        public const string BATTLE_FX_QIBING_QIANGTOU = "fx_qibing_qiangtou";
        public const string BATTLE_FX_YINGJI_ZI = "fx_yingji_zi";
        public const string BATTLE_FX_TUJI_ZI = "fx_tuji_zi";
    }

    // UI路径
    public class UIPath
    {
        public const string GUILD_BATTLE_UI_PATH = "";
        /// <summary>
        /// Unlike the effect names, these UI entries are full paths with their folder included.
        /// </summary>
        public const string GUILD_UI_PATH_NAME = "UI/UI_GuildWar_PlayerName_Bar_Prefab";

        public const string GUILD_STATE_ICON_FIGHT = "UI/GuildWar/icon_startfight_tex";
        public const string GUILD_STATE_ICON_MOVE = "UI/GuildWar/icon_walking_tex";
        public const string GUILD_STATE_ICON_DEFANE = "UI/GuildWar/icon_zhushou_tex";
        public const string GUILD_STATE_ICON_FIGHT_CITY = "UI/GuildWar/icon_zhanling_tex";

        public const string GUILD_STATE_START_FIGHT_CITY = "UI/GuildWar/icon_notice01_tex";
        public const string GUILD_STATE_START_MOVE = "UI/GuildWar/icon_notice02_tex";
        public const string GUILD_STATE_START_DEFANE = "UI/GuildWar/icon_notice03_tex";
    }

    // 模型路径
    public class ModelPath
    {
        // 公会战模型路径
        public const string GUILD_BATTLE_MODEL_PATH = "Model/Ghz/";
        /// <summary>
        /// Name of the guide line model, kept apart from its folder GUILD_BATTLE_MODEL_PATH.
        /// </summary>
        public const string GUILD_GUIDELINE = "guide_line";
    }
}
