/// <summary>
/// The extra-reward activity (EAT_ExtraReward): draws of the marked lottery types (the row's nParam4..10 for
/// CLT_Normal..CLT_Qun) give nParam2 of reward type nParam1, nParam3 times.
/// </summary>
public class SYSActivityExtraReward : SYSAcivityBase
{
    private int m_nRewardType;
    private int m_nRewardNum;
    private int m_nLotCount;
    private int[] m_kLotTypeState = new int[(int)EExtraReward.EER_Max_Lottype];

    public override bool InitEx(CSVActivity.Item rItem)
    {
        m_nRewardType = rItem.nParam1;
        m_nRewardNum = rItem.nParam2;
        m_nLotCount = rItem.nParam3;
        m_kLotTypeState = new int[] { rItem.nParam4, rItem.nParam5, rItem.nParam6, rItem.nParam7, rItem.nParam8, rItem.nParam9, rItem.nParam10 };
        return true;
    }

    public int GetRewardType()
    {
        return m_nRewardType;
    }

    public int GetRewardNum()
    {
        return m_nRewardNum;
    }

    public int GetLotCount()
    {
        return m_nLotCount;
    }

    public int GetLotTypeState(int nLotType)
    {
        return nLotType > 0 && nLotType <= m_kLotTypeState.Length ? m_kLotTypeState[nLotType - 1] : 0;
    }
}
