/// <summary>
/// Battle error kinds numbered 0 to 3, with EBE_None as 0.
/// </summary>
public enum EBattleError
{
    EBE_None,
    EBE_Time,
    EBE_Init,
    EBE_Result,
}
