using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>A guild master's command, as broadcast.</summary>
    [ProtoContract]
    public class SCGuildWarMasterCmd
    {
        [ProtoMember(1)] public uint building_id;
        [ProtoMember(2)] public int cmd_type;
    }
}
