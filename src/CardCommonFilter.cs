/// <summary>
/// Filters cards by their uncommon kind (Card.Common).
/// </summary>
public class CardCommonFilter : CardKeyFilter
{
    public enum COMMON_FILTER_TYPE
    {
        CFT_KEEP
    }

    public CardCommonFilter(COMMON_FILTER_TYPE eType) : base(eType == COMMON_FILTER_TYPE.CFT_KEEP, c => c.Common())
    {
    }

    public void AddCommon(int nCommon)
    {
        m_kValues.Add(nCommon);
    }
}
