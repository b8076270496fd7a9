using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// The player's server-kept limit counters and open-feature bits (PlayerData's DTI_Limit).
/// </summary>
[ProtoContract]
public class LimitAsset
{
    [ProtoMember(1)]
    public List<int> IntFlag = new List<int>();
    [ProtoMember(2)]
    public int bitFlag;
}
