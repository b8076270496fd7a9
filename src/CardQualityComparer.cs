/// <summary>
/// Orders cards by quality.
/// </summary>
public class CardQualityComparer : CardKeyComparer
{
    public enum QUALITY_SORT_TYPE
    {
        QST_BIG_IN_FRONT,
        QST_SML_IN_FRONT
    }

    /// <summary>
    /// Passes true only for QST_BIG_IN_FRONT. Card n is keyed by Find(n).Quality().
    /// </summary>
    public CardQualityComparer(QUALITY_SORT_TYPE eType) : base(eType == QUALITY_SORT_TYPE.QST_BIG_IN_FRONT, n => Find(n).Quality())
    {
    }
}
