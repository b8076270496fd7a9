/*
 * Protobuf request of four ints; pvptype and ntargetplayerid sit under tags 3 and 4, unlike in
 * CSPvPFindTarget.
 */
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>Starts a plunder battle.</summary>
    [ProtoContract]
    public class CSStartPvP
    {
        [ProtoMember(1)] public int prototype;
        [ProtoMember(2)] public int nid;
        [ProtoMember(3)] public int pvptype;
        [ProtoMember(4)] public int ntargetplayerid;
    }
}
