/// <summary>The guide types (GUIDE_TYPE bits of the guide data) that the formation screen shows.</summary>
public static class GuideDataIndex
{
    public const int GDI_BuZhen = (int)GUIDE_TYPE.GT_BUZHEN;
    public const int GDI_BattleResult = (int)GUIDE_TYPE.GT_RESTRAINT;
    public const int GDI_ClickFight = (int)GUIDE_TYPE.GT_BUDUI2;
}
