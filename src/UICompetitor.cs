/*
 * Drives a competition screen: Start builds twelve rank rows and five portrait slots, requests
 * battle and rank data, and loads the player's own head image. Update then polls PlayerData dirty
 * flags. It redraws the rank list and battle log when either of their flags changes, and redraws
 * the opponent panel when the target flag changes. It also re-requests battle info every CD_TIME
 * units and rank info every 180 units of server time. The find-target flow is a small state
 * machine over m_kPanelFindTarget, m_kPanelFindObj and m_bFind, advanced each frame by
 * UpdateTargetPanel.
 */
using sanguoprotocol;
using UnityEngine;
using ProtoBuf;

public class UICompetitor : MonoBehaviour
{
    /// <summary>
    /// Indexed in parallel with m_kWujiangItems and m_kHeadItems; slot i of each shows the
    /// opponent's i-th card in RefreshTargetPanel.
    /// </summary>
    public UILabel[] m_kLabWuJiang = new UILabel[MAX_WUJIANG_COUNT];

    /// <summary>
    /// Filled in Start with one portrait per m_kWujiangItems slot, parented there;
    /// RefreshTargetPanel relies on these existing once Start has run.
    /// </summary>
    private UIPortraitById[] m_kHeadItems = new UIPortraitById[MAX_WUJIANG_COUNT];
    public GameObject[] m_kWujiangItems = new GameObject[MAX_WUJIANG_COUNT];
    public UILabel m_kMyName;
    public UILabel m_kMyLevel;
    public UILabel m_kMyPoint;
    public UILabel m_kBattleInfo;
    public UITexture m_kTexHead;
    public GameObject m_kGrid;

    public UILabel m_kLabTargetZhanliLevel;
    public UILabel m_kLabArenaLevel;
    public UILabel m_kLabFindName;
    public UILabel m_kLabTimeCount;
    public GameObject m_kPanelFindTarget;
    public GameObject m_kBtnHelp;
    public GameObject m_kPanelFindIcom;
    public GameObject m_kPanelFindObj;

    public GameObject m_kBtnEmbattle;
    public GameObject m_kBtnFindTarget;
    public GameObject m_kPanelRoot;

    public GameObject m_kItemBase;
    /// <summary>
    /// Pooled rows made once in Start from m_kItemBase; refreshUI hides them all and reactivates
    /// only as many as the rank list has entries.
    /// </summary>
    private UICompetitorRankItem[] m_kItems = new UICompetitorRankItem[MAX_RANKITEM_COUNT];

    public GameObject m_kBtnMatchClose;

    private const int MAX_RANKITEM_COUNT = 12;
    /// <summary>
    /// Server-time stamps of the last battle-info and rank-info requests, compared in Update to
    /// space out polling.
    /// </summary>
    private ulong m_uiLastReqBattleTime = 0;
    private ulong m_uiLastReqRankTime = 0;
    /// <summary>
    /// Last seen PlayerData dirty-flag values; a different current value means the cached data was
    /// replaced since the last redraw.
    /// </summary>
    private int m_iRankDirtyFlag = 0;
    private int m_iBattleDirtyFlag = 0;
    /// <summary>
    /// Seeded in Start with the current target flag, so a target cached before the screen opened
    /// does not pop the opponent view; only a later change does.
    /// </summary>
    private int m_kDataDirtyFlag = 0;
    /// <summary>
    /// False while searching and true once an opponent is shown; switches UpdateTargetPanel from
    /// resending find requests to counting down to the battle request.
    /// </summary>
    private bool m_bFind = false;

    /// <summary>
    /// Server time the battle countdown started; set when an opponent is shown and again after each
    /// battle request.
    /// </summary>
    private ulong m_iRefreshTime = 0;
    /// <summary>
    /// Server time of the search-button press or the last find request, keeping find requests more
    /// than CD_TIME units apart.
    /// </summary>
    private ulong m_iFindTime = 0;

    const int MAX_WUJIANG_COUNT = 5;
    /// <summary>
    /// Server-time units between battle-info polls, between find requests, and for the pre-battle
    /// countdown.
    /// </summary>
    const int CD_TIME = 5;

