/// <summary>
/// A card's country, as the card table's country column numbers them.
/// </summary>
public enum ECountry
{
    ECountry_Wei = 1,
    ECountry_Shu,
    ECountry_Wu,
    ECountry_Other,
    ECountry_Max
}
