/*
 * Protobuf record of device and SDK details, mostly strings that start empty so a missing field
 * reads as an empty string, not null; the four ints default to zero.
 */
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The client's device report.</summary>
    [ProtoContract]
    public class ClientInfo
    {
        [ProtoMember(1)] public string deviceUniqueIdentifier = "";
        [ProtoMember(2)] public int iChannelType;
        [ProtoMember(3)] public string deviceModel = "";
        [ProtoMember(4)] public string deviceName = "";
        [ProtoMember(5)] public string operatingSystem = "";
        [ProtoMember(6)] public int processorCount;
        [ProtoMember(7)] public string processorType = "";
        [ProtoMember(8)] public int supportedRenderTargetCount;
        [ProtoMember(9)] public int systemMemorySize;
        [ProtoMember(10)] public string network = "";
        /// <summary>
        /// QualityLevel is carried as a string, not a number.
        /// </summary>
        [ProtoMember(11)] public string QualityLevel = "";
        [ProtoMember(12)] public string sdkuid = "";
        [ProtoMember(13)] public string sdkuname = "";
        [ProtoMember(14)] public string sdkipv4 = "";
    }
}
