using ProtoBuf;

/// <summary>
/// The player's mail list (PlayerData's DTI_MailAsset).
/// </summary>
[ProtoContract]
public class MailBaseAesst
{
}
