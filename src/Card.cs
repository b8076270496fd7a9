/// <summary>
/// One card: its table id, level and advance level.
/// </summary>
public class Card
{
    private int m_iCsvId;
    private int m_iLevel;
    private int m_iAdvancedLevel;

    public Card(int iCsvId, int iLevel, int iAdvancedLevel)
    {
        m_iCsvId = iCsvId;
        m_iLevel = iLevel;
        m_iAdvancedLevel = iAdvancedLevel;
    }

    public int GetCsvId()
    {
        return m_iCsvId;
    }

    public int GetLevel()
    {
        return m_iLevel;
    }

    public int GetAdvancedLevel()
    {
        return m_iAdvancedLevel;
    }
}
