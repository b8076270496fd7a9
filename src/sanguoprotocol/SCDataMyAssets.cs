/*
 * Protobuf snapshot of twenty-one int counters under tags 1 to 21, each defaulting to zero when
 * its tag is absent.
 */
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The player's currencies and counters.</summary>
    [ProtoContract]
    public class SCDataMyAssets
    {
        /// <summary>
        /// Only the tag numbers matter on the wire, so renaming a field here leaves the format
        /// unchanged but renumbering one does not.
        /// </summary>
        [ProtoMember(1)] public int cardsoul;
        [ProtoMember(2)] public int money;
        [ProtoMember(3)] public int nTechPower;
        [ProtoMember(4)] public int nMilitaryOrder;
        [ProtoMember(5)] public int lotcardcount;
        [ProtoMember(6)] public int godvalue;
        /// <summary>
        /// bDailyDiamond is an int rather than a bool, so any int value deserializes as sent.
        /// </summary>
        [ProtoMember(7)] public int bDailyDiamond;
        [ProtoMember(8)] public int nSmritiReel;
        [ProtoMember(9)] public int nLotStoneCount;
        [ProtoMember(10)] public int nLotStoneTicket;
        [ProtoMember(11)] public int nLotLuckPoint;
        [ProtoMember(12)] public int nGoldCoin;
        [ProtoMember(13)] public int nSilverCoin;
        [ProtoMember(14)] public int nJade;
        [ProtoMember(15)] public int nBlood;
        [ProtoMember(16)] public int nGoldKey;
        [ProtoMember(17)] public int nSilverKey;
        [ProtoMember(18)] public int nHammer;
        [ProtoMember(19)] public int nGear;
        [ProtoMember(20)] public int nCardTotalTransferdBlood;
        [ProtoMember(21)] public int nTodayHammerBeatCount;
    }
}