    void Start()
    {
        // The search panel stays hidden until the find button is pressed or target data arrives.
        m_kPanelFindTarget.SetActive(false);
        UIEventListener.Get(m_kBtnEmbattle).onClick += OnBtnEmbattle;
        UIEventListener.Get(m_kBtnFindTarget).onClick += OnBtnFindTarget;
        UIEventListener.Get(m_kBtnMatchClose).onClick += OnMatchClose;
        UIEventListener.Get(m_kBtnHelp).onClick += OnHelp;

        for (int i = 0; i < MAX_RANKITEM_COUNT; ++i)
        {
            // Each row is a copy of the template parented under the grid; a copy without
            // UICompetitorRankItem stays null and is skipped by later loops.
            GameObject kObj = NGUITools.AddChild(m_kGrid.gameObject, m_kItemBase);
            m_kItems[i] = kObj.GetComponent<UICompetitorRankItem>();
            if (m_kItems[i] != null)
                m_kItems[i].gameObject.SetActive(false);
        }

        //创建标题条
        Singleton<UIManager>.Instance().AddTitleToPanel(m_kPanelRoot, 0, false);

        // Requests go out before the first refreshUI, which draws whatever is cached; when the
        // dirty flags change, Update redraws.
        Singleton<SYSCompetitor>.Instance().ReqBattleInfo();
        Singleton<SYSCompetitor>.Instance().ReqRankInfo();

        refreshUI();
        // Stamping both times now makes the first periodic requests in Update wait more than
        // CD_TIME and 180 units instead of firing on the first frame.
        m_uiLastReqBattleTime = Singleton<UT_TimeSystem>.Instance().GetServerTime();
        m_uiLastReqRankTime = Singleton<UT_TimeSystem>.Instance().GetServerTime();

        //初始化头像

        for (int i = 0; i < MAX_WUJIANG_COUNT; ++i)
        {
            // Portraits are created once here and reused for every opponent shown.
            m_kHeadItems[i] = UICardFactory.GetUIPortraitById();
            UIManager.AddChild(m_kWujiangItems[i], m_kHeadItems[i].gameObject);
        }

        //默认的自己的头像
        m_kDataDirtyFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_CompetitorTarget);
        // The own head texture is loaded once, from the avatar's sprite name under the Players/
        // path.
        int iCharAvatar = PlayerData.Instance().GetCharAvatarID();
        string sprtieName = PlayerData.Instance().GetHeadSprite(iCharAvatar);
		RenderUtility.LoadUITexture(m_kTexHead, "Players/" + sprtieName, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
    }

