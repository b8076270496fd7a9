/*
 * Protobuf request of three ints; fields absent from a message keep their default of zero.
 */
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>Asks for a PvP target.</summary>
    [ProtoContract]
    public class CSPvPFindTarget
    {
        [ProtoMember(1)] public int prototype;
        [ProtoMember(2)] public int pvptype;
        [ProtoMember(3)] public int targetid;
    }
}
