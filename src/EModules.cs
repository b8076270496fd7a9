/// <summary>
/// Limit indices (ELimitIndex) of the card operations, for SYSInfoSystem.IsOpened.
/// </summary>
public static class EModules
{
    public const int EM_Card_Levelup = 6;
    public const int EM_Card_Advance = 13;
    public const int EM_Card_Stone = 17;
    public const int EM_Card_AdvStar = 20;
}
