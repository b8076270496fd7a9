using UnityEngine;

/// <summary>
/// One stone slot of a card: its level, the stones held and the card soul the next level costs; the
/// button asks the server to raise it, which takes one stone of its kind.
/// </summary>
public class UICardStoneItem : MonoBehaviour
{
    public UILabel m_kLabLevel;
    public UILabel m_kLabCount;
    public UILabel m_kLabNeedSoul;
    public GameObject m_kUpgradeBtn;
    private int m_nGuid = SYSCardSystem.INVALID_GUID;
    private int m_nGem;

    void Awake()
    {
        UIEventListener.Get(m_kUpgradeBtn).onClick += OnUpgradeStone;
    }

    public void SetData(int nGuid, int nGem)
    {
        m_nGuid = nGuid;
        m_nGem = nGem;
        Card kCard = Singleton<SYSCardSystem>.Instance().FindOneCard(nGuid);
        if (kCard == null)
        {
            return;
        }
        CSVCardAdvanced.Item kNext = CSVCardAdvanced.Instance().GetItem(kCard.GetStone(nGem) + 1);
        m_kLabLevel.text = kCard.GetStone(nGem).ToString();
        m_kLabCount.text = Singleton<SYSCardSystem>.Instance().GetStoneCount(nGem).ToString();
        m_kLabNeedSoul.text = kNext == null ? "-" : SYSCardSystem.StoneUpgradeSoul(kNext, nGem).ToString();
    }

    /// <summary>Refused past the stone's top level or the table, without a stone, or without the soul.</summary>
    public void OnUpgradeStone(GameObject kGo)
    {
        Card kCard = Singleton<SYSCardSystem>.Instance().FindOneCard(m_nGuid);
        if (kCard == null)
        {
            return;
        }
        int nLevel = kCard.GetStone(m_nGem) + 1;
        CSVCardAdvanced.Item kNext = CSVCardAdvanced.Instance().GetItem(nLevel);
        if (kNext == null || nLevel > (int)EStoneDesc.SD_MaxLevel || Singleton<SYSCardSystem>.Instance().GetStoneCount(m_nGem) < 1)
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_CARD_STONELIMIT);
            return;
        }
        if (SYSInfoSystem.Instance().GetCardSoul() < SYSCardSystem.StoneUpgradeSoul(kNext, m_nGem))
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.CardSoulNotEnough);
            return;
        }
        Singleton<SYSCardSystem>.Instance().SendCardRequest(ProtocolType.CS_CARDSTONE_UPGRADE, m_nGuid, m_nGem);
    }
}
