using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>A rank list (CSVTopList type): when it was made and is next reset, the player's rank (-1: out of it) and its rows, best first.</summary>
    [ProtoContract]
    public class SCTopList
    {
        [ProtoContract]
        public class Row
        {
            [ProtoMember(1)] public int playerID;
            [ProtoMember(2)] public string name = "";
            [ProtoMember(3)] public int zhanli;
            [ProtoMember(4)] public int value;
        }

        [ProtoMember(1)] public int type;
        [ProtoMember(2)] public int updateTime;
        [ProtoMember(3)] public int resetTime;
        [ProtoMember(4)] public int myRank;
        [ProtoMember(5)] public List<Row> rows = new List<Row>();
    }
}
