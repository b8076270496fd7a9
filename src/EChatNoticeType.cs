/// <summary>
/// The only member, fixed at 10000. 0 is not a member.
/// </summary>
public enum EChatNoticeType
{
    /// <summary>
    /// GM广播功能
    /// </summary>
    ECNT_GM = 10000
}
