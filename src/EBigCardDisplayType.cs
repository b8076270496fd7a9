/// <summary>
/// Card display sizes: small is 0 and big is 1.
/// </summary>
public enum EBigCardDisplayType
{
    DT_Small = 0,
    DT_Big,
}
