using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>Reports a finished story task.</summary>
    [ProtoContract]
    public class CSTaskFinished
    {
        [ProtoMember(1)] public int prototype;
        [ProtoMember(2)] public int storyid;
    }
}
