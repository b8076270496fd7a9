using ProtoBuf;

/// <summary>
/// The player's map enemies (PlayerData's DTI_Enemy).
/// </summary>
[ProtoContract]
public class EnemyAsset
{
}
