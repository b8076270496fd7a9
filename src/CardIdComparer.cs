/// <summary>
/// Orders cards by table id.
/// </summary>
public class CardIdComparer : CardKeyComparer
{
    public enum ID_SORT_TYPE
    {
        IST_SML_IN_FRONT
    }

    public CardIdComparer(ID_SORT_TYPE eType) : base(eType != ID_SORT_TYPE.IST_SML_IN_FRONT, n => Find(n).GetCsvId())
    {
    }
}
