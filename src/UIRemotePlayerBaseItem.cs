/*
 * Fills one row of the remote player list with a player's name, power title and core warrior card,
 * and on click swaps the list for the detail panel. FillRemotePlayerBaseItem stores the player id,
 * which the click handler later passes both to SYSRemotePlayerSystem and to the detail panel. The
 * portrait uses the full card from already loaded details when it finds one, and otherwise only
 * the card id.
 */
using UnityEngine;

public class UIRemotePlayerBaseItem : MonoBehaviour {
    public UILabel  m_kLabPlayerName;
    public UILabel  m_kLabZhanliLevel;
    public UILabel  m_kLabCardName;
    public UILabel  m_kLabSkillDes;
    public UIPortraitById   m_kPortrait;

    public GameObject   m_kBtnChick;

	public GameObject   m_kRemotePlayerList;
	public UIRemotePlayerDetailedInfo   m_kRemotePlayerDetailedInfo;

    private uint m_uiPlayerID;

	// Use this for initialization
	void Start () {
        UIEventListener.Get(m_kBtnChick).onClick += OnBtnSelectClick;
	}

    void OnBtnSelectClick(GameObject go)
    {
		// The handler hides the list, requests details through SYSRemotePlayerSystem and shows a
		// wait screen. It then clears and shows the detail panel before giving it the id. Reset
		// has already set the panel's refresh flag, so a reopened panel refreshes even for the
		// same player.
		m_kRemotePlayerList.gameObject.SetActive(false);
		Singleton<SYSRemotePlayerSystem>.Instance().ReqRemotePlayerDetailedInfo(m_uiPlayerID);
        Singleton<SYSMsgWaitSystem>.Instance().DisableScreenWaitForMsg((int)CSVTalkingData.Item.ElementType.ChakanZudui, 0.1f, 3.0f);
		m_kRemotePlayerDetailedInfo.Reset();
		m_kRemotePlayerDetailedInfo.gameObject.SetActive(true);
		m_kRemotePlayerDetailedInfo.SetRemotePlayerId(m_uiPlayerID);
    }

	public void FillRemotePlayerBaseItem(SYSRemotePlayerSystem.RemotePlayer kRemotePlayer)
	{
        m_uiPlayerID = kRemotePlayer.playerid;
		m_kLabPlayerName.text = kRemotePlayer.playername;
        m_kLabZhanliLevel.text = Singleton<SYSInfoSystem>.Instance().GetZhanliLevelTitle(kRemotePlayer.zhanLevel);

        // This is null when details were never loaded; the search loop is then skipped and the
        // portrait is built from the card id alone.
        SYSRemotePlayerSystem.RemotePlayerDetailedInfo kRemotePlayerDetailedInfo = Singleton<SYSRemotePlayerSystem>.Instance().GetRemotePlayerDetailedInfo(m_uiPlayerID);

        // A core card id of 0 means there is no core warrior, so the portrait is hidden and the
        // card and skill text cleared.
        if (kRemotePlayer.coreWarriorCardId == 0) 
        {
            m_kPortrait.gameObject.SetActive(false);
            m_kLabCardName.text = string.Empty;
            m_kLabSkillDes.text = string.Empty;
        }
        else
        {
            Card kCard = null;
            if (kRemotePlayerDetailedInfo!=null) 
            {
                for (int i=0;i<kRemotePlayerDetailedInfo.m_kWarriorCards.Length;i++)
                {
                    // Takes the first warrior card whose CSV id matches the core card id; if none
                    // matches, kCard stays null.
                    if (kRemotePlayerDetailedInfo.m_kWarriorCards[i].GetCsvId() == kRemotePlayer.coreWarriorCardId)
                    {
                        kCard = kRemotePlayerDetailedInfo.m_kWarriorCards[i];
                        break;
                    }
                }
            }

            m_kPortrait.gameObject.SetActive(true);
            if (kCard != null)
            {
                m_kPortrait.SetCard(kCard);
            }
            else
            {
                m_kPortrait.SetId(kRemotePlayer.coreWarriorCardId);
            }

            CSVCard.Item kCardCsvItem = CSVCard.Instance().GetItem(kRemotePlayer.coreWarriorCardId);
            // With no CSV row, the method returns here, and the card name and skill labels keep
            // whatever text they held before.
            if (kCardCsvItem == null )
            {
                return;
            }

            m_kLabCardName.text = ConstString.CharInfContent24 + kCardCsvItem.strName;
            SYSBattleSystem.CSVSkillItem kCsvSkillItem = Singleton<SYSBattleSystem>.Instance().GetCSVSkill(kRemotePlayer.coreWarriorSkillId);
            if (kCsvSkillItem != null)
            {
                // Under the CAH_America language, the skill label shows only the label and a
                // color-tagged skill name, with an empty brief, and the player and card names are
                // wrapped in color tags. Other languages show the name and brief without tags. The
                // player name is recolored only when the skill row exists.
                if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
                {
                    m_kLabSkillDes.text = string.Format(ConstString.FriendTroopSkillDesFormat, ConstString.FriendSkill + ":", "[c8864f]" + kCsvSkillItem.strName + "[-]", string.Empty);
                    m_kLabPlayerName.text = "[eadebe]" + m_kLabPlayerName.text + "[-]";
                    m_kLabCardName.text = m_kLabCardName.text.Replace(kCardCsvItem.strName, "[eadebe]" + kCardCsvItem.strName + "[-]");                    
                }
                else
                {
                    m_kLabSkillDes.text = string.Format(ConstString.FriendTroopSkillDesFormat, ConstString.FriendSkill, kCsvSkillItem.strName, kCsvSkillItem.strBrife);
                }
            }
        }
	}
}
