using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>Asks to change the battle settings.</summary>
    [ProtoContract]
    public class CSReqBattleSetting
    {
        [ProtoMember(1)] public bool autoBattle;
        [ProtoMember(2)] public int battleSpeed;
    }
}