    void Update()
    {
        int iRankDirtyFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_CompetitorRankInfo);
        int iBattleDirtyFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_CompetitorBattleInfo);

        // A change in either flag triggers one full redraw covering both the rank list and the
        // battle log.
        if (iRankDirtyFlag != m_iRankDirtyFlag ||
            iBattleDirtyFlag != m_iBattleDirtyFlag)
        {
            m_iRankDirtyFlag = iRankDirtyFlag;
            m_iBattleDirtyFlag = iBattleDirtyFlag;

            refreshUI();
        }

        ulong uiTime = Singleton<UT_TimeSystem>.Instance().GetServerTime();
       
        //定时请求
        if (uiTime - m_uiLastReqBattleTime > CD_TIME)
        {
            Singleton<SYSCompetitor>.Instance().ReqBattleInfo();
            m_uiLastReqBattleTime = uiTime;
        }

        // Rank data is polled much less often; with a stamp of 1000, the next request fires at
        // 1181.
        if (uiTime - m_uiLastReqRankTime > 180)
        {
            Singleton<SYSCompetitor>.Instance().ReqRankInfo();

            m_uiLastReqRankTime = uiTime;
        }

        // A new value for DTI_CompetitorTarget switches the panel to the opponent view; the stored
        // flag is updated after the redraw.
        int iDataDirtyFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_CompetitorTarget);
        if (m_kDataDirtyFlag != iDataDirtyFlag)
        {
            RefreshTargetPanel();
            m_kDataDirtyFlag = iDataDirtyFlag;
        }
        // Runs every frame, even without new data, to handle cancel, retry and countdown.
        UpdateTargetPanel();
    }


    /// <summary>
    /// Rebuilds the screen from cached data: own name, level title and points, the rank rows, and
    /// the battle log text.
    /// </summary>
    private void refreshUI()
    {
        //自己的名称
        m_kMyName.text = PlayerData.Instance().GetPlayerName();
        m_kMyLevel.text = ConstString.UI_Arena_Adv_BattalLevel_Title + SYSInfoSystem.Instance().GetMyZhanliLevelTitle();
        m_kMyPoint.text = ConstString.UI_CupTeam_GamePoint + Singleton<SYSCompetitor>.Instance().m_iCompetitotPoint.ToString();

        // Hiding every row first clears rows beyond a shorter new list; for example, with 12 rows
        // shown and 7 new entries, rows 8 to 12 end up hidden.
        for (int i = 0; i < MAX_RANKITEM_COUNT; ++i)
        {
            if (m_kItems[i] != null)
            {
                m_kItems[i].gameObject.SetActive(false);
            }
        }

        ArenaTotalRank rRankInfo = PlayerData.Instance().GetDataObject<ArenaTotalRank>(DataTypeIndex.DTI_CompetitorRankInfo);
        if (rRankInfo != null && rRankInfo.kTotalRank != null)
        {
            // At most twelve entries are shown; the rank number is the 1-based list position, not
            // a value from the data.
            for (int i = 0; i < MAX_RANKITEM_COUNT && i < rRankInfo.kTotalRank.Count; ++i)
            {
                ArenaTotalRankData rInfo = rRankInfo.kTotalRank[i];
                if (m_kItems[i] != null && rInfo != null)
                {
                    m_kItems[i].gameObject.SetActive(true);
                    m_kItems[i].SetData(i + 1, rInfo.strName, rInfo.iTotalValue.ToString());
                }
            }
        }

        // Reposition runs after the active rows change so the grid lays out the current set.
        UIGrid kGrid = m_kGrid.GetComponent<UIGrid>();
        if (kGrid != null)
        {
            kGrid.Reposition();
        }

        //战报
        m_kBattleInfo.text = string.Empty;
        // Each record becomes one line, and every line, the last included, ends with a newline; an
        // empty list leaves the label empty.
        int iCount = Singleton<SYSCompetitor>.Instance().m_kBattleRecordList.Count;
        string sAllInfo = string.Empty;
        for (int i = 0; i < iCount; ++i)
        {
            CompetitorData rRecordData = Singleton<SYSCompetitor>.Instance().m_kBattleRecordList[i];

            string sLine = string.Empty;
            sLine = _GetBattleInfoString(rRecordData);

            sAllInfo += sLine + "\n";
        }
        m_kBattleInfo.text = sAllInfo;
    }

    /// <summary>
    /// Picks a format template for one record and fills {0} winner, {1} loser, {2} streak count and
    /// {3} points. sText keeps the generic battle-info string when no table row of the record's
    /// type matches.
    /// </summary>
    private string _GetBattleInfoString(CompetitorData rData)
    {
        string sInfo = string.Empty;
        string sText = ConstString.UI_Competitor_Battle_Info;

        if (rData.type == 0)// player vs player
        {
            // For this type, a row with nParam 1 wins at once when the streak is exactly 1.
            // Otherwise the row with the largest nParam not above the streak is chosen: with rows
            // 1, 3 and 5 and a streak of 4, row 3 is used. Among equal nParam values, the first
            // one enumerated stays.
            int iParam = 0;
            foreach (var item in CSVCompetitorTextInfo.Instance().m_kItems)
            {
                CSVCompetitorTextInfo.Item rItem = item.Value;
                if (rItem.nType == rData.type &&
                    rItem.nParam == 1 &&
                    rData.iStreakWinCount == 1)
                {
                    sText = rItem.strText;
                    break;
                }
                else if (rItem.nType == rData.type &&
                    iParam < rItem.nParam &&
                    rItem.nParam <= rData.iStreakWinCount)
                {
                    sText = rItem.strText;
                    iParam = rItem.nParam;
                }
            }

            sInfo = string.Format(sText,
                rData.strWinName,
                rData.strLoseName,
                rData.iStreakWinCount,
                rData.iPoint);
        }
        else//ai vs player
        {
            // Same largest-nParam-not-above-the-streak rule without the streak-of-one shortcut;
            // with a streak of 0, no row with a positive nParam matches and the default template
            // is kept.
            int iParam = 0;
            foreach (var item in CSVCompetitorTextInfo.Instance().m_kItems)
            {
                CSVCompetitorTextInfo.Item rItem = item.Value;
                if (rItem.nType == rData.type &&
                    iParam < rItem.nParam &&
                    rItem.nParam <= rData.iStreakWinCount)
                {
                    sText = rItem.strText;
                    iParam = rItem.nParam;
                }
            }

            sInfo = string.Format(sText,
                rData.strWinName,
                rData.strLoseName,
                rData.iStreakWinCount,
                rData.iPoint);
        }

        return sInfo;
    }

    void OnBtnEmbattle(GameObject go)
    {
        Singleton<UIManager>.Instance().ShowBuzhenSkillConfig();
    }

    void OnBtnFindTarget(GameObject go)
    {
        if (Singleton<SYSCompetitor>.Instance().m_bResultShow 
            || !Singleton<SYSCompetitor>.Instance().m_bOpen)//可能发生了跨天的事，页面刷新，结果要显示了，不让之前发的match请求产生错误行为
        {
            // Instead of searching, the season's primary-time text is shown as a notice; nothing
            // is shown when the season has no CSVCompetitorInfo row.
            CSVCompetitorInfo.Item rItem = CSVCompetitorInfo.Instance().GetItem(Singleton<SYSCompetitor>.Instance().m_iSeasonID);
            if (rItem != null)
            {
                SYSInfoSystem.Instance().AddUIMessageNotice(rItem.strPrimaryTime);
            }            
            return;
        }
        
        // Opens the panel in searching mode: the searching icon is shown and the opponent view is
        // hidden.
        m_kPanelFindTarget.SetActive(true);
        m_kPanelFindIcom.SetActive(true);
        m_kPanelFindObj.SetActive(false);

        // Stamping the press time delays the first find request, sent by UpdateTargetPanel, until
        // more than CD_TIME units have passed.
        m_iFindTime = Singleton<UT_TimeSystem>.Instance().GetServerTime();
        m_bFind = false;
    }

    /// <summary>
    /// Switches the panel to the opponent view and fills it from DTI_CompetitorTarget; all five
    /// slots and labels are hidden first, so slots beyond the new card list stay hidden.
    /// </summary>
    private void RefreshTargetPanel()
    {
        m_kPanelFindTarget.SetActive(true);
        m_kPanelFindObj.SetActive(true);
        m_kPanelFindIcom.SetActive(false);
        for (int i = 0; i < MAX_WUJIANG_COUNT; ++i)
        {
            if (m_kWujiangItems[i] != null)
            {
                m_kWujiangItems[i].gameObject.SetActive(false);
                m_kLabWuJiang[i].gameObject.SetActive(false);
            }
        }

        ArenaBattleInfo kInfo = PlayerData.Instance().GetDataObject<ArenaBattleInfo>(DataTypeIndex.DTI_CompetitorTarget);

        // Returning here leaves the opponent view open with empty slots and m_bFind unchanged.
        if (kInfo == null || kInfo.iCardID == null)
        {
            return;
        }


        for (int i = 0; i < kInfo.iCardID.Count && i < MAX_WUJIANG_COUNT; ++i)
        {
            if (m_kWujiangItems[i] == null)
            {
                continue;
            }


            // A card ID of zero or less marks an empty slot.
            if (kInfo.iCardID[i] > 0)
            {
                m_kWujiangItems[i].gameObject.SetActive(true);
                // Troop data for this slot, when present, gives a full card; otherwise the
                // portrait is built from the bare ID.
                if (kInfo.kTroopInfo != null && kInfo.kTroopInfo.Count > i)
                {
                    m_kHeadItems[i].SetCard(SYSCardSystem.ParseOneCardFromProto(kInfo.kTroopInfo[i]));
                }
                else
                {
                    m_kHeadItems[i].SetId(kInfo.iCardID[i]);
                }
                m_kHeadItems[i].gameObject.SetActive(true);
                string sAdvLevel = string.Empty;

                // A prefix is added only for IDs below ms_nMaxCardID with levels 1 to 3, which
                // index ms_strAdvLevel at 0 to 2; level 2 uses entry 1 followed by CardNameDot.
                if (kInfo.iCardID[i] < WarriorDef.ms_nMaxCardID && kInfo.iCardAdvLevel.Count > i && kInfo.iCardAdvLevel[i] > 0 && kInfo.iCardAdvLevel[i] < 4)
                {
                    sAdvLevel = UTF8String.ms_strAdvLevel[kInfo.iCardAdvLevel[i] - 1];
                    sAdvLevel += ConstString.CardNameDot;
                }
                m_kLabWuJiang[i].text = sAdvLevel + CSVUtility.GetWarriorName(kInfo.iCardID[i]);
                m_kLabWuJiang[i].gameObject.SetActive(true);
            }
            else
            {
                m_kWujiangItems[i].gameObject.SetActive(false);
            }
        }
        m_kLabTargetZhanliLevel.text = ConstString.UI_Arena_Adv_BattalLevel_Title + SYSInfoSystem.Instance().GetZhanliTitle(kInfo.iZhanli);
        CSVArenaLevel.Item arenaInfo = CSVArenaLevel.Instance().GetItem(kInfo.iArenaLevel);
        // Without an arena-level row the method stops before stamping m_iRefreshTime or setting
        // m_bFind, so no countdown starts.
        if (arenaInfo == null)
        {
            return;
        }
        m_kLabArenaLevel.text = ConstString.UI_Arena_Adv_Level + arenaInfo.strName;
        m_iRefreshTime = Singleton<UT_TimeSystem>.Instance().GetServerTime();
        // A blank or single-space name is replaced by a random name, with an argument drawn from 1
        // to 5, since the int Range excludes its upper bound.
        if (kInfo.strName != string.Empty && kInfo.strName != " ")
        {
            m_kLabFindName.text = kInfo.strName;
        }
        else
        {
            m_kLabFindName.text = SYSNameSystem.Instance().GetRandomName(UnityEngine.Random.Range(1, 6));
        }
        
        m_bFind = true;
    }

    /// <summary>
    /// A cancel flag on SYSCompetitor closes the panel only while still searching, and is cleared
    /// here either way. While searching, a find request goes out whenever more than CD_TIME units
    /// pass. Once an opponent is shown, the label counts down, and after more than CD_TIME units a
    /// battle request is sent and the timer restarts.
    /// </summary>
    private void UpdateTargetPanel()
    {
        if (Singleton<SYSCompetitor>.Instance().m_bCancelFind)
        {
            // An opponent already on display keeps the panel open; only the searching view closes.
            if (m_kPanelFindTarget && !m_kPanelFindObj.activeSelf)
            {
                m_kPanelFindTarget.SetActive(false);
            }            
            Singleton<SYSCompetitor>.Instance().m_bCancelFind = false;
            m_bFind = false;
        }
        if (!m_kPanelFindTarget.activeSelf)
        {
            return;
        }

        if (!m_bFind)
        {
            if (Singleton<UT_TimeSystem>.Instance().GetServerTime() - m_iFindTime > CD_TIME)
            {
                Singleton<SYSCompetitor>.Instance().ReqFindTarget();
                m_iFindTime = Singleton<UT_TimeSystem>.Instance().GetServerTime();
                m_iRefreshTime = Singleton<UT_TimeSystem>.Instance().GetServerTime();

                string sStfring = string.Format(ConstString.ArenaCountDown, CD_TIME);
                m_kLabTimeCount.text = sStfring;
                m_kLabTimeCount.gameObject.SetActive(true);
            }
        }
        else
        {
            // With CD_TIME 5, two units after the opponent appears the label reads 3; once more
            // than 5 have passed, the battle is requested and the label hidden.
            int iElapseTime = (int)(Singleton<UT_TimeSystem>.Instance().GetServerTime() - m_iRefreshTime);
            string sStfring = string.Format(ConstString.ArenaCountDown, CD_TIME - iElapseTime);
            m_kLabTimeCount.text = sStfring;
            if (Singleton<UT_TimeSystem>.Instance().GetServerTime() - m_iRefreshTime > CD_TIME)
            {
                Singleton<SYSCompetitor>.Instance().ReqDoBattle();
                // Restamping means a further battle request follows another CD_TIME units later
                // while m_bFind stays true.
                m_iRefreshTime = Singleton<UT_TimeSystem>.Instance().GetServerTime();
                m_kLabTimeCount.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Close only sends a cancel request while searching; if SYSCompetitor then sets m_bCancelFind,
    /// UpdateTargetPanel hides the panel.
    /// </summary>
    void OnMatchClose(GameObject go)
    {
        if (m_kPanelFindTarget.activeSelf && !m_kPanelFindObj.activeSelf && !m_bFind)
        {
            Singleton<SYSCompetitor>.Instance().ReqCancelFindTarget();
        }
    }

    /// <summary>
    /// Ignored while an opponent is shown, turned into a cancel request while searching, and
    /// otherwise closes the competitor screen.
    /// </summary>
    void OnTitleReturn()
    {
        if (m_kPanelFindTarget.activeSelf && m_kPanelFindObj.activeSelf && m_bFind)
        {
            return;
        }
        else if (m_kPanelFindTarget.activeSelf && !m_kPanelFindObj.activeSelf && !m_bFind)
        {
            Singleton<SYSCompetitor>.Instance().ReqCancelFindTarget();
            return;
        }

        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_Competitor);
        return;
    }

    void OnHelp(GameObject go)
    {
        Singleton<UIManager>.Instance().ShowHelpUI(UIHelp.HelpItem.HI_Competitor);
    }

}
