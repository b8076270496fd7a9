/// <summary>
/// A medium adventure: played entry by entry as a small one is.
/// </summary>
public class UIAdventureMedium : UIAdventureSmall
{
}
