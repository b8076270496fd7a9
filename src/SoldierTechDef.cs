/// <summary>Counts of the soldier tech: soldier types, and tech items per soldier level.</summary>
public static class SoldierTechDef
{
    public const int SOLDIER_COUNT = (int)EMiliType.MT_Count;
    public const int TECH_COUNT = 4;
    public const int TECH_MAX_LEVEL = 4;
}
