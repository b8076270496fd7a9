/// <summary>
/// Keeps the player's mail list and the last opened mail.
/// </summary>
public class SYSMailSystem : Singleton<SYSMailSystem>
{
    public MailBaseAesst m_kMailAesst;
    public MailBaseData m_kMailDetail;

    public void OnMailAessetUpdate()
    {
        m_kMailAesst = PlayerData.Instance().GetDataObject<MailBaseAesst>(DataTypeIndex.DTI_MailAsset);
    }

    public void OnMailDetailInfoUpdate()
    {
        m_kMailDetail = PlayerData.Instance().GetDataObject<MailBaseData>(DataTypeIndex.DTI_MailDetailInfo);
    }
}
