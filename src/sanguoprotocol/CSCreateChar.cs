/*
 * Protobuf request; name starts empty, so a message without tag 3 reads back as an empty string.
 */
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>Asks to create the character.</summary>
    [ProtoContract]
    public class CSCreateChar
    {
        [ProtoMember(1)] public uint prototype;
        [ProtoMember(2)] public uint avatar;
        [ProtoMember(3)] public string name = "";
    }
}
