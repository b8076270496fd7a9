/*
 * Protobuf troop list plus the battle settings also found in SCAckBattleSetting, here under tags 2
 * and 3.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The player's troops and battle settings.</summary>
    [ProtoContract]
    public class SCDataTroops
    {
        [ProtoContract]
        public class OneTroop
        {
            /// <summary>
            /// Each OneTroop names six slots by int guid; a slot whose tag is absent reads as zero.
            /// </summary>
            [ProtoMember(1)] public int commandercardguid;
            [ProtoMember(2)] public int xianfengcardguid;
            [ProtoMember(3)] public int junshicardguid;
            [ProtoMember(4)] public int fujiangcardguid;
            [ProtoMember(5)] public int shinvcardguid;
            [ProtoMember(6)] public int magicweaponguid;
            [ProtoMember(7)] public float fx;
            [ProtoMember(8)] public float fy;
            /// <summary>
            /// zhanfa and SkillPriority are plain ints with no range enforced by the type.
            /// </summary>
            [ProtoMember(9)] public int zhanfa;
            [ProtoMember(10)] public int SkillPriority;
        }

        [ProtoMember(1)] public List<OneTroop> troops = new List<OneTroop>();
        [ProtoMember(2)] public bool autoBattle;
        [ProtoMember(3)] public int battleSpeed;
    }
}
