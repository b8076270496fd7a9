/*
 * Protobuf command naming a building by uint id and a command type.
 */
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>A guild master's command.</summary>
    [ProtoContract]
    public class CSReqGuildWarMasterCmd
    {
        [ProtoMember(1)] public uint building_id;
        [ProtoMember(2)] public int cmd_type;
    }
}
