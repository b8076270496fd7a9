/*
 * Drives the arena screen from PlayerData dirty flags rather than direct callbacks. Update redraws
 * the level, points and ranking when either of their flags changes. On a change to the battle-info
 * flag it shows either the result or the opponent panel with its countdown. The buttons send find
 * and cancel requests through SYSArenaSystem, open the formation for the fight, or open the
 * competitor and cup-team screens. The ranking is requested once at Start, and its arrival is
 * picked up by the flag check.
 */
using UnityEngine;

/// <summary>
/// The arena screen (FULLSCREENUI.UI_ARENA): the player's arena level, points and battles left, the power ranking,
/// finding an opponent, the countdown to fight it, and the result of the last arena battle.
/// </summary>
public class UIArena : MonoBehaviour
{
    /// <summary>
    /// Rank rows are created once at Start, so the ranking never shows more than this many entries.
    /// </summary>
    const int MAX_RANKITEM_COUNT = 10;
    /// <summary>Seconds the player has to go to the formation once an opponent is shown.</summary>
    const int FIGHT_TIME = 30;

    public GameObject m_kPanelRoot;
    public UILabel m_kLabLevel;
    public UILabel m_kLabPoint;
    public UILabel m_kLabRank;
    public UILabel m_kLabCount;
    public UILabel m_kLabResult;
    public GameObject m_kGrid;
    public GameObject m_kItemBase;
    public GameObject m_kBtnFind;
    public GameObject m_kBtnCompetitor;
    public GameObject m_kBtnCupTeam;

    public GameObject m_kPanelTarget;
    public UILabel m_kLabTargetName;
    public UILabel m_kLabTargetZhanli;
    public UILabel m_kLabTargetLevel;
    public UILabel m_kLabTime;
    public GameObject m_kBtnFight;
    public GameObject m_kBtnCancel;

    private UIArenaRankItem[] m_kItems = new UIArenaRankItem[MAX_RANKITEM_COUNT];
    /// <summary>
    /// Both start at -1, so the first Update always redraws.
    /// </summary>
    private int m_nAesstFlag = -1;
    private int m_nRankFlag = -1;
    /// <summary>
    /// Read at Start, so only battle info that arrives later opens the opponent panel.
    /// </summary>
    private int m_nBattleFlag;
    /// <summary>
    /// Server time when the opponent was shown; the countdown runs from here.
    /// </summary>
    private ulong m_uiTargetTime;

