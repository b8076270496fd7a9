using System.Collections.Generic;

/// <summary>
/// Sorts cards by its comparers in the order added: the first comparer that tells two cards apart
/// decides; cards no comparer tells apart keep their order.
/// </summary>
public class CardSorter
{
    private List<ICardComparer> m_kComparers = new List<ICardComparer>();

    public void AddComparer(ICardComparer kComparer)
    {
        m_kComparers.Add(kComparer);
    }

    /// <summary>For decomposing: lowest quality, then lowest level, then table id first.</summary>
    public void AddDecomposeSorter()
    {
        AddComparer(new CardQualityComparer(CardQualityComparer.QUALITY_SORT_TYPE.QST_SML_IN_FRONT));
        AddComparer(new CardLevelComparer(CardLevelComparer.LEVEL_SORT_TYPE.LST_SML_IN_FRONT));
        AddComparer(new CardIdComparer(CardIdComparer.ID_SORT_TYPE.IST_SML_IN_FRONT));
    }

    /// <summary>Two neighbours change places while the back one belongs in front (a bubble sort).</summary>
    public void Sort(List<int> kCardList)
    {
        for (int i = kCardList.Count - 1; i > 0; i--)
        {
            for (int j = 0; j < i; j++)
            {
                if (CanSwap(kCardList[j], kCardList[j + 1]))
                {
                    int nGuid = kCardList[j];
                    kCardList[j] = kCardList[j + 1];
                    kCardList[j + 1] = nGuid;
                }
            }
        }
    }

    private bool CanSwap(int nFrontGuid, int nBackGuid)
    {
        foreach (ICardComparer kComparer in m_kComparers)
        {
            bool bCanSwap = false;
            if (kComparer.Compare(nFrontGuid, nBackGuid, ref bCanSwap))
            {
                return bCanSwap;
            }
        }
        return false;
    }
}
