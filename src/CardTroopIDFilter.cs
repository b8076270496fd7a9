/// <summary>
/// Filters cards by the warrior they stand for (Card.TroopID).
/// </summary>
public class CardTroopIDFilter : CardKeyFilter
{
    public enum TROOP_ID_FILTER_TYPE
    {
        TIFT_REMOVE
    }

    public CardTroopIDFilter(TROOP_ID_FILTER_TYPE eType) : base(eType != TROOP_ID_FILTER_TYPE.TIFT_REMOVE, c => c.TroopID())
    {
    }

    public void AddTroopID(int nTroopID)
    {
        m_kValues.Add(nTroopID);
    }
}
