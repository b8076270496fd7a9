/*
 * Protobuf request of ids and flags; bDebug is an int rather than a bool, and jsonParam is carried
 * as a plain string.
 */
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>Asks to enter the game after login.</summary>
    [ProtoContract]
    public class NEnterGame
    {
        [ProtoMember(1)] public int uid;
        [ProtoMember(2)] public int playerid;
        [ProtoMember(3)] public int bDebug;
        [ProtoMember(4)] public int serverid;
        [ProtoMember(5)] public string accountID = "";
        [ProtoMember(6)] public string jsonParam = "";
    }
}
