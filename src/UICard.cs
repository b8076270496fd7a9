/*
 * Fills the big card view from a Card. The art comes through the card's CSV row; the name, level
 * and quality sprite come from the card itself; the four ability labels are filled in one loop
 * from SYSCardSystem. Whether the info block shows depends on two settings, the display type and
 * the hide flag, so both setters go through SetDisplayType to work it out again.
 */
using UnityEngine;

/// <summary>
/// The big card view (UIBigCard_Prefab): art, name, level, abilities and where the card serves; a
/// check box for picking cards.
/// </summary>
public class UICard : MonoBehaviour
{
    public static string strChecked = "ButtonChoose_Tex";
    public static string strUncheck = "ButtonNot_Tex";

    public UITexture m_kTexCard;
    public UILabel m_kLabName;
    public UILabel m_kLabLevel;
    public UILabel m_kLabZhanli;
    public UILabel m_kLabWuli;
    public UILabel m_kLabZhili;
    public UILabel m_kLabBingli;
    public UILabel m_kLabState;
    public UISprite m_kSprQuality;
    public GameObject m_kInfo;
    public GameObject m_kCheckBox;
    public UISprite m_kCheckSpr;

    private EBigCardDisplayType m_eDisplayType = EBigCardDisplayType.DT_Big;
    private bool m_bInfoHide;

    /// <summary>Shows a card; an owned card (nGuid) shows its abilities with every bonus, any other its own.</summary>
    public void SetCard(Card kCard, ECardUsingState eState, int nGuid = SYSCardSystem.INVALID_GUID)
    {
        // A null card leaves every label showing what it showed before.
        if (kCard == null)
        {
            return;
        }
        CSVCard.Item kCsv = CSVCard.Instance().GetItem(kCard.GetCsvId());
        // Without a CSV row the previous art stays, but the labels below are still filled.
        if (kCsv != null)
        {
            RenderUtility.LoadUITexture(m_kTexCard, kCsv.strCard, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
        }
        m_kLabName.text = kCard.PrefixName() + kCard.Name();
        m_kLabLevel.text = kCard.GetLevel().ToString();
        m_kSprQuality.spriteName = UISmallCard.GetQualityColorImageString(kCard.Quality());
        // The two arrays are matched by position: label i shows ability i, so a new ability needs
        // an entry in both at the same index.
        UILabel[] kLabels = { m_kLabZhanli, m_kLabWuli, m_kLabZhili, m_kLabBingli };
        ECardAbility[] kAbilities = { ECardAbility.CA_Zhanli, ECardAbility.CA_Wuli, ECardAbility.CA_Zhili, ECardAbility.CA_Bingli };
        for (int i = 0; i < kLabels.Length; i++)
        {
            int n;
            // For a card given without a guid (INVALID_GUID), OnlySelfDataAbilityBonusType limits
            // which bonuses count; an owned card passes null instead.
            Singleton<SYSCardSystem>.Instance().GetCardAbility(nGuid, kCard, kAbilities[i], out n, nGuid == SYSCardSystem.INVALID_GUID ? SYSCardSystem.OnlySelfDataAbilityBonusType : null, 0);
            kLabels[i].text = n.ToString();
        }
        // The states are checked in this order. CUS_Free and any state past CUS_ResProduce in the
        // enum show an empty label, and every other state not named here shows
        // ConstString.Retinue.
        m_kLabState.text = eState == ECardUsingState.CUS_Commander ? ConstString.GoToBattle
            : eState == ECardUsingState.CUS_Shinv ? ConstString.MaidServant
            : eState == ECardUsingState.CUS_ResProduce ? ConstString.ResourceProduce
            : eState == ECardUsingState.CUS_Free || eState > ECardUsingState.CUS_ResProduce ? string.Empty : ConstString.Retinue;
    }

    public void SetCard(Card kCard, MagicWeapon kWeapon)
    {
        // The card is shown as free, with an empty state label, and without a guid, so only its
        // own abilities count.
        SetCard(kCard, ECardUsingState.CUS_Free);
    }

    public void SetDisplayType(EBigCardDisplayType eDisplayType)
    {
        m_eDisplayType = eDisplayType;
        // The info shows only in DT_Big and only while it is not hidden; for example, DT_Big with
        // the hide flag set keeps it off.
        m_kInfo.SetActive(m_eDisplayType == EBigCardDisplayType.DT_Big && !m_bInfoHide);
    }

    public void SetInfoHide(bool bHide)
    {
        m_bInfoHide = bHide;
        // Applies the stored display type again so that the new hide flag takes effect at once.
        SetDisplayType(m_eDisplayType);
    }
}
