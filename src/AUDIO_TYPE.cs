public enum AUDIO_TYPE
{
    AT_SCENE_BGM,//场景音乐
    AT_OPEN_UI,//打开界面
    AT_UI_OPEN_CLOSE,//界面开关
    AT_UI_WIDGET,//界面控件
    AT_DELAY,//延时播放
    AT_UI_BGM,//界面背景音乐
    AT_UI_SPEECH,//UI语音
    AT_NPC,//NPC
    AT_CARD,//名将
    AT_ArenaMain,//竞技场主界面
    AT_ArenaLevelUp,//竞技场提升段位
    AT_ArenaAdv,//竞技场推进
    AT_LotteryStone,//宝石抽卡
    AT_Weather,//天气（目前只有下雨）
    AT_Login, //进入游戏播放
    AT_Use_Once, //扫荡

    AT_Weapon,
    AT_Guild,
    AT_Event,
    AT_Dispatch,
    AT_Encourage, //鼓舞
    AT_GuildWar,  //军团战
    AT_Smriti,      //回忆
    AT_GuildWar_Fire, //军团战火焰
    /// <summary>
    /// Counts the members above it (24). New members go above it to keep that true.
    /// </summary>
    AT_AUDIO_COUNT,
}
