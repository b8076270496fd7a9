/// <summary>The prototype field of a request: the ProtocolType it is sent as.</summary>
public enum EPROTOCOL
{
    PRO_BATTLE = ProtocolType.CS_BATTLE,
}
