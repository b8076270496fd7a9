/// <summary>
/// The special-lottery activity (EAT_SpecialLottery), a draw type of the card shop.
/// </summary>
public class SYSActivitySpecialLottery : SYSAcivityBase
{
}
