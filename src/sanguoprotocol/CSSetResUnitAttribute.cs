using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>Sets the card guarding a resource unit.</summary>
    [ProtoContract]
    public class CSSetResUnitAttribute
    {
        [ProtoMember(1)] public int prototype;
        [ProtoMember(2)] public int attrtindex;
        [ProtoMember(3)] public int cardguid;
    }
}
