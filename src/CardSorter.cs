using System.Collections.Generic;
using System.Linq;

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

    public void Sort(List<int> kCardList)
    {
        List<int> kSorted = kCardList.OrderBy(n => n, Comparer<int>.Create(Compare)).ToList();
        kCardList.Clear();
        kCardList.AddRange(kSorted);
    }

    private int Compare(int a, int b)
    {
        foreach (ICardComparer kComparer in m_kComparers)
        {
            bool bSwap = false;
            if (kComparer.Compare(a, b, ref bSwap))
            {
                return bSwap ? 1 : -1;
            }
        }
        return 0;
    }
}
