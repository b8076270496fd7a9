/*
 * Protobuf request carrying three ints; the wire tags 1 to 3 must stay fixed.
 */
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>Asks to start a battle.</summary>
    [ProtoContract]
    public class CSBattle
    {
        [ProtoMember(1)] public int prototype;
        [ProtoMember(2)] public int battleType;
        [ProtoMember(3)] public int battleValue;
    }
}
