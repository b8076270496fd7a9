/*
 * Protobuf list of Player entries, each giving a player id, name, zhanLevel and a card and skill
 * id.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>Players coming into (or leaving) the player's view in town.</summary>
    [ProtoContract]
    public class SCPlayerView
    {
        [ProtoContract]
        public class Player
        {
            [ProtoMember(1)] public uint playerid;
            [ProtoMember(2)] public string playername = "";
            [ProtoMember(3)] public int zhanLevel;
            [ProtoMember(4)] public int coreWarriorCardId;
            [ProtoMember(5)] public int coreWarriorSkillId;
        }

        /// <summary>
        /// players starts empty and keeps message order.
        /// </summary>
        [ProtoMember(1)] public List<Player> players = new List<Player>();
    }
}
