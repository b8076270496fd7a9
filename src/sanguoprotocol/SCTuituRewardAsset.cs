/*
 * Protobuf wrapper around one int status list, appended in message order.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The level reward states.</summary>
    [ProtoContract]
    public class SCTuituRewardAsset
    {
        [ProtoMember(1)] public List<int> status = new List<int>();
    }
}
