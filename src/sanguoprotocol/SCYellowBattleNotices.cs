/*
 * Protobuf notice list with an int nVersion and Notice entries pairing an int nZhanli with a name;
 * the list starts empty and keeps message order.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The yellow battle notices.</summary>
    [ProtoContract]
    public class SCYellowBattleNotices
    {
        [ProtoContract]
        public class Notice
        {
            [ProtoMember(1)] public int nZhanli;
            [ProtoMember(2)] public string sName = "";
        }

        [ProtoMember(1)] public int nVersion;
        [ProtoMember(2)] public List<Notice> kNotice = new List<Notice>();
    }
}
