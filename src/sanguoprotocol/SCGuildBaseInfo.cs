using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The player's guild (id 0: none).</summary>
    [ProtoContract]
    public class SCGuildBaseInfo
    {
        [ProtoMember(1, IsRequired = true)] public GuildDetailInfo guild_info = new GuildDetailInfo();
    }
}
