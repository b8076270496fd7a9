/*
 * Removes from a card list every id that was registered through AddGuid, by testing each entry
 * against the stored id list.
 */
using System.Collections.Generic;

public class CardGuidFilter : ICardFilter
{
    List<int> m_kCardGuidList = new List<int>();
    public void AddGuid(int nGuid)
    {
        m_kCardGuidList.Add(nGuid);
    }
    public void RunFilter(ref List<int> kCardList)
    {
        kCardList.RemoveAll(Remove);
    }
    public bool Remove(int nGuid)
    {
        if (m_kCardGuidList.Contains(nGuid))
        {
            return true;
        }
        return false;
    }
}
