using ProtoBuf;

/// <summary>
/// One opened mail (PlayerData's DTI_MailDetailInfo).
/// </summary>
[ProtoContract]
public class MailBaseData
{
}
