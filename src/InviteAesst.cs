using ProtoBuf;

/// <summary>
/// The player's friend-invite state (PlayerData's DTI_InviteInfo).
/// </summary>
[ProtoContract]
public class InviteAesst
{
}
