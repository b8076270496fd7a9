/*
 * Protobuf container of friend records plus three int counters; kFriendAesst starts empty and is
 * appended to on deserialization.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The friend list and friend points.</summary>
    [ProtoContract]
    public class FriendAesst
    {
        [ProtoMember(1)] public List<FriendData> kFriendAesst = new List<FriendData>();
        [ProtoMember(2)] public int iFriendLimit;
        [ProtoMember(3)] public int iFriendValue;
        [ProtoMember(4)] public int iFriendValue_KK;
    }
}
