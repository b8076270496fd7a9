/// <summary>
/// Battle attribute kinds: none, fatigue, then BAE_Max as 2.
/// </summary>
public enum EBattleAttributeCeof
{
    BAE_None,
    BAE_Fatigue,
    BAE_Max,
};
