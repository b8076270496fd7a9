/// <summary>
/// Clean-tech kinds with explicit values: money 1, card soul 2.
/// </summary>
public enum ECleanTechType
{
    CTT_Money = 1,
    CTT_CardSoul = 2,
}
