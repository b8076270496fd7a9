/*
 * Protobuf reply with an int err, the player's id, name and zhanli, and two int lists, tech_lv and
 * warr_card_id, that start empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>Another player's basic info.</summary>
    [ProtoContract]
    public class SCGetPlayerBasicInfo
    {
        [ProtoMember(1)] public int err;
        [ProtoMember(2)] public uint plid;
        [ProtoMember(3)] public string name = "";
        [ProtoMember(4)] public int zhanli;
        [ProtoMember(5)] public int arena_lv;
        [ProtoMember(6)] public List<int> tech_lv = new List<int>();
        [ProtoMember(7)] public List<int> warr_card_id = new List<int>();
    }
}
