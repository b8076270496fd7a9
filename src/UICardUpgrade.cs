using UnityEngine;

/// <summary>
/// The card screen's level-up tab: the card's level and what the next level costs (card soul, and
/// blood for diamond cards); the button asks the server for one level.
/// </summary>
public class UICardUpgrade : MonoBehaviour
{
    public UILabel m_kLabLevel;
    public UILabel m_kLabZhanli;
    public UILabel m_kLabNeedSoul;
    public UILabel m_kLabNeedBlood;
    public GameObject m_kBtnUpgrade;
    private int m_nGuid = SYSCardSystem.INVALID_GUID;
    private int m_nDirtyFlag = -1;

    void Awake()
    {
        UIEventListener.Get(m_kBtnUpgrade).onClick += OnUpgrade;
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
        int nZhanli;
        Singleton<SYSCardSystem>.Instance().GetCardAbility(m_nGuid, null, ECardAbility.CA_Zhanli, out nZhanli, null, 0);
        CSVCardLevel.Item kNext = CSVCardLevel.Instance().GetItem(kCard.GetLevel() + 1);
        m_kLabLevel.text = kCard.GetLevel().ToString();
        m_kLabZhanli.text = nZhanli.ToString();
        m_kLabNeedSoul.text = kNext == null ? "-" : NeedSoul(kCard, kNext).ToString();
        m_kLabNeedBlood.text = kNext == null ? "-" : NeedBlood(kCard, kNext).ToString();
        // The card screen's big card shows the new level and power too.
        UICardOperation kOperation = NGUITools.FindInParents<UICardOperation>(gameObject);
        if (kOperation != null)
        {
            kOperation.RefreshCard();
        }
    }

    static int NeedSoul(Card kCard, CSVCardLevel.Item kNext)
    {
        return SYSCardSystem.IsFuCard(kCard) ? kNext.nFSNeedCardSoul : kNext.nNeedCardSoul;
    }

    static int NeedBlood(Card kCard, CSVCardLevel.Item kNext)
    {
        return SYSCardSystem.IsFuCard(kCard) ? kNext.nNeedBloodJade : 0;
    }

    /// <summary>Refused at the level cap (the table's end or the player's card level limit) or without the soul or blood.</summary>
    void OnUpgrade(GameObject kGo)
    {
        Card kCard = Singleton<SYSCardSystem>.Instance().FindOneCard(m_nGuid);
        if (kCard == null)
        {
            return;
        }
        CSVCardLevel.Item kNext = CSVCardLevel.Instance().GetItem(kCard.GetLevel() + 1);
        int nMax = PlayerData.Instance().GetIndexLimitValue((int)ELimitIntIndex.LII_CardUpgrade);
        if (kNext == null || (nMax > 0 && kCard.GetLevel() >= nMax))
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.LevelLimit);
            return;
        }
        if (SYSInfoSystem.Instance().GetCardSoul() < NeedSoul(kCard, kNext))
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.CardSoulNotEnough);
            return;
        }
        if (SYSInfoSystem.Instance().GetBlood() < NeedBlood(kCard, kNext))
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.BloodNotEnough);
            return;
        }
        Singleton<SYSCardSystem>.Instance().SendCardRequest(ProtocolType.CS_CARD_UPGRADE, m_nGuid);
    }

    /// <summary>The upgrade guide's last step presses the button.</summary>
    public void GuideUpgrade(int nStep)
    {
        if (nStep == 4)
        {
            OnUpgrade(m_kBtnUpgrade);
        }
    }
}
