/*
 * Protobuf list of Soldire entries, each an int level with its own itemsLevel list.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The soldier tech levels, by military type.</summary>
    [ProtoContract]
    public class SCDataSoldiresTech
    {
        [ProtoContract]
        public class Soldire
        {
            [ProtoMember(1)] public int level;
            /// <summary>
            /// itemsLevel starts empty per entry, so a Soldire without tag 2 has an empty list.
            /// </summary>
            [ProtoMember(2)] public List<int> itemsLevel = new List<int>();
        }

        [ProtoMember(1)] public List<Soldire> soldires = new List<Soldire>();
    }
}
