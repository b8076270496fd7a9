using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>A guild war building's state.</summary>
    [ProtoContract]
    public class SCNotifyBuildingState
    {
    }
}
