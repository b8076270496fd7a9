/*
 * Protobuf purchase reply of goods id, platform money and an order serial string that starts
 * empty.
 */
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The order for a purchase.</summary>
    [ProtoContract]
    public class SCRltBuyGoods
    {
        [ProtoMember(1)] public int iGoodsId;
        [ProtoMember(2)] public int iPlatformMoney;
        [ProtoMember(3)] public string strCooOrderSerial = "";
    }
}
