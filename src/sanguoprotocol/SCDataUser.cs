using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The player's id, name and avatar.</summary>
    [ProtoContract]
    public class SCDataUser
    {
        [ProtoMember(1)] public uint uiPlayerID;
        [ProtoMember(2)] public string playername = "";
        [ProtoMember(3)] public int avatarmodel;
    }
}
