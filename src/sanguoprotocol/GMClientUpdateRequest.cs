/*
 * Protobuf command carrying parallel string and int parameter lists, the target and source as
 * ints, and a signature string that starts empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>A GM command typed in the client.</summary>
    [ProtoContract]
    public class GMClientUpdateRequest
    {
        [ProtoMember(1)] public List<string> strparam = new List<string>();
        [ProtoMember(2)] public List<int> intparam = new List<int>();
        [ProtoMember(3)] public int destServer;
        [ProtoMember(4)] public int srcClient;
        [ProtoMember(5)] public string signature = "";
    }
}
