using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>Asks to open a resource unit.</summary>
    [ProtoContract]
    public class CSOpenResUnit
    {
        [ProtoMember(1)] public int prototype;
        [ProtoMember(2)] public int unitindex;
        [ProtoMember(3)] public int ipaytype;
    }
}
