/// <summary>Ids of the game functions that SYSInfoSystem.IsOpened tells open: 1 troops, 21 weapons.</summary>
public static class SysId
{
    public const int ID_1 = 1;
    public const int ID_21 = 21;
}
