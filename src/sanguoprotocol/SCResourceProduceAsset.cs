/*
 * Protobuf production state: three int ids, a list of Unit entries each with an int bValid, a
 * level and a long lastgettime, and plunder counters and times.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The resource production state.</summary>
    [ProtoContract]
    public class SCResourceProduceAsset
    {
        [ProtoContract]
        public class Unit
        {
            [ProtoMember(1)] public int bValid;
            [ProtoMember(2)] public int iLevel;
            [ProtoMember(3)] public long lastgettime;
        }

        [ProtoMember(1)] public int giud1;
        [ProtoMember(2)] public int giud2;
        [ProtoMember(3)] public int giud3;
        [ProtoMember(4)] public List<Unit> arrUnit = new List<Unit>();
        [ProtoMember(5)] public int successcount;
        /// <summary>
        /// Times are carried as longs, and the type does not fix their unit.
        /// </summary>
        [ProtoMember(6)] public long lastlosttime;
        [ProtoMember(7)] public long lastplundertime;
    }
}
