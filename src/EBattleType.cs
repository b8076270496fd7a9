/// <summary>
/// Battle types numbered 0 to 11, with EBT_Count as 12 after them.
/// </summary>
public enum EBattleType
{
    EBT_None,
    EBT_PVP,
    EBT_PVE,
    EBT_Activity,
    EBT_Arena_PVP,
    EBT_Arena_PVE,
    EBT_Casual_Fight,
    EBT_Challenge,
    EBT_Competitor,
    EBT_CupTeam,
    EBT_Kakao,
    EBT_Guild,
    EBT_Count,
}
