/*
 * Protobuf guild summary of unsigned ids and counts plus three strings that start empty, so absent
 * text fields read as empty.
 */
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>A guild's details.</summary>
    [ProtoContract]
    public class GuildDetailInfo
    {
        [ProtoMember(1)] public uint id;
        [ProtoMember(2)] public string name = "";
        [ProtoMember(3)] public uint ranking;
        [ProtoMember(4)] public string desc = "";
        [ProtoMember(5)] public uint level;
        [ProtoMember(6)] public string master_name = "";
        [ProtoMember(7)] public uint mem_count;
    }
}
