/// <summary>
/// Small text helpers for the screens.
/// </summary>
public static class UT_UIHelper
{
    /// <summary>The text in an NGUI colour ("[rrggbb]"), closed with "[-]".</summary>
    public static string AddColor(string strText, string strColor)
    {
        return strColor + strText + "[-]";
    }

    /// <summary>The head sprite of an avatar model; empty for an unknown one.</summary>
    public static string GetHeadSprite(int nAvatarID)
    {
        return PlayerData.Instance().GetHeadSprite(nAvatarID);
    }
}
