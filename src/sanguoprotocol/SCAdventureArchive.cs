using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The offline adventure archive.</summary>
    [ProtoContract]
    public class SCAdventureArchive
    {
    }
}
