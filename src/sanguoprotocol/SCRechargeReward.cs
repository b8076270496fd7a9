/*
 * Protobuf reply of an int rspType and a list of SCShopCardData cards that starts empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The recharge reward cards.</summary>
    [ProtoContract]
    public class SCRechargeReward
    {
        [ProtoMember(1)] public int rspType;
        [ProtoMember(2)] public List<SCShopCardData> cards = new List<SCShopCardData>();
    }
}
