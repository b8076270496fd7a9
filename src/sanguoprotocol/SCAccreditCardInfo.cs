/*
 * Protobuf message of dispatch card nodes, an unsigned event_count and a list of uint rewards,
 * both lists starting empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The cards out on dispatch.</summary>
    [ProtoContract]
    public class SCAccreditCardInfo
    {
        [ProtoMember(1)] public List<AccreditCardNode> AccreditCards = new List<AccreditCardNode>();
        [ProtoMember(2)] public uint event_count;
        [ProtoMember(3)] public List<uint> rewards = new List<uint>();
    }
}