    void Start()
    {
        for (int i = 0; i < MAX_RANKITEM_COUNT; ++i)
        {
            // The rows are clones of the template, which is hidden afterwards.
            m_kItems[i] = NGUITools.AddChild(m_kGrid, m_kItemBase).GetComponent<UIArenaRankItem>();
            m_kItems[i].gameObject.SetActive(false);
        }
        m_kItemBase.SetActive(false);
        m_kPanelTarget.SetActive(false);
        Singleton<UIManager>.Instance().AddTitleToPanel(m_kPanelRoot, 0, false);
        UIEventListener.Get(m_kBtnFind).onClick += OnFind;
        UIEventListener.Get(m_kBtnFight).onClick += OnFight;
        UIEventListener.Get(m_kBtnCancel).onClick += OnCancel;
        UIEventListener.Get(m_kBtnCompetitor).onClick += OnCompetitor;
        UIEventListener.Get(m_kBtnCupTeam).onClick += OnCupTeam;
        m_nBattleFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_ArenaBattleInfo);
        // The last battle's result came while the screen was closed.
        ArenaBattleInfo kInfo = PlayerData.Instance().GetDataObject<ArenaBattleInfo>(DataTypeIndex.DTI_ArenaBattleInfo);
        if (kInfo != null && kInfo.iType == 1)
        {
            OnBattleInfo(kInfo);
        }
        Singleton<SYSArenaSystem>.Instance().Send(ProtocolType.CS_ARENA_GET_TOTAL_RANK);
    }

    void Update()
    {
        int nAesst = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_ArenaAesst);
        int nRank = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_ArenaTotalRank);
        if (nAesst != m_nAesstFlag || nRank != m_nRankFlag)
        {
            m_nAesstFlag = nAesst;
            m_nRankFlag = nRank;
            Refresh();
        }
        int nBattle = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_ArenaBattleInfo);
        if (nBattle != m_nBattleFlag)
        {
            m_nBattleFlag = nBattle;
            OnBattleInfo(PlayerData.Instance().GetDataObject<ArenaBattleInfo>(DataTypeIndex.DTI_ArenaBattleInfo));
        }
        if (m_kPanelTarget.activeSelf)
        {
            // E.g. 12 seconds after the opponent appeared, 18 are left; the label never shows less
            // than 0.
            int nLeft = FIGHT_TIME - Singleton<UT_TimeSystem>.Instance().GetServerTimeSpan(m_uiTargetTime);
            m_kLabTime.text = string.Format(ConstString.ArenaCountDown, Mathf.Max(nLeft, 0));
            // When time runs out, the panel closes and the server is told to cancel, the same as
            // pressing Cancel.
            if (nLeft <= 0)
            {
                SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.ArenaInBattleOverTime);
                OnCancel(null);
            }
        }
    }

    void Refresh()
    {
        ArenaAesst kAesst = PlayerData.Instance().GetDataObject<ArenaAesst>(DataTypeIndex.DTI_ArenaAesst);
        if (kAesst != null)
        {
            CSVArenaLevel.Item kLevel = CSVArenaLevel.Instance().GetItem(kAesst.iArenaLevel);
            m_kLabLevel.text = ConstString.UI_Arena_Adv_Level + (kLevel != null ? kLevel.strName : string.Empty);
            m_kLabPoint.text = kAesst.iPoint.ToString();
            m_kLabRank.text = kAesst.iRank.ToString();
            m_kLabCount.text = kAesst.iBattleCount.ToString();
        }
        ArenaTotalRank kRank = PlayerData.Instance().GetDataObject<ArenaTotalRank>(DataTypeIndex.DTI_ArenaTotalRank);
        for (int i = 0; i < MAX_RANKITEM_COUNT; ++i)
        {
            // Rows past the ranking's length are hidden, and so are all rows when there is no
            // ranking.
            ArenaTotalRankData kData = kRank != null && i < kRank.kTotalRank.Count ? kRank.kTotalRank[i] : null;
            m_kItems[i].gameObject.SetActive(kData != null);
            if (kData != null)
            {
                CSVArenaLevel.Item kLevel = CSVArenaLevel.Instance().GetItem(kData.iArenaLevel);
                // The row with the player's own id is marked, and ranks count from 1.
                m_kItems[i].SetData(kData.uiPlayerID == PlayerData.Instance().GetPlayerID(), i + 1, kData.strName,
                    SYSInfoSystem.Instance().GetZhanliTitle(kData.iZhanli), kLevel != null ? kLevel.strName : string.Empty);
            }
        }
        // Repositions the grid after rows were shown or hidden.
        m_kGrid.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>Type 0 is an opponent to fight, 1 the result of the arena battle.</summary>
    void OnBattleInfo(ArenaBattleInfo kInfo)
    {
        if (kInfo == null)
        {
            return;
        }
        if (kInfo.iType == 1)
        {
            // A '+' goes only before a win's points; e.g. a win of 15 shows +15.
            m_kLabResult.text = (kInfo.bWin ? "+" : string.Empty) + kInfo.iAddPoint;
        }
        else
        {
            m_kPanelTarget.SetActive(true);
            m_kLabTargetName.text = kInfo.strName;
            m_kLabTargetZhanli.text = ConstString.UI_Arena_Adv_BattalLevel_Title + SYSInfoSystem.Instance().GetZhanliTitle(kInfo.iZhanli);
            CSVArenaLevel.Item kLevel = CSVArenaLevel.Instance().GetItem(kInfo.iArenaLevel);
            m_kLabTargetLevel.text = ConstString.UI_Arena_Adv_Level + (kLevel != null ? kLevel.strName : string.Empty);
            // Restarts the countdown for this opponent.
            m_uiTargetTime = Singleton<UT_TimeSystem>.Instance().GetServerTime();
        }
    }

    void OnFind(GameObject go)
    {
        Singleton<SYSArenaSystem>.Instance().Send(ProtocolType.CS_ARENA_FIND_TARGET);
    }

    /// <summary>A player opponent is fought as battle type 4, a level (iParam) as type 5.</summary>
    void OnFight(GameObject go)
    {
        ArenaBattleInfo kInfo = PlayerData.Instance().GetDataObject<ArenaBattleInfo>(DataTypeIndex.DTI_ArenaBattleInfo);
        m_kPanelTarget.SetActive(false);
        GameObject kBuzhen = Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_BUZHEN);
        // The component is looked up by type name and used dynamically, so the fields set below
        // are resolved at run time.
        dynamic kMain = kBuzhen != null ? kBuzhen.GetComponent("UIBuzhenMain") : null;
        if (kMain != null)
        {
            kMain.m_eBattleType = kInfo != null && kInfo.iParam > 0 ? EBattleType.EBT_Arena_PVE : EBattleType.EBT_Arena_PVP;
            // Without battle info, the formation opens as PvP with level 0.
            kMain.m_nLevel = kInfo != null ? kInfo.iParam : 0;
        }
    }

    void OnCompetitor(GameObject go)
    {
        Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_Competitor);
    }

    void OnCupTeam(GameObject go)
    {
        Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_CupTeam);
    }

    void OnCancel(GameObject go)
    {
        m_kPanelTarget.SetActive(false);
        Singleton<SYSArenaSystem>.Instance().Send(ProtocolType.CS_ARENA_CANCEL);
    }

    void OnTitleReturn()
    {
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_ARENA);
    }
}
