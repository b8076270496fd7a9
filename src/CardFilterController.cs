using System.Collections.Generic;

/// <summary>
/// Runs its filters in the order they were added; the browse screen's four lists each become one
/// filter (an empty list filters nothing).
/// </summary>
public class CardFilterController
{
    private List<ICardFilter> m_kFilters = new List<ICardFilter>();

    public void AddFilter(ICardFilter kFilter)
    {
        m_kFilters.Add(kFilter);
    }

    public void AddQualityFilter(List<int> kQualities)
    {
        AddFilter(new CardKeyFilter(true, c => c.Quality(), kQualities));
    }

    public void AddMiliTypeFilter(List<int> kMiliTypes)
    {
        AddFilter(new CardKeyFilter(true, c => (int)c.Militype(), kMiliTypes));
    }

    public void AddAdvFilter(List<int> kAdvLevels)
    {
        AddFilter(new CardKeyFilter(true, c => c.GetAdvancedLevel(), kAdvLevels));
    }

    public void AddCommonFilter(List<int> kCommons)
    {
        AddFilter(new CardKeyFilter(true, c => c.Common(), kCommons));
    }

    public void RunFilter(ref List<int> kCardList)
    {
        foreach (ICardFilter kFilter in m_kFilters)
        {
            kFilter.RunFilter(ref kCardList);
        }
    }
}
