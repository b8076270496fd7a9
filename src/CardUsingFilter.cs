/// <summary>
/// Filters cards by where they serve (SYSCardSystem.CardUsingState; bPlan counts the troop plans).
/// </summary>
public class CardUsingFilter : ICardFilter
{
    public enum USING_FILTER_TYPE
    {
        UFT_KEEP
    }

    private System.Collections.Generic.List<ECardUsingState> m_kStates = new System.Collections.Generic.List<ECardUsingState>();
    private bool m_bKeep;
    /// <summary>
    /// Passed unchanged to CardUsingState as its second argument for every card.
    /// </summary>
    private bool m_bPlan;

    public CardUsingFilter(USING_FILTER_TYPE eType, bool bPlan)
    {
        m_bKeep = eType == USING_FILTER_TYPE.UFT_KEEP;
        m_bPlan = bPlan;
    }

    public void AddUsingState(ECardUsingState eState)
    {
        m_kStates.Add(eState);
    }

    public void RunFilter(ref System.Collections.Generic.List<int> kCardList)
    {
        if (m_kStates.Count > 0)
        {
            // A guid is removed when "its state is in m_kStates" differs from m_bKeep. UFT_KEEP is
            // the only value, so m_bKeep is true: with states {A}, a card in A stays and one in B
            // is removed. An empty state list removes nothing.
            kCardList.RemoveAll(n => m_kStates.Contains(Singleton<SYSCardSystem>.Instance().CardUsingState(n, m_bPlan)) != m_bKeep);
        }
    }
}
