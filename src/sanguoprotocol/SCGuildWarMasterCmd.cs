using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>A guild master's command, as broadcast.</summary>
    [ProtoContract]
    public class SCGuildWarMasterCmd
    {
    }
}
