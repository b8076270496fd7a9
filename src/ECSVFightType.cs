/// <summary>Battle types as the tables name them (the values of EBattleType): story levels, activity pop-ups, boss privileges, PvP and arena.</summary>
public static class ECSVFightType
{
    public const int ECSVFightType_PVPMore = (int)EBattleType.EBT_PVP;
    public const int ECSVFightType_Story = (int)EBattleType.EBT_PVE;
    public const int ECSVFightType_Popup = (int)EBattleType.EBT_Activity;
    public const int ECSVFightType_Arena = (int)EBattleType.EBT_Arena_PVP;
    public const int ECSVFightType_Privilege = (int)EBattleType.EBT_Challenge;
}
