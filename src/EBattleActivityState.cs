/// <summary>
/// Battle activity states from 0 to 2, with EBAS_Count as 3.
/// </summary>
public enum EBattleActivityState
{
    EBAS_None,
    EBAS_Start,
    EBAS_End,
    EBAS_Count,
}
