using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>A magic weapon: its guid, table id, enhance level, base attributes, ultra skills and their experience, formula.</summary>
    [ProtoContract]
    public class OneMagicWeapon
    {
        [ProtoMember(1)] public int enhanceLev;
        [ProtoMember(2)] public int guid;
        [ProtoMember(3)] public int csvid;
        [ProtoMember(4)] public List<int> baseAttr = new List<int>();
        [ProtoMember(5)] public List<int> ultraAttr = new List<int>();
        [ProtoMember(6)] public List<int> ultraExp = new List<int>();
        [ProtoMember(7)] public int formulaId;
    }
}
