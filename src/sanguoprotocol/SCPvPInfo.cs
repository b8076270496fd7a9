/*
 * Protobuf description of a PvP target: ids and type, resource and stat ints, a name, and a list
 * of WarriorInfo entries.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>A PvP target.</summary>
    [ProtoContract]
    public class SCPvPInfo
    {
        [ProtoContract]
        public class WarriorInfo
        {
            [ProtoMember(1)] public int csvcardid;
            [ProtoMember(2)] public int iLevelAdvance;
            /// <summary>
            /// kTroopInfo is a nested SingleCard message left null when tag 3 is absent.
            /// </summary>
            [ProtoMember(3)] public SingleCard kTroopInfo;
        }

        /// <summary>
        /// pvptype, nid and ntargetplayerid share their names with CSStartPvP but sit under
        /// different tags here.
        /// </summary>
        [ProtoMember(1)] public int pvptype;
        [ProtoMember(2)] public int nid;
        [ProtoMember(3)] public int ntargetplayerid;
        [ProtoMember(4)] public int resourcevalue;
        [ProtoMember(5)] public int force;
        [ProtoMember(6)] public int intelligence;
        [ProtoMember(7)] public int troops;
        [ProtoMember(8)] public string strName = "";
        [ProtoMember(9)] public List<WarriorInfo> kWarriorInfo = new List<WarriorInfo>();
    }
}
