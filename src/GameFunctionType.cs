/// <summary>
/// Functions opened by a CSVSystemLimit row (SYSInfoSystem.IsOpened).
/// </summary>
public enum GameFunctionType
{
    FT_ADVANCED_LOTTERY = 1003,
}
