using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The finished guide steps, one bit each.</summary>
    [ProtoContract]
    public class SCDataGuide
    {
        [ProtoMember(1)] public long nGuideData;
    }
}
