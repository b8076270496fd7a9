/// <summary>
/// Level difficulty.
/// </summary>
public enum EDiff
{
    ED_NORMAL,
    ED_HELL,
    ED_NIGHTMARE,
}
