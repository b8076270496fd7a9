using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The guild list and the guilds applied to.</summary>
    [ProtoContract]
    public class SCGuildList
    {
        [ProtoMember(1)] public List<GuildDetailInfo> guild_infos = new List<GuildDetailInfo>();
        [ProtoMember(2)] public List<uint> applied_guilds = new List<uint>();
    }
}
