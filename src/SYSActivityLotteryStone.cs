/// <summary>
/// The lottery-stone activity (EAT_LotteryStone); the activity screen opens its draw screen.
/// </summary>
public class SYSActivityLotteryStone : SYSAcivityBase
{
}
