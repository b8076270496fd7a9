using ProtoBuf;

/// <summary>
/// The player's count in one accumulation activity and the reward steps already claimed.
/// </summary>
[ProtoContract]
public class AccumulationActivityPlayerData
{
    [ProtoMember(1)]
    public int iActivityId;
    [ProtoMember(2)]
    public int iCount;
    [ProtoMember(3)]
    public int iRewardedStep;
}
