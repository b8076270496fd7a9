/*
 * Protobuf stage record: the stage and its end time as uints, each side's points, and the winning
 * guild id.
 */
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The guild war stage.</summary>
    [ProtoContract]
    public class SCNotifyGuildWarStage
    {
        [ProtoMember(1)] public uint stage;
        [ProtoMember(2)] public uint stage_end_time;
        [ProtoMember(3)] public int point_red;
        [ProtoMember(4)] public int point_blue;
        [ProtoMember(5)] public int guild_id_win;
    }
}
