using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>A list of players (friend requests, strangers).</summary>
    [ProtoContract]
    public class FriendReqList
    {
        [ProtoMember(1)] public List<FriendData> kFriendReqList = new List<FriendData>();
    }
}
