/*
 * Builds a card guid list in place: first every guid from SYSCardSystem, then the optional filter
 * controller, then the optional sorter.
 */
using System.Collections.Generic;

/// <summary>
/// Makes a list of the player's card guids, filtered and then sorted.
/// </summary>
public class CardListGenerator
{
    private CardFilterController m_kController;
    private CardSorter m_kSorter;

    public void SetFitlerController(CardFilterController kController)
    {
        m_kController = kController;
    }

    public void SetSorter(CardSorter kSorter)
    {
        m_kSorter = kSorter;
    }

    /// <summary>
    /// Filtering comes before sorting, so the sorter sees only the kept guids. Each step is skipped
    /// while its field is null.
    /// </summary>
    public void Gen(ref List<int> kCardList)
    {
        kCardList.Clear();
        kCardList.AddRange(Singleton<SYSCardSystem>.Instance().GetAllCardGuid());
        if (m_kController != null)
        {
            m_kController.RunFilter(ref kCardList);
        }
        if (m_kSorter != null)
        {
            m_kSorter.Sort(kCardList);
        }
    }
}
