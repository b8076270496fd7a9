using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// The player's mail list (PlayerData's DTI_MailAsset).
/// </summary>
[ProtoContract]
public class MailBaseAesst
{
    [ProtoMember(1)]
    public List<MailBaseData> kMailBaseAesst = new List<MailBaseData>();
}
