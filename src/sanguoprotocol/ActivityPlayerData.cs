using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The player's progress in one activity.</summary>
    [ProtoContract]
    public class ActivityPlayerData
    {
        [ProtoMember(1)] public int iID;
        [ProtoMember(2)] public List<int> iParam = new List<int>();
    }
}
