/// <summary>
/// Broadcast kinds with explicit codes grouped by thousands: tech at 1001, cards at 2001 and 2002,
/// up through the arena and top list at 7001 to 7005, then 7101.
/// </summary>
public enum EBroadcastType
{
    EB_Tech = 1001,

    EB_GetGoldCard = 2001,
    EB_CardAdvanced = 2002,

    EB_Challenge = 3001,

    EB_Level = 4001,

    EB_ZhanLi = 5001,
    
    EB_ResProduct_Open = 6001,
    EB_ResProduct_LevelUp = 6002,
    EB_ResProduct_Plunder_Win = 6003,

    EB_Arena_Streak_Win = 7001,
    EB_Arena_Total_Win = 7002,
    EB_Arena_Level_Up = 7003,
    EB_Arena_Total_Level_Up = 7004,
    EB_Toplist_Champion = 7005,

    EB_ROBOT_HAMMER_BEAT = 7101,
}
