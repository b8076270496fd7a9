/// <summary>
/// The screen recorder's toolbar (a native plug-in): whether it may show and whether it shows. This
/// build has no recorder, so nothing is drawn.
/// </summary>
public static class RecNow
{
    public static bool ms_bEnabled = false;
    public static bool ms_bShown = false;

    public static void EnableToolbar()
    {
        ms_bEnabled = true;
    }

    public static void DisableToolbar()
    {
        ms_bEnabled = false;
    }

    public static void ShowToolbar()
    {
        ms_bShown = ms_bEnabled;
    }

    public static void HideToolbar()
    {
        ms_bShown = false;
    }
}
