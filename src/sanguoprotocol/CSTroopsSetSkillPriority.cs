using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>Sets a troop's skill priority.</summary>
    [ProtoContract]
    public class CSTroopsSetSkillPriority
    {
        [ProtoMember(1)] public int troopindex;
        [ProtoMember(2)] public int Priority;
    }
}
