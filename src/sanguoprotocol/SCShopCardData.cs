/*
 * Protobuf reward card record.
 */
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>A recharge reward card.</summary>
    [ProtoContract]
    public class SCShopCardData
    {
        /// <summary>
        /// NONE is 0 and MAX is 4; cardStatus is a plain int, so the enum does not limit what
        /// deserializes.
        /// </summary>
        public enum CardStatus
        {
            NONE,
            MAX = 4,
        }

        [ProtoMember(1)] public int goodsid;
        [ProtoMember(2)] public int cardID;
        [ProtoMember(3)] public int cardLevel;
        [ProtoMember(4)] public int cardAdvLevel;
        [ProtoMember(5)] public int consumeCount;
        [ProtoMember(6)] public int cardStatus;
    }
}
