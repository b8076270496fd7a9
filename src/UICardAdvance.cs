using UnityEngine;

/// <summary>
/// The card screen's advance tab: the level, jade and card soul the next advance level needs; the
/// button asks the server to advance the card.
/// </summary>
public class UICardAdvance : MonoBehaviour
{
    public UILabel m_kLabAdvLevel;
    public UILabel m_kLabNeedLevel;
    public UILabel m_kLabNeedJade;
    public UILabel m_kLabNeedSoul;
    public GameObject m_kBtnAdvance;
    private int m_nGuid = SYSCardSystem.INVALID_GUID;
    private int m_nDirtyFlag = -1;

    void Awake()
    {
        UIEventListener.Get(m_kBtnAdvance).onClick += OnAdvance;
    }

    void Update()
    {
        if (m_nDirtyFlag != Singleton<SYSCardSystem>.Instance().GetDirtyFlag())
        {
            Refresh();
        }
    }

    public void SetCardData(int nGuid)
    {
        m_nGuid = nGuid;
        Refresh();
    }

    void Refresh()
    {
        m_nDirtyFlag = Singleton<SYSCardSystem>.Instance().GetDirtyFlag();
        Card kCard = Singleton<SYSCardSystem>.Instance().FindOneCard(m_nGuid);
        if (kCard == null)
        {
            return;
        }
        CSVCardAdvanceLevel.Item kItem = SYSCardSystem.GetAdvanceItem(kCard);
        m_kLabAdvLevel.text = kCard.GetAdvancedLevel().ToString();
        m_kLabNeedLevel.text = kItem == null ? "-" : kItem.nCardLevel.ToString();
        m_kLabNeedJade.text = kItem == null ? "-" : kItem.nJade.ToString();
        m_kLabNeedSoul.text = kItem == null ? "-" : kItem.nCardSoul.ToString();
        // The card screen's big card shows the new level and power too.
        UICardOperation kOperation = NGUITools.FindInParents<UICardOperation>(gameObject);
        if (kOperation != null)
        {
            kOperation.RefreshCard();
        }
    }

    /// <summary>Refused when the card cannot advance further, is below the level the advance needs, or lacks jade or soul.</summary>
    void OnAdvance(GameObject kGo)
    {
        Card kCard = Singleton<SYSCardSystem>.Instance().FindOneCard(m_nGuid);
        CSVCardAdvanceLevel.Item kItem = kCard == null ? null : SYSCardSystem.GetAdvanceItem(kCard);
        if (kItem == null || kCard.GetLevel() < kItem.nCardLevel || SYSInfoSystem.Instance().GetJade() < kItem.nJade)
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_Card_CanNotAdvance);
            return;
        }
        if (SYSInfoSystem.Instance().GetCardSoul() < kItem.nCardSoul)
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.CardSoulNotEnough);
            return;
        }
        Singleton<SYSCardSystem>.Instance().SendCardRequest(ProtocolType.CS_CARD_ADVANCED, m_nGuid);
    }
}
