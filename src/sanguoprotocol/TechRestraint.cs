using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The tech levels and restraint factors of one side.</summary>
    [ProtoContract]
    public class TechRestraint
    {
        [ProtoMember(1)] public float fQiangToQi;
        [ProtoMember(2)] public float fQiToGong;
        [ProtoMember(3)] public float fGongToQiang;
        [ProtoMember(4)] public int QiLevel;
        [ProtoMember(5)] public int QiangLevel;
        [ProtoMember(6)] public int GongLevel;
    }
}
