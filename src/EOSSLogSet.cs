/// <summary>
/// Kinds of holdings the client logs (OSSLog).
/// </summary>
public static class EOSSLogSet
{
    public const int Card_Soul_Holdings = 1;
    public const int Tech_SpiritFruit_Holdings = 2;
}
