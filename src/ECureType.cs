/// <summary>
/// Cure kinds: none 0, cure 1, HOT 2, count 3.
/// </summary>
public enum ECureType
{
    CT_None,
    CT_Cure,
    CT_HOT,
    CT_Count
}
