/*
 * Protobuf record of an activity id, a paid flag and iCDEndTime as a ulong.
 */
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>One monthly card.</summary>
    [ProtoContract]
    public class SCLunaCardData
    {
        [ProtoMember(1)] public int iActivityID;
        [ProtoMember(2)] public bool bPaid;
        [ProtoMember(3)] public ulong iCDEndTime;
    }
}
