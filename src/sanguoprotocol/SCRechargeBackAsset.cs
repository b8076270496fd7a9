/*
 * Protobuf record of two activity ids and a bool bRecharged, defaulting to zero and false.
 */
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The recharge-back activities.</summary>
    [ProtoContract]
    public class SCRechargeBackAsset
    {
        [ProtoMember(1)] public int iFirstActivityID;
        [ProtoMember(2)] public bool bRecharged;
        [ProtoMember(3)] public int iAcitivityID;
    }
}
