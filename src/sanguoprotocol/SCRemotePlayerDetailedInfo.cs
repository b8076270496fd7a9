using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>Another player's details.</summary>
    [ProtoContract]
    public class SCRemotePlayerDetailedInfo
    {
    }
}
