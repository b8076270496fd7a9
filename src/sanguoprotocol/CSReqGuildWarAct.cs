/*
 * Protobuf guild war action request; path_nodes starts empty, so tag 5 values are appended in
 * message order and a message with none leaves it empty, not null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>A guild war action.</summary>
    [ProtoContract]
    public class CSReqGuildWarAct
    {
        [ProtoMember(1)] public int act_type;
        [ProtoMember(2)] public uint building_id;
        [ProtoMember(3)] public int guild_id;
        [ProtoMember(4)] public int server_id;
        [ProtoMember(5)] public List<uint> path_nodes = new List<uint>();
        [ProtoMember(6)] public uint player_id;
    }
}
