using System;
using System.Collections.Generic;

/// <summary>
/// Keeps (or removes) the cards whose key is one of the added values; with no value added it leaves
/// the list unchanged.
/// </summary>
public class CardKeyFilter : ICardFilter
{
    protected List<int> m_kValues = new List<int>();
    private bool m_bKeep;
    private Func<Card, int> m_kKey;

    public CardKeyFilter(bool bKeep, Func<Card, int> kKey)
    {
        m_bKeep = bKeep;
        m_kKey = kKey;
    }

    public CardKeyFilter(bool bKeep, Func<Card, int> kKey, List<int> kValues) : this(bKeep, kKey)
    {
        m_kValues.AddRange(kValues);
    }

    public void RunFilter(ref List<int> kCardList)
    {
        if (m_kValues.Count == 0)
        {
            return;
        }
        kCardList.RemoveAll(n =>
        {
            Card kCard = Singleton<SYSCardSystem>.Instance().FindOneCard(n);
            return kCard == null || m_kValues.Contains(m_kKey(kCard)) != m_bKeep;
        });
    }
}
