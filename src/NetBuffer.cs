/// <summary>
/// Fixed-capacity byte array with a count of valid leading bytes.
/// </summary>
public class NetBuffer
{
    public byte[] m_bytes = new byte[NetworkDef.ms_nBufferSize];
    public int m_nBytes = new int();
}
