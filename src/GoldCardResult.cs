/// <summary>
/// One gold-card battle result: the card's index and its progress percent before and after.
/// </summary>
public class GoldCardResult
{
    public int m_nCardIndex;
    public int m_nOriPercent;
    public int m_nCurPercent;
}
