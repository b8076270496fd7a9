using System;

/// <summary>
/// Orders two cards by a key: true when the keys differ, and bCanSwap when the back card belongs in
/// front.
/// </summary>
public class CardKeyComparer : ICardComparer
{
    private bool m_bBigInFront;
    private Func<int, int> m_kKey;

    public CardKeyComparer(bool bBigInFront, Func<int, int> kKey)
    {
        m_bBigInFront = bBigInFront;
        m_kKey = kKey;
    }

    protected static Card Find(int nGuid)
    {
        Card kCard = Singleton<SYSCardSystem>.Instance().FindOneCard(nGuid);
        if (kCard == null)
        {
            kCard = new Card();
        }
        return kCard;
    }

    public bool Compare(int nFrontGuid, int nBackGuid, ref bool bCanSwap)
    {
        int a = m_kKey(nFrontGuid);
        int b = m_kKey(nBackGuid);
        bCanSwap = m_bBigInFront ? a < b : a > b;
        return a != b;
    }
}
