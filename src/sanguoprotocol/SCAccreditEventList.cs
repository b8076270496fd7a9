/*
 * Protobuf wrapper around one repeated uint list, empty when no events arrive.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The dispatch event record.</summary>
    [ProtoContract]
    public class SCAccreditEventList
    {
        [ProtoMember(1)] public List<uint> events = new List<uint>();
    }
}
