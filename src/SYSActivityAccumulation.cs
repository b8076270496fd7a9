/// <summary>
/// The accumulated-recharge activity (EAT_Accumulation): joining claims the reward that the count has reached.
/// </summary>
public class SYSActivityAccumulation : SYSAcivityBase
{
}
