using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>Marks a guide step done.</summary>
    [ProtoContract]
    public class CSFinishGuide
    {
        [ProtoMember(1)] public int prototype;
        [ProtoMember(2)] public int eGuideType;
    }
}
