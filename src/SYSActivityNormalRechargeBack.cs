using sanguoprotocol;

/// <summary>
/// The recharge-back activity (EAT_NormalRechargeBack): a bonus on each shop goods until it has been paid back
/// (the player's iParam of that goods index set).
/// </summary>
public class SYSActivityNormalRechargeBack : SYSAcivityBase
{
    public bool CanRechargeBack(int nIndex)
    {
        ActivityPlayerData kData = Singleton<SYSActivitySystem>.Instance().GetPlayerDataById(m_iAcivityID);
        return kData == null || nIndex < 0 || nIndex >= kData.iParam.Count || kData.iParam[nIndex] == 0;
    }
}
