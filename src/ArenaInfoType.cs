public enum ArenaInfoType
{
    /// <summary>
    /// Numbering starts at 1, so AIT_Max is 11.
    /// </summary>
    AIT_Streak = 1, // 连胜次数
    AIT_Total_Win, // 累计胜利次数
    AIT_Win_Terminate, // 击败终结英雄
    AIT_Total_Level_Up, // 累计提升段位
    AIT_Battle_Level_Up, // 单场提升段位
    AIT_Total_Rank_Up, // 累计提升名次

    AIT_Normal_Win_Info, // 同将级胜场信息
    AIT_Normal_Lose_Info, // 同将级败场信息
    AIT_Top_Win_Info, // 越将级胜场信息
    AIT_Top_Lose_Info, // 越将级败场信息
    AIT_Max // 信息结束
}
