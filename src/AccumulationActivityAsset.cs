using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// The player's progress in the accumulated-recharge activities (PlayerData's DTI_AccumulationActivityAsset).
/// </summary>
[ProtoContract]
public class AccumulationActivityAsset
{
    [ProtoMember(1)]
    public List<AccumulationActivityPlayerData> kAccumulationActivityAsset = new List<AccumulationActivityPlayerData>();
}
