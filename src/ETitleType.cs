/// <summary>
/// Title bar types (UITitle.SetTitleType): card soul with jade, or card soul with blood.
/// </summary>
public enum ETitleType
{
    TT_Common_NormalCard = 1,
    TT_Common_FuCard = 2
}
