using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The dispatch event to show.</summary>
    [ProtoContract]
    public class SCNotifyEventShow
    {
        [ProtoMember(1)] public uint event_show;
    }
}
