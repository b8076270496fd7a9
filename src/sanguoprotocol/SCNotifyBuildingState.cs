using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>A guild war building's state.</summary>
    [ProtoContract]
    public class SCNotifyBuildingState
    {
        [ProtoMember(1)] public uint building_id;
        [ProtoMember(2)] public int owner_id;
    }
}
