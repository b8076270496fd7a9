using System.Collections.Generic;
using ProtoBuf;
using sanguoprotocol;

/// <summary>
/// The player's progress in the activities (PlayerData's DTI_ActivityAsset).
/// </summary>
[ProtoContract]
public class ActivityAsset
{
    [ProtoMember(1)]
    public List<ActivityPlayerData> kActivityAsset = new List<ActivityPlayerData>();
}
