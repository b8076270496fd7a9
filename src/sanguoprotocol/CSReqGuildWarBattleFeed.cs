using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>Asks for the battle feed between two guilds.</summary>
    [ProtoContract]
    public class CSReqGuildWarBattleFeed
    {
        [ProtoMember(1)] public int guild_id_a;
        [ProtoMember(2)] public int guild_id_b;
    }
}
