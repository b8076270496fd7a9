/*
 * Protobuf pair of a bool flag and an int battleSpeed, defaulting to false and zero.
 */
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The battle settings.</summary>
    [ProtoContract]
    public class SCAckBattleSetting
    {
        [ProtoMember(1)] public bool autoBattle;
        [ProtoMember(2)] public int battleSpeed;
    }
}
