/*
 * Protobuf result of an adventure id and an int list that starts empty and is appended in message
 * order.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>An offline adventure's result.</summary>
    [ProtoContract]
    public class SCAdventureResult
    {
        [ProtoMember(1)] public int nAdventureID;
        [ProtoMember(2)] public List<int> nAdventureResultList = new List<int>();
    }
}
