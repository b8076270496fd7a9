/*
 * Protobuf guild member record, declared outside any namespace, with last_online_time carried as a
 * ulong.
 */
using ProtoBuf;

/// <summary>A guild member.</summary>
[ProtoContract]
public class GuildMemberInfo
{
    [ProtoMember(1)] public uint uid;
    [ProtoMember(2)] public string name = "";
    [ProtoMember(3)] public uint title;
    [ProtoMember(4)] public uint fighting;
    [ProtoMember(5)] public uint total_contribution;
    [ProtoMember(6)] public ulong last_online_time;
}
