/*
 * Protobuf list of SingleCard entries, kept in message order and empty when none arrive.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The cards drawn.</summary>
    [ProtoContract]
    public class SCLotteryCard
    {
        [ProtoMember(1)] public List<SingleCard> lieCard = new List<SingleCard>();
    }
}
