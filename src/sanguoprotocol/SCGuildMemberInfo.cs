using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The player's own guild membership.</summary>
    [ProtoContract]
    public class SCGuildMemberInfo
    {
        [ProtoMember(1)] public GuildMemberInfo member_self;
    }
}
