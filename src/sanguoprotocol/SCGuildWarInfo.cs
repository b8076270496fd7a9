/*
 * Protobuf snapshot of a guild war: the stage, both guilds' ids, names and member counts, the
 * local guild id and title, battle limits, and lists of building and player states.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The guild war state.</summary>
    [ProtoContract]
    public class SCGuildWarInfo
    {
        /// <summary>
        /// stage is created up front, so protobuf-net fills tag 1 into this instance and it stays
        /// non-null when the tag is absent.
        /// </summary>
        [ProtoMember(1)] public SCNotifyGuildWarStage stage = new SCNotifyGuildWarStage();
        [ProtoMember(2)] public int guild_id_red;
        [ProtoMember(3)] public int guild_id_blue;
        [ProtoMember(4)] public int server_id_red;
        [ProtoMember(5)] public string name_red = "";
        [ProtoMember(6)] public string name_blue = "";
        [ProtoMember(7)] public int total_member_red;
        [ProtoMember(8)] public int total_member_blue;
        [ProtoMember(9)] public int my_guild_id;
        [ProtoMember(10)] public int guild_title;
        [ProtoMember(11)] public int max_battle_count;
        [ProtoMember(12)] public int buy_count;
        [ProtoMember(13)] public List<SCNotifyBuildingState> buildings = new List<SCNotifyBuildingState>();
        [ProtoMember(14)] public List<SCNotifyGuildWarPlayerState> players = new List<SCNotifyGuildWarPlayerState>();
    }
}
