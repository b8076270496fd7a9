using ProtoBuf;

/// <summary>
/// The player's challenge state (PlayerData's DTI_Challenge).
/// </summary>
[ProtoContract]
public class ChallengeDataAsset
{
    [ProtoMember(1)] public int iCount;
    [ProtoMember(2)] public int iChallengeID;
    [ProtoMember(3)] public int iLevelIndex;
    [ProtoMember(4)] public System.Collections.Generic.List<int> iItems = new System.Collections.Generic.List<int>();
}
