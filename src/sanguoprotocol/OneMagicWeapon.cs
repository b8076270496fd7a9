using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>A magic weapon.</summary>
    [ProtoContract]
    public class OneMagicWeapon
    {
        [ProtoMember(1)] public int enhanceLev;
    }
}
