/*
 * A protobuf contract; the member numbers 1 to 6 are the wire tags, so renumbering them breaks
 * messages that are already exchanged.
 */
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The player's position and destination in the city.</summary>
    [ProtoContract]
    public class CSMove
    {
        [ProtoMember(1)] public int prototype;
        /// <summary>
        /// Only x and z are sent, with no height.
        /// </summary>
        [ProtoMember(2)] public float posx;
        [ProtoMember(3)] public float posz;
        [ProtoMember(4)] public float destposx;
        [ProtoMember(5)] public float destposz;
        [ProtoMember(6)] public int mapid;
    }
}
