using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// The player's friend-invite state (PlayerData's DTI_InviteInfo).
/// </summary>
[ProtoContract]
public class InviteAesst
{
    [ProtoMember(1)]
    public List<int> iInviteState = new List<int>();
}
