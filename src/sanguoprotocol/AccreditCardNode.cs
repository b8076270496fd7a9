using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>A card out on a dispatch event.</summary>
    [ProtoContract]
    public class AccreditCardNode
    {
        [ProtoMember(1)] public uint map_id;
        [ProtoMember(2)] public uint card_id;
        [ProtoMember(3)] public uint card_guid;
        [ProtoMember(4)] public uint event_id;
    }
}
