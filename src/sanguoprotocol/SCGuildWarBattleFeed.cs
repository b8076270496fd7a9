/*
 * Protobuf wrapper holding a list of GuildWarBattleFeed entries, empty when none arrive.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The guild war battle feed.</summary>
    [ProtoContract]
    public class SCGuildWarBattleFeed
    {
        [ProtoMember(1)] public List<GuildWarBattleFeed> feeds = new List<GuildWarBattleFeed>();
    }
}
