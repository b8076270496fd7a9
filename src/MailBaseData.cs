using ProtoBuf;

/// <summary>
/// One mail (PlayerData's DTI_MailDetailInfo, and a row of the mail list).
/// </summary>
[ProtoContract]
public class MailBaseData
{
    [ProtoMember(1)]
    public int bRead;
}
