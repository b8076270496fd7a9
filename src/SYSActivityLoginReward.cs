/// <summary>
/// The daily login reward (EAT_LoginReward): joining claims the day's reward (the row's nParam1..3).
/// </summary>
public class SYSActivityLoginReward : SYSAcivityBase
{
    public const int MAX_TIME_NUM_COUNT = 3;
}
