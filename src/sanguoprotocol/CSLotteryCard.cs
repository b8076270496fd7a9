using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>Asks for a card lottery draw.</summary>
    [ProtoContract]
    public class CSLotteryCard
    {
        [ProtoMember(1)] public int prototype;
        [ProtoMember(2)] public int lotteryType;
        [ProtoMember(3)] public int times;
    }
}
