/// <summary>
/// Guild war text kinds with explicit values from 1 to 4.
/// </summary>
public enum EGWTextType 
{
    EGWTT_Notice = 1,
    EGWTT_Title = 2,
    EGWTT_Round = 3,
    EGWTT_FX = 4,
}
