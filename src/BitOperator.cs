/// <summary>
/// Reads single bits of the server's flag words.
/// </summary>
public static class BitOperator
{
    public static bool GetBitFlag(long iData, int iBit)
    {
        return (iData & (1L << iBit)) != 0;
    }
}
