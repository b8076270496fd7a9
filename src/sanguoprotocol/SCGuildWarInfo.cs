using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The guild war state.</summary>
    [ProtoContract]
    public class SCGuildWarInfo
    {
    }
}
