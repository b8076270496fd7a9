/*
 * Fills a UISmallCard from a card built from a table id, level and advance level rather than from
 * an owned card, so no usage state is shown. SetCardId computes combat power itself and loads the
 * portrait texture, while SetCardInfo takes combat power from the caller. Both disable the sibling
 * guid-based filler first.
 */
using UnityEngine;

public class UISmallCardById : MonoBehaviour {
    public UISmallCard m_kUISmallCard;

	public void TurnAround()
	{
		m_kUISmallCard.TurnAround();
	}

	public void SetSurface(UISmallCard.CARD_UI_SURFACE eSurface)
	{
		m_kUISmallCard.SetSurface(eSurface);
	}

    // Update is called once per frame
    void Update() {

    }

    #region External Methods

    public void SetCardId(int nCardID, int nLevel, int nAdvLevel)
    {
        // Otherwise the guid-based filler would redraw the shared widgets on its own dirty checks
        // and overwrite this card.
        UISmallCardByGuid cG = gameObject.GetComponent<UISmallCardByGuid>();
        if (cG != null)
        {
            cG.enabled = false;
        }
        enabled = true;
        // A new Card built from the given values; it is not looked up in the player's collection.
        Card kCard = new Card( nCardID, nLevel, nAdvLevel);

        m_kUISmallCard.m_kStateOutline.gameObject.SetActive(false);
        m_kUISmallCard.m_kStateDesc.text = string.Empty;
        m_kUISmallCard.m_kPrefixName.text = kCard.PrefixName();
        m_kUISmallCard.m_kName.text = kCard.Name();
        m_kUISmallCard.m_kLabLevel.text = kCard.GetLevel().ToString();
        int iZhanli = 0;
        // No guid is passed, so the ability is read from the built card with only its own data
        // bonuses.
        Singleton<SYSCardSystem>.Instance().GetCardAbility(SYSCardSystem.INVALID_GUID, kCard, ECardAbility.CA_Zhanli, out iZhanli, SYSCardSystem.OnlySelfDataAbilityBonusType, 0);
        m_kUISmallCard.m_kLabZhanliNum.text = iZhanli.ToString();
        m_kUISmallCard.m_kSprCountryColor.spriteName = UISmallCard.GetCountryColorImageString(kCard.Country());
        m_kUISmallCard.m_kSprQualityColor.spriteName = UISmallCard.GetQualityColorImageString(kCard.Quality());
        m_kUISmallCard.m_kSprWeapons.spriteName = UISmallCard.GetWeaponImageString((int)kCard.Militype());
        CSVCard.Item kCsv = CSVCard.Instance().GetItem(kCard.GetCsvId());
        if (kCsv != null)
        {
            // Loads the texture named in the table row into the icon; a missing row leaves the
            // previous texture in place.
            RenderUtility.LoadUITexture(m_kUISmallCard.m_kWarriorIconTexture, kCsv.strCard, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
        }
    }

    public void SetCardInfo(int nCardID, int nLevel, int nAdvLevel, int iZhanli)
    {
        UISmallCardByGuid cG = gameObject.GetComponent<UISmallCardByGuid>();
        if (cG != null)
        {
            cG.enabled = false;
        }
        enabled = true;
        Card kCard = new Card(nCardID, nLevel, nAdvLevel);

        m_kUISmallCard.m_kStateOutline.gameObject.SetActive(false);
        m_kUISmallCard.m_kStateDesc.text = string.Empty;
        m_kUISmallCard.m_kPrefixName.text = kCard.PrefixName();
        // Shows the table name here, whereas SetCardId uses Name(); the icon texture is not loaded
        // in this method.
        m_kUISmallCard.m_kName.text = kCard.CsvName();
        m_kUISmallCard.m_kLabLevel.text = kCard.GetLevel().ToString();
        // Shows the caller's value as given.
        m_kUISmallCard.m_kLabZhanliNum.text = iZhanli.ToString();
        m_kUISmallCard.m_kSprCountryColor.spriteName = UISmallCard.GetCountryColorImageString(kCard.Country());
        m_kUISmallCard.m_kSprQualityColor.spriteName = UISmallCard.GetQualityColorImageString(kCard.Quality());
        m_kUISmallCard.m_kSprWeapons.spriteName = UISmallCard.GetWeaponImageString((int)kCard.Militype());
        CSVCard.Item kCsv = CSVCard.Instance().GetItem(kCard.GetCsvId());
        if (kCsv != null)
        {
        }
    }
    #endregion

    #region Private Methods

    #endregion

}
