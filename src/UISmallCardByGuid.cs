/*
 * Fills a UISmallCard from a card the player owns, looked up by guid, and redraws it whenever the
 * card system's or the troop data's dirty counter changes. SetCardGuid turns this component on and
 * the sibling id-based filler off, so only one of the two writes the shared widgets.
 */
using UnityEngine;

public class UISmallCardByGuid : MonoBehaviour {
    public UISmallCard m_kUISmallCard;
    private int m_nGuid;
    /// <summary>
    /// These hold the last counters seen; while they match the current ones, LateUpdate does
    /// nothing.
    /// </summary>
    private int m_nDirtyFlag = 0;
    private int m_nTroopDityFlag = 0;

	public void TurnAround()
	{
		m_kUISmallCard.TurnAround();
	}

	public void SetSurface(UISmallCard.CARD_UI_SURFACE eSurface)
	{
		m_kUISmallCard.SetSurface(eSurface);
	}

	void LateUpdate(){
		// Each counter is checked on its own, so a frame in which both changed redraws twice.
		if (m_nDirtyFlag != Singleton<SYSCardSystem>.Instance().GetDirtyFlag())
		{
			refreshUI();
			// The counter is read again after the redraw and stored.
			m_nDirtyFlag = Singleton<SYSCardSystem>.Instance().GetDirtyFlag();
		}
		if (m_nTroopDityFlag != PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Troops))
		{
			refreshUI();
			m_nTroopDityFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Troops);
		}
    }

    #region Externals

    public void SetCardGuid(int nGuid, int nCalcElement)
    {
        // Disabling the sibling keeps it from overwriting the widgets this component now fills.
        UISmallCardById cId = gameObject.GetComponent<UISmallCardById>();
        if (cId != null)
        {
            cId.enabled = false;
        }
        enabled = true;
        m_nGuid = nGuid;
        refreshUI();
    }

    #endregion

    void refreshUI()
    {
		// refresh member name 
		// refresh texture color by weapontype
		Card kCard = Singleton<SYSCardSystem>.Instance().FindOneCard(m_nGuid);
		// An unknown guid logs a warning and leaves the widgets as they were.
		if( null == kCard)
		{
			Debug.LogWarning("Can not found card guid: " + m_nGuid );
			return;
		}

        // The usage state picks the status text, and any state not listed shows "Error". The
        // outline is shown for every state except free.
        ECardUsingState eUseState = Singleton<SYSCardSystem>.Instance().CardUsingState(m_nGuid, false);
        if (eUseState == ECardUsingState.CUS_Free)
        {
            m_kUISmallCard.m_kStateDesc.text = string.Empty;
        }
        else if (eUseState == ECardUsingState.CUS_Commander)
        {
            m_kUISmallCard.m_kStateDesc.text = ConstString.GoToBattle;
        }
        else if (eUseState == ECardUsingState.CUS_Xianfeng ||
                    eUseState == ECardUsingState.CUS_Junshi ||
                    eUseState == ECardUsingState.CUS_Fujiang)
        {
            m_kUISmallCard.m_kStateDesc.text = ConstString.Retinue;
        }
        else if (eUseState == ECardUsingState.CUS_Shinv)
        {
            m_kUISmallCard.m_kStateDesc.text = ConstString.MaidServant;
        }
        else if (eUseState == ECardUsingState.CUS_ResProduce)
        {
            m_kUISmallCard.m_kStateDesc.text = ConstString.ResourceProduce;
        }
        else
        {
            m_kUISmallCard.m_kStateDesc.text = "Error";
        }
        m_kUISmallCard.m_kStateOutline.gameObject.SetActive(eUseState != ECardUsingState.CUS_Free);
		
		m_kUISmallCard.m_kPrefixName.text = kCard.PrefixName();
		m_kUISmallCard.m_kName.text = kCard.Name();
		m_kUISmallCard.m_kLabLevel.text = kCard.GetLevel().ToString();
		int iZhanli = 0;
		// Combat power comes from the card system by guid, with no card object passed.
		Singleton<SYSCardSystem>.Instance().GetCardAbility( m_nGuid, null, ECardAbility.CA_Zhanli, out iZhanli, null, 0);
		m_kUISmallCard.m_kLabZhanliNum.text = iZhanli.ToString();
		m_kUISmallCard.m_kSprCountryColor.spriteName = UISmallCard.GetCountryColorImageString( kCard.Country());
		m_kUISmallCard.m_kSprQualityColor.spriteName = UISmallCard.GetQualityColorImageString( kCard.Quality());
		m_kUISmallCard.m_kSprWeapons.spriteName = UISmallCard.GetWeaponImageString( (int)kCard.Militype());
		CSVCard.Item kCsv = CSVCard.Instance().GetItem( kCard.GetCsvId() );
		if (kCsv != null){
		}
    }
}
