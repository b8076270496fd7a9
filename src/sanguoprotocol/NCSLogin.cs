/*
 * Protobuf login request of int ids and three strings; strMac, strAID and strSesionID start empty,
 * so missing tags read as empty rather than null.
 */
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The login request.</summary>
    [ProtoContract]
    public class NCSLogin
    {
        [ProtoMember(1)] public int uid;
        [ProtoMember(2)] public int aid;
        [ProtoMember(3)] public string strMac = "";
        [ProtoMember(4)] public int reqid;
        [ProtoMember(5)] public int serverid;
        [ProtoMember(6)] public int vesionid;
        [ProtoMember(7)] public string strAID = "";
        [ProtoMember(8)] public string strSesionID = "";
    }
}
