/*
 * Protobuf activity state of nZhanli, an int nVersion, and a list of PlayerRecord entries with
 * rank, name and nKilledWarriors.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The yellow battle state.</summary>
    [ProtoContract]
    public class SCYellowBattleActivityInfo
    {
        [ProtoContract]
        public class PlayerRecord
        {
            [ProtoMember(1)] public int nRank;
            [ProtoMember(2)] public string sName = "";
            [ProtoMember(3)] public int nKilledWarriors;
        }

        /// <summary>
        /// nZhanli is a long here, while SCYellowBattleNotices carries it as an int.
        /// </summary>
        [ProtoMember(1)] public long nZhanli;
        [ProtoMember(2)] public int nVersion;
        [ProtoMember(3)] public List<PlayerRecord> playerRecord = new List<PlayerRecord>();
    }
}
