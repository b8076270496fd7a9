using ProtoBuf;

/// <summary>
/// The player's challenge state (PlayerData's DTI_Challenge).
/// </summary>
[ProtoContract]
public class ChallengeDataAsset
{
}
