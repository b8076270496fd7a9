/// <summary>
/// Keeps the cards of one gender.
/// </summary>
public class CardGenderFilter : CardKeyFilter
{
    public CardGenderFilter() : base(true, c => c.Gender())
    {
    }

    public void SetGender(int nGender)
    {
        m_kValues.Clear();
        m_kValues.Add(nGender);
    }
}
