/// <summary>
/// Filters cards by table id.
/// </summary>
public class CardIdFilter : CardKeyFilter
{
    public enum ID_FILTER_TYPE
    {
        FT_ELIMINATE
    }

    public CardIdFilter(ID_FILTER_TYPE eType) : base(eType != ID_FILTER_TYPE.FT_ELIMINATE, c => c.GetCsvId())
    {
    }

    public void AddId(int nCsvId)
    {
        m_kValues.Add(nCsvId);
    }
}
