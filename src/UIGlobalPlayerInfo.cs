/*
 * Shows a selected player's profile: name with id, power, titles, tech levels and up to five
 * battle cards, plus a return button that hides the panel. SetTargetPlayerId only raises a dirty
 * flag. Update then calls RefreshTroop every frame while that flag stays set. RefreshTroop clears
 * the labels and reads the player's data from SysGlobalPlayerInfoSystem. The flag is cleared only
 * when that data exists and its id matches, so the panel keeps retrying each frame until the data
 * arrives.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIGlobalPlayerInfo : MonoBehaviour
{
    public UILabel m_labPlayerName;
    public UILabel m_labZhanValue;
    public UILabel m_labZhanLvl;
    public UILabel m_labArenaLvl;
    public UILabel m_labGongLvl;
    public UILabel m_labQiangLvl;
    public UILabel m_labQiLvl;

    public GameObject m_btnReturn;

    public List<UITexture> m_kCardHeads;
    public List<UISprite> m_kCardBorders;
    public GameObject[] m_kWarrior;
    public UILabel[] m_kWarriorName = new UILabel[m_nMaxWarriorsOnBattle];

    private List<string> m_kCardHeadPath = new List<string>();

    private uint m_uiGlobalPlayerId;
    /// <summary>
    /// Set by SetTargetPlayerId and by Reset, and cleared only by a successful RefreshTroop.
    /// </summary>
    private bool m_bSelectedPlayerChanged;

    /// <summary>
    /// Player ids are compared modulo this value, so only the low seven digits must match. For
    /// example, 12345678 and 2345678 both reduce to 2345678.
    /// </summary>
    const int m_kValidBit = 10000000;
    const int m_nMaxWarriorsOnBattle = 5;

    float fStartPos = -245.0f;
    float fOffsetPos = 125.0f;

    public UIAddFriend_PlayerDetail m_kPlayerDetail = null;

    private void Awake()
    {
        if(m_kPlayerDetail != null)
        {
            m_kPlayerDetail.Init(true, false);
        }
    }

    void Start()
    {
        UIEventListener.Get(m_btnReturn).onClick += OnBtnReturn;
    }

    void Update()
    {
        if (m_bSelectedPlayerChanged)
        {
            RefreshTroop();
        }
    }

    void RefreshTroop()
    {
        // Reset sets the dirty flag again, so if the data is missing or does not match, the next
        // frame retries.
        Reset();

        SysGlobalPlayerInfoSystem.GlobalPlayerInfoData data = Singleton<SysGlobalPlayerInfoSystem>.Instance().GetGlobalPlayerInfoData(m_uiGlobalPlayerId);

        if (data != null && (data.m_uiPlayerid % m_kValidBit) == (m_uiGlobalPlayerId % m_kValidBit))
        {
            // The card lists are indexed up to data.m_nWarriorsOnBattle, so each inspector list
            // needs at least that many entries.
            for (int i = 0; i < data.m_nWarriorsOnBattle; i++)
            {
                SetCardHead(m_kCardHeads[i], data.m_sCardHeadPath[i], m_kCardBorders[i], data.m_sCardBorder[i]);
                // Warriors are hidden here and shown again with their names by FillContents just
                // below.
                m_kWarrior[i].gameObject.SetActive(false);
                m_kWarriorName[i].text = string.Empty;
            }

            FillContents(data);
            m_bSelectedPlayerChanged = false;
        }
    }

    void SetCardHead(UITexture T, string headPath, UISprite S, string spriteName)
    {
        S.spriteName = spriteName;
        T.material = RenderUtility.CreateMaterial(RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
        RenderUtility.LoadUITexture(T, headPath, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, "Essential/_Sync/UITexture/card_list/who_small");
    }

    public void SetTargetPlayerId(uint playerid)
    {
        // Asking again for the id already shown does nothing, so the panel keeps its current
        // contents.
        if (m_uiGlobalPlayerId != playerid)
        {
            m_uiGlobalPlayerId = playerid;
            m_bSelectedPlayerChanged = true;
        }
    }

    //Fill title and info at right up
    void FillContents(SysGlobalPlayerInfoSystem.GlobalPlayerInfoData kGlobalPlayerInfoData)
    {
        // The name is shown as "Name(id)", using the full requested id rather than the reduced
        // one.
        m_labPlayerName.text = kGlobalPlayerInfoData.m_strPlayerName + "(" + m_uiGlobalPlayerId + ")";
        m_labZhanValue.text = ConstString.CharInfContent15 + kGlobalPlayerInfoData.m_iZhanValue.ToString();
        m_labZhanLvl.text = ConstString.CharInfContent12 + SYSInfoSystem.Instance().GetZhanliTitle(kGlobalPlayerInfoData.m_iZhanValue);

        CSVArenaLevel.Item arenaLevel = CSVArenaLevel.Instance().GetItem(kGlobalPlayerInfoData.m_iArenaLvl);
        // If the arena level has no table entry, the raw level number is shown instead.
        if (arenaLevel != null)
        {
            m_labArenaLvl.text = ConstString.CharInfContent13 + arenaLevel.strName;
        }
        else
        {
            m_labArenaLvl.text = ConstString.CharInfContent13 + kGlobalPlayerInfoData.m_iArenaLvl.ToString();
        }

        m_labGongLvl.text = ConstString.CharInfContent17 + "LV" + kGlobalPlayerInfoData.m_iTechGong;
        m_labQiangLvl.text = ConstString.CharInfContent20 + "LV" + kGlobalPlayerInfoData.m_iTechQiang;
        m_labQiLvl.text = ConstString.CharInfContent18 + "LV" + kGlobalPlayerInfoData.m_iTechQi;

        for (int i = 0; i < kGlobalPlayerInfoData.m_nWarriorsOnBattle; i++)
        {
            m_kWarriorName[i].text = kGlobalPlayerInfoData.m_sCardName[i];
            m_kWarrior[i].gameObject.SetActive(true);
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

        for (int i = 0; i < m_nMaxWarriorsOnBattle; i++)
        {
            // An empty warrior array skips the loop. A non-empty one is indexed up to five, so it
            // needs all five entries.
            if (m_kWarrior.Length < 1)
                break;
            m_kWarrior[i].gameObject.SetActive(false);
            m_kWarriorName[i].text = string.Empty;
        }

        // Any outside call to Reset makes Update fetch and fill the data again on the next frame.
        m_bSelectedPlayerChanged = true;
    }

    
    void OnBtnReturn(GameObject go)
    {
        // Only hides the panel. The target id is kept, so reopening it for the same player shows
        // the previous contents without reloading.
        this.gameObject.SetActive(false);
    }
}
