/// <summary>
/// A cooperation of a card with another warrior (its troop id), with the bonus it gives.
/// </summary>
public class CoopInfo
{
    public int nCoopID;
    public string strCoopName;
    public float fCoopBonus;
}
