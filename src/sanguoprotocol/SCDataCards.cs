/*
 * Protobuf card inventory: a list of OneCard records, each with its own stones list, and a
 * separate top-level stones list.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The player's cards.</summary>
    [ProtoContract]
    public class SCDataCards
    {
        [ProtoContract]
        public class OneCard
        {
            [ProtoMember(1)] public int guid;
            [ProtoMember(2)] public int cardID;
            [ProtoMember(3)] public int cardLevel;
            [ProtoMember(4)] public int cardAdvLevel;
            [ProtoMember(5)] public int cardStar;
            /// <summary>
            /// Each card's stones list is independent of the message-level stones under tag 2 of
            /// SCDataCards.
            /// </summary>
            [ProtoMember(6)] public List<int> stones = new List<int>();
        }

        [ProtoMember(1)] public List<OneCard> cards = new List<OneCard>();
        [ProtoMember(2)] public List<int> stones = new List<int>();
    }
}
