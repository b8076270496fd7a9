/// <summary>
/// A friend of the Kakao channel as its SDK lists them.
/// </summary>
public class Friend_KK
{
    public int player_id;
    public string nickname;
}
