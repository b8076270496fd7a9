/*
 * Protobuf state of one player in a guild war: ids and name, int state and action codes, building
 * ids as uints, counters, and the defeat_enemy string.
 */
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>A guild war player's state.</summary>
    [ProtoContract]
    public class SCNotifyGuildWarPlayerState
    {
        [ProtoMember(1)] public uint player_id;
        [ProtoMember(2)] public int guild_id;
        [ProtoMember(3)] public string name = "";
        [ProtoMember(4)] public int state;
        /// <summary>
        /// action and act are separate ints under tags 5 and 6; the type does not relate them.
        /// </summary>
        [ProtoMember(5)] public int action;
        [ProtoMember(6)] public int act;
        [ProtoMember(7)] public uint from_building;
        [ProtoMember(8)] public uint to_building;
        [ProtoMember(9)] public int left_time;
        [ProtoMember(10)] public int battle_count;
        [ProtoMember(11)] public int kill_count;
        [ProtoMember(12)] public uint tired;
        [ProtoMember(13)] public uint target_building;
        [ProtoMember(14)] public string defeat_enemy = "";
    }
}
