using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>A guild war building's view.</summary>
    [ProtoContract]
    public class SCViewBuilding
    {
    }
}
