/// <summary>
/// The four stones that inset in a card; the value indexes the card's stone slots and the stone counts.
/// </summary>
public enum EGemType
{
    EGT_Green,
    EGT_Blue,
    EGT_Purple,
    EGT_Red
}
