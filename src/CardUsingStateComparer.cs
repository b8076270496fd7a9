/// <summary>
/// Orders cards by where they serve (ECardUsingState's order: commanders first, free cards last).
/// </summary>
public class CardUsingStateComparer : CardKeyComparer
{
    public enum USING_SORT_TYPE
    {
        UST_SML_IN_FRONT
    }

    public CardUsingStateComparer(USING_SORT_TYPE eType) : base(eType != USING_SORT_TYPE.UST_SML_IN_FRONT, n => (int)Singleton<SYSCardSystem>.Instance().CardUsingState(n, false))
    {
    }
}
