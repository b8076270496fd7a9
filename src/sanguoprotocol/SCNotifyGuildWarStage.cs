using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The guild war stage.</summary>
    [ProtoContract]
    public class SCNotifyGuildWarStage
    {
    }
}
