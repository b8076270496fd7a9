/*
 * Protobuf ranking list of Guild entries plus a separate self_guild_info of the same type.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The guild ranking of the yellow battle.</summary>
    [ProtoContract]
    public class SCGuildHuangjinRankingInfo
    {
        [ProtoContract]
        public class Guild
        {
            [ProtoMember(1)] public uint ranking;
            [ProtoMember(2)] public string name = "";
            [ProtoMember(3)] public uint huangjin_total_killed;
            [ProtoMember(4)] public uint huangjin_member_count;
        }

        [ProtoMember(1)] public List<Guild> rankings = new List<Guild>();
        /// <summary>
        /// self_guild_info is not initialized, so it stays null when tag 2 is absent.
        /// </summary>
        [ProtoMember(2)] public Guild self_guild_info;
    }
}
