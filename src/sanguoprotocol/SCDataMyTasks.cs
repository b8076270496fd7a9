using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The story task progress.</summary>
    [ProtoContract]
    public class SCDataMyTasks
    {
        [ProtoMember(1)] public int finishedtaskid;
    }
}
