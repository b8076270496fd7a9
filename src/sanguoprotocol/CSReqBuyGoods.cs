/*
 * Protobuf purchase request of five ints and a note string; strNote starts empty, so it reads back
 * empty, not null, when tag 6 is absent.
 */
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>Asks to buy goods with platform money.</summary>
    [ProtoContract]
    public class CSReqBuyGoods
    {
        [ProtoMember(1)] public int iGoodsId;
        [ProtoMember(2)] public int iGoodsCount;
        [ProtoMember(3)] public int iPlatformMoney;
        [ProtoMember(4)] public int iPlatformType;
        [ProtoMember(5)] public int iZoneID;
        [ProtoMember(6)] public string strNote = "";
    }
}
