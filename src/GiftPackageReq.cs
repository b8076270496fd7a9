using ProtoBuf;

/// <summary>
/// Asks to buy a gift package with tokens (sent as SC_GIFT_PACKAGE_REQ; answered by CS_GIFT_PACKAGE_RSP).
/// </summary>
[ProtoContract]
public class GiftPackageReq
{
    [ProtoMember(1)] public int nPackageID;
}
