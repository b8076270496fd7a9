using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// The player's reserved server values, 32-bit and 64-bit (PlayerData's DTI_Reserved).
/// </summary>
[ProtoContract]
public class ReservedDataAsset
{
    [ProtoMember(1)]
    public List<int> Int32Data = new List<int>();
    [ProtoMember(2)]
    public List<long> Int64Data = new List<long>();
}
