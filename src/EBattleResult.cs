/// <summary>
/// Battle outcomes: red side is 0, blue side is 1, and BR_None comes last as 2.
/// </summary>
public enum EBattleResult
{
    BR_RedSideWin,
    BR_BlueSideWin,
    BR_None,
}
