using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>Asks for another player's basic info.</summary>
    [ProtoContract]
    public class CSGetPlayerBasicInfo
    {
        [ProtoMember(1)] public uint plid;
    }
}
