/*
 * Shows one remote player's details: name with id, power value and title, arena rank, three tech
 * levels, and up to five warrior portraits with names, plus return and challenge buttons. Reset
 * and SetRemotePlayerId set m_bSelectedPlayerChanged, and Update then calls RefreshTroop every
 * frame until GetRemotePlayerDetailedInfo returns data. At that point FillContents writes the
 * labels and the flag is cleared. The portraits are created on the first refresh and reused for
 * every later player.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIRemotePlayerDetailedInfo : MonoBehaviour {
    private const int m_nMaxWarriorsOnBattle = 5;
    /// <summary>
    /// Only the remainder below 10000000 is passed to the add-friend widget; for example, 123456789
    /// becomes 23456789.
    /// </summary>
    private const int m_kValidBit = 10000000;

    public UILabel m_labPlayerName;
    public UILabel m_labZhanValue;
    public UILabel m_labZhanLvl;
    public UILabel m_labArenaLvl;
    public UILabel m_labGongLvl;
    public UILabel m_labQiangLvl;
    public UILabel m_labQiLvl;
    public UILabel[] m_kWarriorName = new UILabel[m_nMaxWarriorsOnBattle];

    private List<UIPortraitById> m_kPortraitsById = new List<UIPortraitById>();

    public GameObject   m_kBtnChallenge;
    public GameObject m_btnReturn;

    public GameObject   m_kPanRemotePlayerList;

    private uint m_uiRemotePlayerId;
    private bool m_bSelectedPlayerChanged = false;

    public UIAddFriend_PlayerDetail m_kUIAddFriend_PlayerDetail;

    /// <summary>
    /// Portrait i sits at x = -245 + 125 * i, which places the five portraits at -245, -120, 5, 130
    /// and 255.
    /// </summary>
    private float fStartPos = -245.0f;
    private float fOffsetPos = 125.0f;

    void Awake()
    {
    }

    void Start()
    {
        // Under the CAH_America language, the labels shrink by 4 in x and y scale and two of them
        // move 20 units left. Because these changes are relative to the scene values, they are
        // applied only once, in Start.
        if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
        {
            m_labPlayerName.transform.localScale += new Vector3(-4f,-4f);
            m_labZhanValue.transform.localScale += new Vector3(-4f, -4f);
            m_labZhanLvl.transform.localScale += new Vector3(-4f, -4f);
            m_labZhanLvl.transform.localPosition += new Vector3(-20f, 0f,0f);

            m_labArenaLvl.transform.localScale += new Vector3(-4f, -4f);
            m_labGongLvl.transform.localScale += new Vector3(-4f, -4f);
            m_labQiangLvl.transform.localScale += new Vector3(-4f, -4f);
            m_labQiangLvl.transform.localPosition += new Vector3(-20f, 0f, 0f);
            m_labQiLvl.transform.localScale += new Vector3(-4f, -4f);

            foreach (UILabel labelItem in m_kWarriorName)
            {
                labelItem.transform.localScale += new Vector3(-4f, -4f);
            }
        }

        UIEventListener.Get(m_btnReturn).onClick += OnBtnReturn;

        UIEventListener.Get(m_kBtnChallenge).onClick += OnBtnChallenge;
        m_kUIAddFriend_PlayerDetail.Init(Singleton<SYSInfoSystem>.Instance().IsOpened(14), false);
    }

    void Update()
    {
        if (m_bSelectedPlayerChanged)
        {
            RefreshTroop();
        }
    }

    private void RefreshTroop()
    {
        // The five hidden portraits are built under this object on the first refresh; later calls
        // reuse them, so the list always holds five entries after this point.
        if (m_kPortraitsById.Count < 1)
        {
            for (int i = 0; i < m_nMaxWarriorsOnBattle; ++i)
            {
                UIPortraitById kPortrait = UICardFactory.GetUIPortraitById();
                kPortrait.transform.parent = this.gameObject.transform;
                kPortrait.transform.localScale = new Vector3(1f, 1f, 1f);
                kPortrait.transform.localPosition = new Vector3(fStartPos+fOffsetPos*i, -125f, -1f);
                kPortrait.gameObject.SetActive(false);
                m_kWarriorName[i].text = string.Empty;

                m_kPortraitsById.Add(kPortrait);
            }
        }

        SYSRemotePlayerSystem.RemotePlayerDetailedInfo kRemotePlayerDetailedInfo = Singleton<SYSRemotePlayerSystem>.Instance().GetRemotePlayerDetailedInfo(m_uiRemotePlayerId);
        // Until the details arrive this returns null, the flag stays set, and Update tries again
        // on the next frame.
        if (kRemotePlayerDetailedInfo != null)
        {
            // Every slot is hidden first, so a player with fewer warriors than the previous one
            // leaves no stale portraits or names.
            for (int i = 0; i < m_nMaxWarriorsOnBattle; ++i)
            {
                m_kPortraitsById[i].gameObject.SetActive(false);
                m_kWarriorName[i].text = string.Empty;
            }

            FillContents(kRemotePlayerDetailedInfo);

            m_bSelectedPlayerChanged = false;

        }
    }

    public void SetRemotePlayerId(uint playerid)
    {
        if (m_uiRemotePlayerId != playerid)
        {
            m_uiRemotePlayerId = playerid;
            m_bSelectedPlayerChanged = true;
        }
    }

    private void FillContents(SYSRemotePlayerSystem.RemotePlayerDetailedInfo kRemotePlayerDetailedInfo)
    {
        m_kUIAddFriend_PlayerDetail.Setdata((int)(kRemotePlayerDetailedInfo.m_uiPlayerid % m_kValidBit), false);
        // The shown id is the one requested through SetRemotePlayerId, not the one stored in the
        // details.
        m_labPlayerName.text = kRemotePlayerDetailedInfo.m_strPlayerName + "(" + m_uiRemotePlayerId + ")";
        m_labZhanValue.text = ConstString.CharInfContent15 + kRemotePlayerDetailedInfo.m_iZhanValue.ToString();
        m_labZhanLvl.text = ConstString.CharInfContent12 + Singleton<SYSInfoSystem>.Instance().GetZhanliTitle(kRemotePlayerDetailedInfo.m_iZhanValue);
        CSVArenaLevel.Item kCsvArenaLevelItem = CSVArenaLevel.Instance().GetItem(kRemotePlayerDetailedInfo.m_iArenaLvl);
        // When the arena table has no row for this level, the label falls back to the raw level
        // number.
        if (kCsvArenaLevelItem != null)
        {
            m_labArenaLvl.text = ConstString.CharInfContent13 + kCsvArenaLevelItem.strName;
        }
        else
        {
            m_labArenaLvl.text = ConstString.CharInfContent13 + kRemotePlayerDetailedInfo.m_iArenaLvl.ToString();
        }
        m_labGongLvl.text = ConstString.CharInfContent17 + "LV" + kRemotePlayerDetailedInfo.m_iTechGong.ToString();
        m_labQiangLvl.text = ConstString.CharInfContent20 + "LV" + kRemotePlayerDetailedInfo.m_iTechQiang.ToString();
        m_labQiLvl.text = ConstString.CharInfContent18 + "LV" + kRemotePlayerDetailedInfo.m_iTechQi.ToString();

        int iRealWarriorsOnBattle = kRemotePlayerDetailedInfo.m_nWarriorsOnBattle;
        // Only the first m_nWarriorsOnBattle slots are filled. That count must stay within five
        // and within the card array, because both arrays are indexed directly.
        for (int i = 0; i < iRealWarriorsOnBattle; ++i)
        {
            m_kWarriorName[i].text = kRemotePlayerDetailedInfo.m_kWarriorCards[i].Name();
            m_kPortraitsById[i].SetCard(kRemotePlayerDetailedInfo.m_kWarriorCards[i]);
            m_kPortraitsById[i].gameObject.SetActive(true);
        }        
    }

    public void Reset()
    {
        m_labPlayerName.text = string.Empty;
        m_labZhanValue.text = string.Empty;
        m_labZhanLvl.text = string.Empty;
        m_labArenaLvl.text = string.Empty;
        m_labGongLvl.text = string.Empty;
        m_labQiangLvl.text = string.Empty;
        m_labQiLvl.text = string.Empty;
        for (int i = 0; i < m_nMaxWarriorsOnBattle; ++i)
        {
            // Before the first refresh the portrait list is empty, so the loop stops and the
            // warrior names are left as they are.
            if (m_kPortraitsById.Count < 1)
            {
                break;
            }

            m_kPortraitsById[i].gameObject.SetActive(false);
            m_kWarriorName[i].text = string.Empty;
        }

        // This forces a refresh even when SetRemotePlayerId is next called with the same id.
        m_bSelectedPlayerChanged = true;
    }

    /// <summary>
    /// Return reverses the list item's click: it hides this panel and shows the list again.
    /// </summary>
    void OnBtnReturn(GameObject go)
    {
        gameObject.SetActive(false);
        m_kPanRemotePlayerList.gameObject.SetActive(true);
    }

    void OnBtnChallenge(GameObject go)
    {
        // The details are fetched again here; a nonzero m_iChallengeDisable shows a denial notice
        // and stops.
        if (Singleton<SYSRemotePlayerSystem>.Instance().GetRemotePlayerDetailedInfo(m_uiRemotePlayerId).m_iChallengeDisable != 0)
        {
            Singleton<SYSInfoSystem>.Instance().AddUIMessageNotice(ConstString.ChallengeDenied);
            return;
        }

		// Otherwise the formation screen opens, set up for a casual fight against this player.
		GameObject go2 = Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_BUZHEN);
		UIBuzhenMain kpan =go2.GetComponent<UIBuzhenMain>();
		kpan.m_eBattleType = EBattleType.EBT_Casual_Fight;
		kpan.m_uiTargetPlayerID = m_uiRemotePlayerId;
    }
}
