/*
 * Protobuf list of Lottery entries, each pairing an activityid with a lottimes count; the list
 * starts empty and is filled in message order.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>Draw counts of special lottery activities.</summary>
    [ProtoContract]
    public class SCDataSpecialLotterys
    {
        [ProtoContract]
        public class Lottery
        {
            [ProtoMember(1)] public int activityid;
            [ProtoMember(2)] public int lottimes;
        }

        [ProtoMember(1)] public List<Lottery> lotters = new List<Lottery>();
    }
}
