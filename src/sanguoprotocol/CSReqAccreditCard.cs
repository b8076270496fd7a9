using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>Asks to send cards out on dispatch.</summary>
    [ProtoContract]
    public class CSReqAccreditCard
    {
        [ProtoMember(1)] public List<AccreditCardRequestNode> AccreditRequests = new List<AccreditCardRequestNode>();
    }
}
