using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The answer to CSCreateChar: 0 created, 1 the name is taken.</summary>
    [ProtoContract]
    public class SCCreateCharResult
    {
        [ProtoMember(1)] public int result;
    }
}
