/// <summary>
/// The first-recharge activity (EAT_FirstRecharge).
/// </summary>
public class SYSAcivityFirstRecharge : SYSAcivityBase
{
}
