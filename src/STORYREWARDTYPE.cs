/// <summary>
/// What finishing a story step gives (CSVStory.nRewardType); STH_SHOWSYSTEM opens the screen
/// (FULLSCREENUI) named by nRewardValue.
/// </summary>
public static class STORYREWARDTYPE
{
    public const int STH_SHOWSYSTEM = 1;
}
