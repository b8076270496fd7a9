/*
 * Fills a UIPortrait from a card id, a Card object, a default look or a fake texture path. For the
 * card-based calls, the frame quality comes from CSVUtility by the card's CSV id, not from the
 * card itself.
 */
using UnityEngine;

public class UIPortraitById : MonoBehaviour 
{
    public UIPortrait m_kUIPortrait;


    public void SetId(int nId)
    {
        // Builds a temporary Card from the id to supply GetCsvId and the light-level calculation.
        Card curCard = new Card(nId, 1, 0);

        if (null != curCard)
        {
            m_kUIPortrait.SetOutline(CSVUtility.GetWarriorQuality(curCard.GetCsvId()));

            m_kUIPortrait.SetTexture(curCard.GetCsvId());
			
           	m_kUIPortrait.SetLightLevel(SYSCardSystem.LightLevel(curCard));
        }

		base.gameObject.SetActive(true);
    }
	


    public void SetCard(Card kCard)
    {
        if (null != kCard)
        {
            m_kUIPortrait.SetOutline(CSVUtility.GetWarriorQuality(kCard.GetCsvId()));
            m_kUIPortrait.SetTexture(kCard.GetCsvId());
           	m_kUIPortrait.SetLightLevel(SYSCardSystem.LightLevel(kCard));
        }
    }

    public void SetDefaultCard(int nQuality)
    {
        m_kUIPortrait.SetOutline(nQuality);
        m_kUIPortrait.SetDefaultTexture();
        // Level 0 is outside the valid range, so SetLightLevel hides the light effect root.
        m_kUIPortrait.SetLightLevel(0);
    }
	
    public void SetOutlineEffect(bool bActive)
    {
        m_kUIPortrait.SetOutlineEffect(bActive);
    }

	void OnDestroy()
	{
		m_kUIPortrait = null;
	}

    public void SetFakeCard(int nQuilty, string strPath)
    {
        m_kUIPortrait.SetOutline(nQuilty);
        m_kUIPortrait.SetFakeCard(strPath);
        m_kUIPortrait.SetLightLevel(0);
        // This call and SetId also activate the widget; SetCard and SetDefaultCard leave its
        // active state alone.
        base.gameObject.SetActive(true);
    }
}
