/// <summary>
/// When a story step (CSVStory.nTrigerType) shows its dialog: near its NPC in town, on the formation
/// screen of its level, at the start of its battle, or at its battle's end by the result.
/// </summary>
public static class CityStoryTRIGERTYPE
{
    public const int CST_ZERO = 0;
    public const int CST_JIANGCHENG = 1;
    public const int CST_BATTLE_BEAIVOR = 2;
    public const int CST_BATTLE_RESULT_WIN2 = 3;
    public const int CST_BATTLE_RESULT_WIN = 4;
    public const int CST_BATTLE_RESULT_LOSE = 5;
}
