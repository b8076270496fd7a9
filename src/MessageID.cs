/// <summary>
/// Ids of server messages that SYSInfoSystem listens for.
/// </summary>
public static class MessageID
{
    public const int MSG_VESION_ERROR = (int)ProtocolType.N_SC_VESION_ERROR;
    public const int MSG_SERVER_BUSY = (int)ProtocolType.N_SC_SERVER_BUSY;
    public const int MSG_Special_Lottery = (int)ProtocolType.SC_SPECIALLOTTERY;
}
