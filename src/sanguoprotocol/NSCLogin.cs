/*
 * Protobuf login reply; strMac sits under tag 4 here, not 3 as in NCSLogin, and playerid,
 * accountID and jsonParam are added.
 */
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The login reply.</summary>
    [ProtoContract]
    public class NSCLogin
    {
        [ProtoMember(1)] public int uid;
        [ProtoMember(2)] public int aid;
        [ProtoMember(3)] public int playerid;
        [ProtoMember(4)] public string strMac = "";
        [ProtoMember(5)] public int serverid;
        [ProtoMember(6)] public string accountID = "";
        [ProtoMember(7)] public string jsonParam = "";
    }
}
