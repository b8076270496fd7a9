/// <summary>
/// The game servers the player can pick and the connection to the selected one.
/// </summary>
public class SYSServerSystem : Singleton<SYSServerSystem>
{
    public void LoginOutServer()
    {
        Game.Instance().Disconnect();
    }
}
