using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>Asks to break cards up.</summary>
    [ProtoContract]
    public class CSCardDecompose
    {
        [ProtoMember(1)] public List<int> cardguid = new List<int>();
    }
}
