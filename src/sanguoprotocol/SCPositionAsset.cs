using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The player's positions.</summary>
    [ProtoContract]
    public class SCPositionAsset
    {
    }
}
