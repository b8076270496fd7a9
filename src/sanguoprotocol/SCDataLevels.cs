/*
 * Protobuf message of three separate int lists; nothing in the type keeps normalopen and
 * normalstars the same length.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The levels' open flags and stars.</summary>
    [ProtoContract]
    public class SCDataLevels
    {
        [ProtoMember(1)] public List<int> normalopen = new List<int>();
        [ProtoMember(2)] public List<int> normalstars = new List<int>();
        [ProtoMember(3)] public List<int> hellstars = new List<int>();
    }
}
