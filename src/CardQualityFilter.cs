/// <summary>
/// Filters cards by quality.
/// </summary>
public class CardQualityFilter : CardKeyFilter
{
    public enum FILTER_TYPE
    {
        FT_KEEP
    }

    /// <summary>
    /// FT_KEEP is the only value, so the base flag is always true. Cards are keyed by c.Quality().
    /// </summary>
    public CardQualityFilter(FILTER_TYPE eType) : base(eType == FILTER_TYPE.FT_KEEP, c => c.Quality())
    {
    }

    public void AddQuality(int nQuality)
    {
        m_kValues.Add(nQuality);
    }
}
