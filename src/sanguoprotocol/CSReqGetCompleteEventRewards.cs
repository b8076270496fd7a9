using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>Asks for the dispatch stage reward.</summary>
    [ProtoContract]
    public class CSReqGetCompleteEventRewards
    {
        [ProtoMember(1)] public uint event_count;
    }
}
