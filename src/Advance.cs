/// <summary>A card's advance (star) levels; levels 1 to 3 have a name in UTF8String.ms_strAdvLevel.</summary>
public enum Advance
{
    AdvNone,
    Adv1,
    Adv2,
    Adv3,
    AdvMax,
}
