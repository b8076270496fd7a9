/// <summary>
/// Orders cards by level.
/// </summary>
public class CardLevelComparer : CardKeyComparer
{
    public enum LEVEL_SORT_TYPE
    {
        LST_BIG_IN_FRONT,
        LST_SML_IN_FRONT
    }

    /// <summary>
    /// Passes true only for LST_BIG_IN_FRONT. Card n is keyed by Find(n).GetLevel().
    /// </summary>
    public CardLevelComparer(LEVEL_SORT_TYPE eType) : base(eType == LEVEL_SORT_TYPE.LST_BIG_IN_FRONT, n => Find(n).GetLevel())
    {
    }
}
