/// <summary>
/// Limit indices (ELimitIndex) of buttons that lead to other features, for SYSInfoSystem.IsOpened.
/// </summary>
public static class BK_TYPE
{
    public const int BK_Social = 14;
    public const int BK_Dispatch = 23;
}
