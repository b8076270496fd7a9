using UnityEngine;

/// <summary>
/// The big card view of one of the player's cards, by guid.
/// </summary>
public class UIPlayerCard : MonoBehaviour
{
    private int m_nGuid = SYSCardSystem.INVALID_GUID;

    public int GetGuid()
    {
        return m_nGuid;
    }

    /// <summary>Shows the card; bShowState also shows where it serves.</summary>
    public void SetCardGuid(int nGuid, bool bShowState)
    {
        m_nGuid = nGuid;
        ECardUsingState eState = bShowState ? Singleton<SYSCardSystem>.Instance().CardUsingState(nGuid, false) : ECardUsingState.CUS_Free;
        GetComponent<UICard>().SetCard(Singleton<SYSCardSystem>.Instance().FindOneCard(nGuid), eState, nGuid);
    }

    public void SetCardWithOutTroop(int nGuid, bool bShowState)
    {
        SetCardGuid(nGuid, bShowState);
    }

    public void SetDisplayType(EBigCardDisplayType eDisplayType)
    {
        GetComponent<UICard>().SetDisplayType(eDisplayType);
    }
}
