/*
 * Protobuf request of two ints, tagged 1 and 2 on the wire.
 */
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>Picks the first card.</summary>
    [ProtoContract]
    public class CSPickFirstCard
    {
        [ProtoMember(1)] public int prototype;
        [ProtoMember(2)] public int cardcsvid;
    }
}
