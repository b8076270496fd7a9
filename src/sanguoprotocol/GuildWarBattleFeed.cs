/*
 * Protobuf feed entry: an int op_type, one guild id, two names and extra_data, with time as a
 * ulong.
 */
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>One line of the guild war feed.</summary>
    [ProtoContract]
    public class GuildWarBattleFeed
    {
        [ProtoMember(1)] public int op_type;
        [ProtoMember(2)] public int guild_id_1;
        [ProtoMember(3)] public string name_1 = "";
        [ProtoMember(4)] public string name_2 = "";
        [ProtoMember(5)] public int extra_data;
        [ProtoMember(6)] public ulong time;
    }
}
