using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>A guild war player's state.</summary>
    [ProtoContract]
    public class SCNotifyGuildWarPlayerState
    {
    }
}
