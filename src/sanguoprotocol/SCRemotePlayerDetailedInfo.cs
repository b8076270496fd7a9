/*
 * Protobuf profile of another player; compared with SCGetPlayerBasicInfo it has no err, adds
 * challenge_disable as an int and carries full SingleCard entries instead of card ids.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>Another player's details.</summary>
    [ProtoContract]
    public class SCRemotePlayerDetailedInfo
    {
        [ProtoMember(1)] public uint plid;
        [ProtoMember(2)] public string name = "";
        [ProtoMember(3)] public int zhanli;
        [ProtoMember(4)] public int arena_lv;
        [ProtoMember(5)] public int challenge_disable;
        [ProtoMember(6)] public List<int> tech_lv = new List<int>();
        [ProtoMember(7)] public List<SingleCard> cards = new List<SingleCard>();
    }
}
