using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>A battle the server hands out, and its outcome.</summary>
    [ProtoContract]
    public class BattleInfo
    {
        [ProtoMember(1)] public BattleData battledata;
        [ProtoMember(2)] public List<int> iparam = new List<int>();
        [ProtoMember(3)] public int iround;
        [ProtoMember(4)] public bool bWin;
        [ProtoMember(5)] public int iGetStar;
    }
}
