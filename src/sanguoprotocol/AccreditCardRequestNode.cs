using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>A card to send out on a dispatch map.</summary>
    [ProtoContract]
    public class AccreditCardRequestNode
    {
        [ProtoMember(1)] public uint card_guid;
        [ProtoMember(2)] public uint map_id;
    }
}
