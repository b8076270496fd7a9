/// <summary>Warrior ids: below ms_nMaxCardID a card (CSVCard), from it on a level warrior (CSVLevelWarriors).</summary>
public static class WarriorDef
{
    public const int ms_nMaxCardID = 10000;
}
