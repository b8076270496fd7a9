/// <summary>
/// Sizes and times shared by NetConnector, NetReciever and NetBuffer.
/// </summary>
public static class NetworkDef
{
    public const int ms_nBufferSize = 64 * 1024;
    public const float ms_fHeartBeatTime = 10.0f;
}
