/*
 * Fills a UIPortrait from a card held by the card system, looked up by guid, and remembers that
 * guid. The guid is stored only after a successful lookup; a failed lookup resets it to
 * SYSCardSystem.INVALID_GUID and logs an error.
 */
using UnityEngine;

public class UIPortraitByGuid : MonoBehaviour 
{
    public UIPortrait m_kUIPortrait;
	
	private int m_iGuid = SYSCardSystem.INVALID_GUID;
	
	public int GetGuid()
	{
		return m_iGuid;
	}
	
	public void SetGuid(int nGuid)
	{
		Card curCard = Singleton<SYSCardSystem>.Instance().FindOneCard(nGuid);
		
		if(null != curCard)
		{
			m_iGuid = nGuid;

			m_kUIPortrait.SetOutline(curCard.Quality());

			m_kUIPortrait.SetTexture(curCard.GetCsvId());
            m_kUIPortrait.SetLightLevel(SYSCardSystem.LightLevel(curCard));
		}
		else
		{
			m_iGuid = SYSCardSystem.INVALID_GUID;
			Debug.LogError("Can not find card guid: "+nGuid);
		}
	}
	
	public void SetOutlineEffect(bool bActive)
	{
        m_kUIPortrait.SetOutlineEffect(bActive);
	}

    void OnDestroy()
    {
        m_kUIPortrait = null;
    }

    /// <summary>
    /// 利用CSV中Card表中的id设置卡牌头像
    /// </summary>
    public void SetCard(int nCSVID)
    {
        // Sets only the frame and texture from the CSV row, leaving the light level and m_iGuid
        // unchanged; an unknown id does nothing.
        CSVCard.Item kCardData = CSVCard.Instance().GetItem(nCSVID);
        if (kCardData == null)
            return;
        m_kUIPortrait.SetOutline(kCardData.nQuality);
        m_kUIPortrait.SetTexture(nCSVID);
    }


	public void SetGray(bool bFlag)
	{
		m_kUIPortrait.SetGray(bFlag);
	}

}
