/*
 * Mirrors the state of a SYSActivityYellowBattle activity into NGUI labels, textures and panels
 * each frame, and sends the player's join and buy actions back to it. Update is the hub. It
 * repositions the swipeable rank titles, shows the over panel when activity zhanli drops to zero,
 * and scrolls a notice marquee. While the activity reports a nonzero battle level, it runs a timed
 * matching animation and then opens the formation UI. Otherwise it redraws only when the
 * activity's dirty flag changes. Start must find a current activity of type 5; if it does not, the
 * activity reference stays null and Update does nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class UIYellowBattle : MonoBehaviour
{
    const int Max_RankPlayers   = 10;
    const int BasePercent       = 25;
    const int FullStrength      = 100;
    /// <summary>
    /// Start hides this many entries of m_kSpriteNPC, so that array must hold at least three
    /// elements.
    /// </summary>
    const int NPC_Show_Count    = 3;
    /// <summary>
    /// Wrap-around count for the head cycle; m_nSmallHead and m_arrBigNpc both hold seven entries
    /// and are indexed with the same value.
    /// </summary>
    const int EnemyHeadCount    = 7;

    //一個名次包含兩個Label，記錄其指標
    public UILabel[] m_arrLabRankKillNum = new UILabel[Max_RankPlayers];
    public UILabel[] m_arrLabRankNames   = new UILabel[Max_RankPlayers];

    public GameObject m_kPanelMate       = null;
    public GameObject m_kPanelNotice     = null;
    public GameObject m_kPanelMessageBox = null;
    public GameObject m_kPanelRoot       = null;
    public GameObject m_kPanelOver       = null;
    /// <summary>
    /// Each filler is one rank row, filled with a name and then a kill count; rows with no data are
    /// hidden.
    /// </summary>
    public CP_LabelFiller[] m_arrRankFiller = null;

    public UILabel m_kPromptInfo = null;
    public UILabel m_kLabPlayerKillNum = null;
    public GameObject m_kBtnBuy = null;
    public UILabel m_kLabStrengthPercent = null;
    public GameObject m_kSprResting      = null;
    public UILabel m_kLabelGain          = null;

    public UIGrid m_kTitleGrid = null;
    public SpringPanel m_kSp = null;

    /// <summary>
    /// Scale and colour endpoints that RefreshTitle blends between, based on how near a title is to
    /// the centre.
    /// </summary>
    public Vector3 LableSmallSize = Vector3.zero;
    public Color LableSmallColor;

    public Vector3 LableNormalSize = Vector3.zero;
    public Color LableNormalColor;

    public float m_fTitleNormalYPos;
    public float m_fTitleSmallYPos;

    bool m_bSending = false;
    /// <summary>
    /// 0 means the player ranking and 1 the guild ranking. It starts at -1 so the first title
    /// RefreshTitle finds centred always triggers a load.
    /// </summary>
    int m_curRankType = -1;

    /// <summary>
    /// Left, centre and right local positions; each title is interpolated from a side slot toward
    /// the centre slot.
    /// </summary>
    Vector3[] m_kTitlePos = new Vector3[3];
    /// <summary>
    /// Key 0 holds the texture under Button_Item1 and key 1 holds the other; OnNameClick and
    /// RefreshTitle both read these keys.
    /// </summary>
    Dictionary<int, UITexture> m_kTitles = new Dictionary<int, UITexture>();

    //NPC按鈕列表
    public UITexture[] m_kSpriteNPC; 
    public GameObject[] m_kBtnNpc  = new GameObject[NPC_Show_Count];

    public GameObject m_kNPCSpeech = null;
    public UITexture  m_kSpriteNPCSpeech = null;
    /// <summary>
    /// Speech portraits indexed by NPC enum value minus one; Start swaps them for the CAH_America
    /// region.
    /// </summary>
    string[] m_arrSpriteSpeechName = new string[] { "npc1012", "npc1002", "npc1013" };

    public UILabel m_kLabNpcName      = null;
    public UILabel m_kLabNpcWordsLine = null;

    //匹配動畫
    public UILabel m_kLabLeftZhanli = null;

    public UILabel m_kLabEnemyName = null;
    public UILabel m_kLabEnemyZhanli = null;
    public UITexture m_kTexEnemyRole = null;
    public UITexture m_kEnemyNPCHead = null;

    /// <summary>
    /// Card ids loaded as "UITexture/card_list/scard" plus the id; the same index picks the large
    /// portrait in m_arrBigNpc.
    /// </summary>
    private int[] m_nSmallHead = new int[]{2031, 2015, 2016, 28, 2029, 2003, 2018};
    private string[] m_arrBigNpc = new string[]{"npc1013", "npc1002", "npc1012", "npc4", "npc1025", "npc1015", "npc1022"};

    private bool m_bEnterMate = false;
    /// <summary>
    /// Set by RefreshMate once the cycling phase ends; both matching coroutines poll it to stop
    /// their random display.
    /// </summary>
    private bool m_bRandShowOver = false;
    /// <summary>
    /// Seconds of random cycling. The formation UI opens once the accumulated time reaches twice
    /// this value, which is 6 s with the default.
    /// </summary>
    private float m_fMateShowTime = 3.0f;
    private float m_fMateDeltaTime = 0.0f;

    //走馬燈
    public UIPanel m_kClipPanel = null;
    public UILabel m_kText      = null;
    /// <summary>
    /// Last dirty flag seen from the activity; the battle view is redrawn only when the activity's
    /// flag differs from this.
    /// </summary>
    private int m_nDirtyFlag = -1;
    /// <summary>
    /// Marquee speed in local units per second; UpdateNotice also multiplies it by the text's x
    /// scale.
    /// </summary>
    private float Speed = 3f;

    //動效
    public GameObject m_kFxRest       = null;
    public GameObject m_kFxGainFatigue = null;
    public GameObject m_kFxMatch      = null;
    public GameObject m_kFxEncourage  = null;
    public GameObject m_kBtnHelp = null;

    private int m_nActivityID = 0;
    private long m_nActivityZhanli = 0;
    private SYSActivityYellowBattle m_kSYSActivityYellowBattle = null;
    /// <summary>
    /// 1-based index of the clicked NPC button; OnNPCConfirm sends a request only for values 1 to
    /// 3.
    /// </summary>
    private int nNpc;

    /// <summary>
    /// Played through PlayExternal and released in OnDestroy.
    /// </summary>
    private const string m_strAudioBackground = "Audio/Activity/YellowBattle/bg";
    private const string m_strAudioMatching = "Audio/Activity/YellowBattle/match";
    private const string m_strAudioWeakEnemy = "Audio/Activity/YellowBattle/weak";
    private const string m_strAudioStrongEnemy = "Audio/Activity/YellowBattle/strong";


    /// <summary>
    /// Requires titles under m_kTitleGrid: one texture whose parent is named Button_Item1 and one
    /// other. Dictionary.Add throws if a second texture falls under the same key.
    /// </summary>
    void Awake()
    {
        m_kTitlePos[0] = new Vector3(-30f, -10f, -1f);
        m_kTitlePos[1] = new Vector3(0f, 0f, -1f);
        m_kTitlePos[2] = new Vector3(30f, -10f, -1f);

        UITexture[] titles = m_kTitleGrid.GetComponentsInChildren<UITexture>();
        foreach (UITexture title in titles)
        {
            if (title.transform.parent.name == "Button_Item1")
            {
                m_kTitles.Add((int)0, title);
            }
            else
            {
                m_kTitles.Add((int)1, title);
            }

            // The listener sits on the title's parent button, which is why OnNameClick compares
            // the clicked object with tex.transform.parent.
            UIEventListener.Get(title.transform.parent.gameObject).onClick += new UIEventListener.VoidDelegate(OnNameClick);
        }
    }

    // Use this for initialization
    void Start()
    {
        // The region swap has to come before anything below uses these arrays.
        if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
        {
            m_arrSpriteSpeechName = new string[]{"npc3001","npc3002","npc3003"};
            m_nSmallHead = new int[]{2001, 2002, 2003, 2004, 2005, 2006, 2007};
            m_arrBigNpc = new string[]{"npc2001", "npc2002", "npc2003", "npc2004", "npc2005", "npc2006", "npc2007"};  
        }

        m_nActivityID = Singleton<SYSActivitySystem>.Instance().GetCurrentActivityID();     
        CSVActivity.Item ActivityCsv = CSVActivity.Instance().GetItem(m_nActivityID);
        // Returning here leaves m_kSYSActivityYellowBattle null; Update and the coroutines' null
        // checks depend on that.
        if (null == ActivityCsv || ActivityCsv.nType != 5)
            return;

        // The cast throws if the activity with this id is not a SYSActivityYellowBattle.
        m_kSYSActivityYellowBattle = (SYSActivityYellowBattle)Singleton<SYSActivitySystem>.Instance().GetAcivity(m_nActivityID);
        m_kSYSActivityYellowBattle.SetUIOpen(true);
        m_kSYSActivityYellowBattle.SetInYellowBattle(true);

        m_kNPCSpeech.SetActive(false);

        for (int i = 0; i < NPC_Show_Count; i++)
        {
            m_kSpriteNPC[i].gameObject.SetActive(false);
        }

        // Clears every rank slot here.
        for (int i = 0; i < Max_RankPlayers; i++)
        {
            m_arrLabRankKillNum[i].text = string.Empty;
            m_arrLabRankNames[i].text   = string.Empty;
        }
        m_kLabPlayerKillNum.text = string.Empty;
        // The fatigue label shows only its prefix until RefreshPlayerInfo appends the value.
        m_kLabStrengthPercent.text = ConstString.YellowBattleFatigue + ":";
        m_kLabEnemyZhanli.text     = string.Empty;
        m_kLabEnemyName.text = string.Empty;
        m_kLabEnemyName.gameObject.SetActive(false);

        Singleton<UIManager>.Instance().AddTitleToPanel(m_kPanelRoot, ETitleButtonType.TBT_RETURN,true);
        m_kPanelMate.SetActive(false);
        m_kPanelMessageBox.SetActive(false);
        m_kTexEnemyRole.gameObject.SetActive(false);

        // Three buttons, matching NPC_Show_Count and the 1..3 range OnNPCConfirm accepts.
        for (int i = 0; i < 3; i++)
        {
            UIEventListener.Get(m_kBtnNpc[i]).onClick += new UIEventListener.VoidDelegate(OnClickNPC);
        }

        UIEventListener.Get(m_kBtnBuy).onClick += new UIEventListener.VoidDelegate(OnRecover);
        UIEventListener.Get(m_kBtnHelp).onClick += new UIEventListener.VoidDelegate(OnHelp);
    }

    /// <summary>
    /// Return is ignored while the matching panel is visible. Otherwise it closes the UI and clears
    /// the in-battle flag on the activity.
    /// </summary>
    void OnTitleReturn()
    {
        if (m_kPanelMate.activeSelf == true)
        {
            return;
        }

        Singleton<UIManager>.Instance().CloseYellowBattleUI();

        if (null != m_kSYSActivityYellowBattle)
        {
            m_kSYSActivityYellowBattle.SetInYellowBattle(false);
        }
    }

    void Update()
    {
        if (null == m_kSYSActivityYellowBattle)
        {
            return;
        }

        // Title positions update every frame, even after the activity is over.
        RefreshTitle();

        // Zero or negative total zhanli ends play. The view is redrawn once when the over panel
        // first appears, and every later frame returns here, so notices and matching stop.
        if (m_kSYSActivityYellowBattle.GetActivityZhanli() <= 0)
        {
            if (m_kPanelOver.activeSelf == false)
            {
                RefreshBattle();
                m_kPanelOver.SetActive(true);
            }
            return;
        }
        else
        {
            if (m_kPanelOver.activeSelf == true)
            {
                m_kPanelOver.SetActive(false);
            }
            // The encourage effect is shown once, because the flag is cleared on the activity
            // itself.
            if (m_kSYSActivityYellowBattle.GetFirstEnter())
            {
                m_kSYSActivityYellowBattle.SetFirstEnter(false);
                m_kFxEncourage.SetActive(true);
            }
        }

        UpdateNotice();

        // A nonzero battle level means a match is in progress, and matching takes over from the
        // normal view.
        if (0 != m_kSYSActivityYellowBattle.GetBattleLevel())
        {
            UpdateMate();
        }
        else
        {
            if (m_nDirtyFlag == m_kSYSActivityYellowBattle.GetDrityFlag())
            {
                return;
            }
            else
            {
                m_nDirtyFlag = m_kSYSActivityYellowBattle.GetDrityFlag();

                RefreshBattle();

                // A total count of 0 means there is no attendance cap, and label visibility is
                // left as it was.
                if (m_kSYSActivityYellowBattle.GetYellowBattleTotalCount() > 0)
                {
                    if (SYSInfoSystem.Instance().GetYellowBattleAttendCount() >= m_kSYSActivityYellowBattle.GetYellowBattleTotalCount())
                    {
                        m_kPromptInfo.enabled = false;
                        m_kLabPlayerKillNum.enabled = false;
                    }
                    else
                    {
                        m_kPromptInfo.enabled = true;
                        m_kLabPlayerKillNum.enabled = true;
                    }
                }
                
            }
        }
    }

    /// <summary>
    /// Static, so it is shared by every instance and outlives this component. After the first
    /// successful join request, later joins skip the confirm dialog even if the UI is reopened.
    /// </summary>
    static bool m_bFirstBattle = true;

    /// <summary>
    /// Redraws the header and the rank rows for m_curRankType.
    /// </summary>
    void LoadRankData(int type)
    {
        RefreshPlayerInfo();
        RefreshRankList();
    }

    /// <summary>
    /// Example with cellWidth 200 and distance.x -50: percent is 1 - 50/200 = 0.75. Scale and
    /// position move 75% from the left slot toward normal and centre. Because 50 is under half a
    /// cell (100), this title is selected and coloured normal.
    /// </summary>
    void RefreshTitle()
    {
        int ret = -1;
        foreach (var item in m_kTitles)
        {
            Vector3 pos;
            UITexture tex = item.Value;

            // The x of this offset is treated as the title's horizontal distance from the grid
            // centre.
            Vector3 distance = Utility.CalcRelationPostion(m_kTitleGrid.transform.parent, tex.transform.parent);

            float percent = 0.0f;
            if (Mathf.Abs(distance.x) > m_kTitleGrid.cellWidth)
            {
                percent = 0.0f;
            }
            else
            {
                percent = 1.0f - Mathf.Abs(distance.x) / m_kTitleGrid.cellWidth;
            }

            Vector3 scl = Vector3.Lerp(LableSmallSize, LableNormalSize, percent);

            if (distance.x < 0)
            {
                pos = Vector3.Lerp(m_kTitlePos[0], m_kTitlePos[1], percent);
            }
            else
            {
                pos = Vector3.Lerp(m_kTitlePos[2], m_kTitlePos[1], percent);
            }

            tex.transform.localScale = scl;
            tex.transform.localPosition = pos;
            if (Mathf.Abs(distance.x) < m_kTitleGrid.cellWidth * 0.5f)
            {
                ret = item.Key;

                tex.color = LableNormalColor;
            }
            else
            {
                tex.color = LableSmallColor;
            }
        }

        // ret stays -1 when no title is within half a cell, so the current ranking is kept during
        // a swipe. A new key reloads the data.
        if (ret >= 0 && ret < 2)
        {
            if (ret != m_curRankType)
            {
                m_curRankType = ret;

                LoadRankData(m_curRankType);
            }
        }
    }


    /// <summary>
    /// Unity calls this before Start on first enable, so the activity is still null then and Start
    /// sets the UI-open flag instead.
    /// </summary>
    void OnEnable()
    {
        AudioPlayer.Instance().Stop(AUDIO_TYPE.AT_SCENE_BGM);
        AudioPlayer.Instance().Stop(AUDIO_TYPE.AT_Guild);
        AudioPlayer.Instance().PlayExternal(AUDIO_TYPE.AT_UI_BGM, m_strAudioBackground, true);
        if (null != m_kSYSActivityYellowBattle)
        {
            m_kSYSActivityYellowBattle.SetUIOpen(true);
        }
    }

    /// <summary>
    /// Resets the matching state and hides the effects, so the next enable starts from the normal
    /// view.
    /// </summary>
    void OnDisable()
    {
        AudioPlayer.Instance().Resume(AUDIO_TYPE.AT_SCENE_BGM);
        //回复初始状态
        if (null != m_kSYSActivityYellowBattle)
        {
            m_kSYSActivityYellowBattle.SetUIOpen(false);
        }

        m_kPanelMate.SetActive(false);
        m_bEnterMate = false;
        m_bRandShowOver = false;
        m_fMateDeltaTime = 0.0f;
        m_kLabEnemyName.gameObject.SetActive(false);
        m_kTexEnemyRole.gameObject.SetActive(false);
        m_kFxEncourage.SetActive(false);
        m_kFxGainFatigue.SetActive(false);
        m_kFxMatch.SetActive(false);
        m_kFxRest.SetActive(false);
    }
    
    void OnDestroy()
    {
        AudioPlayer.Instance().Release(m_strAudioBackground);
        AudioPlayer.Instance().Release(m_strAudioMatching);
        AudioPlayer.Instance().Release(m_strAudioWeakEnemy);
        AudioPlayer.Instance().Release(m_strAudioStrongEnemy);
    }

    /// <summary>
    /// Full redraw: zhanli, NPCs, ranks, the player header, notices and the fatigue-gain box.
    /// </summary>
    void RefreshBattle()
    {
        RefreshZhanli();
        RefreshNPC();
        RefreshRankList();
        RefreshPlayerInfo();
        RefreshNotice();
        RefreshMessageBox();
    }

    void RefreshMessageBox()
    {
        StartCoroutine(_showGainFx());
    }

    void UpdateMate()
    {
        if (false == m_bEnterMate)
        {
            EnterMate();
        }
        else
        {
            RefreshMate();
        }
    }

    /// <summary>
    /// Marks the UI as not open on the activity while matching, then starts two coroutines that run
    /// until m_bRandShowOver is set.
    /// </summary>
    void EnterMate()
    {
        if (null == m_kSYSActivityYellowBattle)
        {
            return;
        }
        
        m_kPanelMate.SetActive(true);
        m_bEnterMate = true;
        m_kSYSActivityYellowBattle.SetUIOpen(false);
        m_bRandShowOver = false;
        _showHead();
        _showZhanli();        
    }

    void LeaveMate()
    {
        m_kTexEnemyRole.gameObject.SetActive(false);
    }

    /// <summary>
    /// Timeline: before m_fMateShowTime the heads and zhanli cycle randomly. At that point the flag
    /// ends the cycling. Once twice that time has passed, the formation UI for the battle level is
    /// shown with exit confirmation on.
    /// </summary>
    void RefreshMate()
    {
        m_fMateDeltaTime += Time.deltaTime;
        if (false == m_bRandShowOver)
        {
            if (m_fMateDeltaTime < m_fMateShowTime)
            {
                return;
            }

            m_bRandShowOver = true;
        }
        else
        {
            if (m_fMateDeltaTime < (m_fMateShowTime * 2f))
            {
                return;
            }
            GameObject obj = Singleton<UIManager>.Instance().ShowBuzhenActivityUI(m_kSYSActivityYellowBattle.GetBattleLevel());
            UIBuzhenMain comp = obj.GetComponent<UIBuzhenMain>();
            comp.SetExitConfirm(true);
        }
    }

    void _showHead()
    {
        StartCoroutine(_showSmallHead());
    }

    void _showZhanli()
    {
        StartCoroutine(_showRandZhanli());
    }

    void _loadSmallHeadTexture(int csvCardID)
    {
        RenderUtility.LoadUITexture(m_kEnemyNPCHead, "UITexture/card_list/scard"+csvCardID);
        // The scale is fixed after loading, unlike the role texture, which is made pixel-perfect.
        m_kEnemyNPCHead.transform.localScale = new Vector3(100,100,1);
    }

    void _loadRoleTexture(string name)
    {
        RenderUtility.LoadUITexture(m_kTexEnemyRole, "npc/icon/"+name);
        m_kTexEnemyRole.MakePixelPerfect();
    }

    /// <summary>
    /// Cycles heads every 0.3 s. For indices 0 to 3 it skips heads whose NPC (index + 1) is not
    /// open. Indices 4 to 6 are always shown, so the loop always reaches a yield.
    /// </summary>
    IEnumerator _showSmallHead()
    {
        AudioPlayer.Instance().PlayExternal(AUDIO_TYPE.AT_UI_BGM, m_strAudioMatching, true);
        int i = 0;
        while (false == m_bRandShowOver)
        {     
            if (i >= 0 && i <= 3 && false == m_kSYSActivityYellowBattle.IsNpcOpen((EActivityYellowBattleNPC)(i+1)))
            {
                i = ((i+1) % EnemyHeadCount) ;
                continue;
            }
            _loadSmallHeadTexture(m_nSmallHead[i]);
            yield return new WaitForSeconds(0.3f);
            i = ((i+1) % EnemyHeadCount) ;
        }

        int nZhanliLevel = m_kSYSActivityYellowBattle.GetZhanliLevel();
        //出战小怪
        int nIndex = 0;

        // Below 10000, a random index from 4 to 6 is picked (the int Range maximum is exclusive).
        // Otherwise the level encodes the index, so 10003 gives 2.
        if (nZhanliLevel < 10000)
        {
            int nBegin = 4;
            int nEnd = 7;
            nIndex = UnityEngine.Random.Range(nBegin, nEnd);
        }
        else
        {
            nIndex = nZhanliLevel - 10000 - 1;
        }

        // Any index outside 0..6 falls back to 4, which keeps both array lookups in range.
        if (nIndex >= EnemyHeadCount || nIndex < 0)
        {
            nIndex = 4;
        }

        _loadSmallHeadTexture(m_nSmallHead[nIndex]);
        m_kFxMatch.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        _loadRoleTexture(m_arrBigNpc[nIndex]);
        m_kTexEnemyRole.MakePixelPerfect();
        yield return new WaitForSeconds(0.2f);
        m_kTexEnemyRole.gameObject.SetActive(true);

        string strResultAudio = string.Empty;

        // Picks the strong or weak sting by comparing the enemy's zhanli level with the player's.
        if (nZhanliLevel > SYSInfoSystem.Instance().GetZhanliLevel())
        {
            strResultAudio = m_strAudioStrongEnemy;
        }
        else
        {
            strResultAudio = m_strAudioWeakEnemy;
        }

        AudioPlayer.Instance().PlayExternal(AUDIO_TYPE.AT_UI_BGM, strResultAudio, false);
    }

    IEnumerator _showRandZhanli()
    {
        while (false == m_bRandShowOver)
        {
            // Random placeholder between 5000 and 99999, refreshed every frame until the cycling
            // ends.
            m_kLabEnemyZhanli.text = UnityEngine.Random.Range(5000, 100000).ToString();
            yield return new WaitForEndOfFrame();
        }

        int nZhanliLevel = m_kSYSActivityYellowBattle.GetZhanliLevel();
        int nBattleLevel = m_kSYSActivityYellowBattle.GetBattleLevel();
        // The real value comes from the level system. The name is set only when a CSV row exists,
        // but the label is shown either way.
        m_kLabEnemyZhanli.text = Singleton<SYSLevelSystem>.Instance().GetLevelNPCZhanli(nBattleLevel).ToString();
        CSVYellowBattleLevel.Item rItem = CSVYellowBattleLevel.Instance().GetItem(nZhanliLevel);
        if (null != rItem)
        {
            m_kLabEnemyName.text = ConstString.YellowBattleSuffer + rItem.strName;
        }
        m_kLabEnemyName.gameObject.SetActive(true);
    }

    /// <summary>
    /// Rows follow the dictionary's enumeration order. Entries with an empty name are skipped and
    /// take no row, and leftover fillers are hidden.
    /// </summary>
    private void RefreshRankList()
    {
        Dictionary<int, RewardPlayerInfo> kRankPlayers = null;
        if (m_curRankType == 0)
            kRankPlayers = m_kSYSActivityYellowBattle.GetRankPlayers();
        else
            kRankPlayers = m_kSYSActivityYellowBattle.GetRankGuilds();

        if (null == kRankPlayers)
        {
            return;
        }

        int rankIndex = 0;

        foreach (KeyValuePair<int, RewardPlayerInfo> Role in kRankPlayers)
        {
            RewardPlayerInfo tmp = Role.Value;
            if (tmp.m_sName == string.Empty)
            {
                continue;
            }

            List<string> li = new List<string>();
            li.Add(Role.Value.m_sName);
            li.Add(Role.Value.m_nKilledWarriors.ToString());

            m_arrRankFiller[rankIndex].Fill(li);

            m_arrRankFiller[rankIndex].gameObject.SetActive(true);

            ++rankIndex;
        }

        for (; rankIndex < m_arrRankFiller.Length; ++rankIndex)
        {
            m_arrRankFiller[rankIndex].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns without touching labels when the activity has no player info. The fatigue line
    /// always comes from the player, even on the guild tab.
    /// </summary>
    private void RefreshPlayerInfo()
    {
        //me
        YellowBattlePlayerInfo stPlayerInfo = m_kSYSActivityYellowBattle.GetPlayerInfo();

        if (null == stPlayerInfo)
        {
            return;
        }

        if (m_curRankType == 0)
        {
            m_kPromptInfo.text = ConstString.YellowBattleMilitoryInfo;
            m_kLabPlayerKillNum.text = ConstString.YellowBattleTotalKill + stPlayerInfo.m_nKillWarriors.ToString();
        }
        else
        {
            RewardGuildInfo stGuildInfo = m_kSYSActivityYellowBattle.GetGuildInfo();
            // A guild record with an empty name is treated as not having joined a guild.
            if (stGuildInfo != null && stGuildInfo.m_sName != string.Empty)
            {
                m_kPromptInfo.text = ConstString.OurGuildInfo;
                m_kLabPlayerKillNum.text = ConstString.YellowBattleTotalKill + stGuildInfo.m_nKilledWarriors;
            }
            else
            {
                m_kPromptInfo.text = ConstString.UI_Guild_NotJoin;
                m_kLabPlayerKillNum.text = string.Empty;
            }
        }

        m_kLabStrengthPercent.text = ConstString.YellowBattleFatigue + ":" + stPlayerInfo.m_nFatigue.ToString();
    }

    /// <summary>
    /// Has no yield besides the early exits, so it finishes within StartCoroutine. The gain is
    /// reset on the activity so the box appears once per gain, and a gain of 0 shows nothing.
    /// </summary>
    IEnumerator _showGainFx()
    {
        if (null == m_kSYSActivityYellowBattle)
        {
            yield break;
        }
        int nGainFatigue = m_kSYSActivityYellowBattle.GetGainFatigue();
        if (nGainFatigue == 0)
        {
            yield break;
        }

        m_kSYSActivityYellowBattle.ResettGainFatigue();
        m_kPanelMessageBox.SetActive(true);
        string strGain = string.Format(ConstString.FatigueGain,nGainFatigue);
        m_kLabelGain.text = strGain;
    }
    
    void RefreshZhanli()
    {
        m_nActivityZhanli = m_kSYSActivityYellowBattle.GetActivityZhanli();
        m_kLabLeftZhanli.text = ConstString.YellowBattleTotalZhanli + m_nActivityZhanli.ToString();
    }

    /// <summary>
    /// Walks the enum from Zhangmancheng up to but not including NormalStart, using enum value
    /// minus one as the array index. Sprites are only ever switched on here.
    /// </summary>
    void RefreshNPC()
    {
        for (EActivityYellowBattleNPC eNPC = EActivityYellowBattleNPC.YBNPC_Zhangmancheng; eNPC < EActivityYellowBattleNPC.YBNPC_NormalStart; ++eNPC)
        {
            int nIndex = (int)eNPC -1;
            if (true == m_kSYSActivityYellowBattle.IsNpcOpen(eNPC))
            {
                m_kSpriteNPC[nIndex].gameObject.SetActive(true);
            }

            if (true == m_kSYSActivityYellowBattle.IsNpcPrompt(eNPC))
            {
                m_kNPCSpeech.SetActive(true);
                RenderUtility.LoadUITexture(m_kSpriteNPCSpeech, "npc/icon/"+m_arrSpriteSpeechName[nIndex]);

                CSVYellowBattleNPCOpen.Item item = CSVYellowBattleNPCOpen.Instance().GetItem((int)eNPC);
                if (null != item)
                {
                    m_kLabNpcName.text = item.strName;
                    m_kLabNpcWordsLine.text = item.strDesc.Replace("<br>", string.Empty);
                }
                // Marks the prompt as shown so the speech is not reloaded on the next redraw.
                m_kSYSActivityYellowBattle.SetNpcPromptOver();
            }
        }
    }

    void RefreshNotice()
    {
        UpdateNotice();
    }

    /// <summary>
    /// Looks up the clicked button's enumeration position. Clicks on the current or an unknown
    /// title are ignored. For position 1 and cellWidth 200, the spring targets x -200, and
    /// RefreshTitle loads the data once that title is centred.
    /// </summary>
    void OnNameClick(GameObject go)
    {
        int i = 0;
        int index = -1;
        int ret = -1;
        foreach (var item in m_kTitles)
        {
            UITexture tex = item.Value;
            Transform parent = tex.transform.parent;
            if (parent.gameObject == go)
            {
                index = i;
                ret = item.Key;
                break;
            }

            ++i;
        }

        if (m_curRankType == ret || ret == -1)
        {
            return;
        }

        float dis = index * m_kTitleGrid.cellWidth;
        m_kSp.target.x = -dis;
        m_kSp.enabled = true;
    }

    void OnClickNPC(GameObject go)
    {
        // If no button matches, nNpc keeps its previous value.
        for (int i = 0; i < 3; i++)
        {
            if (go == m_kBtnNpc[i])
            {
                nNpc = i + 1;
                break;
            }
        }

        // When a cap exists and attendance has reached it, a notice is shown and nothing is sent.
        if (m_kSYSActivityYellowBattle.GetYellowBattleTotalCount() > 0)
        {
            if (SYSInfoSystem.Instance().GetYellowBattleAttendCount() >= m_kSYSActivityYellowBattle.GetYellowBattleTotalCount())
            {
                SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.YellowBattleCountNotEnough);
                return;
            }
            else
            {
                if (m_bFirstBattle)
                {
                    Singleton<UIManager>.Instance().ShowConfirmAskUI(ConstString.YellowBattleBeginConfirm, OnNPCConfirm, OnCancel);
                }
                else
                {
                    OnNPCConfirm();
                }
            }
        }
        else
        {
            OnNPCConfirm();
        }
    }

    void OnNPCConfirm()
    {
        if (null != m_kSYSActivityYellowBattle && nNpc >= 1 && nNpc <= 3)
        {
            m_kSYSActivityYellowBattle.SendJoinReq(nNpc);
            m_bFirstBattle = false;
        }
    }

    void OnConfirm()
    {
        if (null != m_kSYSActivityYellowBattle)
        {
            m_kSYSActivityYellowBattle.SendBuyReq();
        }
    } 

    void OnCancel()
    {
    }

    /// <summary>
    /// Refuses when fatigue is already at or above m_nStartCount. Otherwise it asks to confirm a
    /// purchase, showing the cost and count, and OnConfirm sends it.
    /// </summary>
    void OnRecover(GameObject go)
    {
        if (m_kSYSActivityYellowBattle.GetPlayerInfo().m_nFatigue >= m_kSYSActivityYellowBattle.m_nStartCount)
        {
            Singleton<UIManager>.Instance().ShowMessageUI(string.Format(ConstString.UI_YellowBattlePurchaseNotice, m_kSYSActivityYellowBattle.m_nStartCount));
            return;
        }

        string msg = string.Format(ConstString.FatigueBuy, m_kSYSActivityYellowBattle.m_nBuyCost, m_kSYSActivityYellowBattle.m_nBuyCount);
        Singleton<UIManager>.Instance().ShowConfirmAskUI(msg, OnConfirm, OnCancel);
    }

    /// <summary>
    /// Once the current text has scrolled fully past the left edge, the next queued notice starts
    /// at the right edge (half the clip width) and is removed from the queue; an empty queue hides
    /// the text. Otherwise the text moves left.
    /// </summary>
    void UpdateNotice()
    {
        if (isTextOutOfRange())
        {
            string str = m_kSYSActivityYellowBattle.GetNoticeFront();
            if (str != string.Empty)
            {
                m_kText.text = str;
                Vector3 pos = new Vector3(m_kClipPanel.clipRange.z / 2, 0, 0);
                m_kText.transform.localPosition = pos;
                m_kSYSActivityYellowBattle.RemoveNoticeFront();
                m_kText.gameObject.SetActive(true);
            }
            else
            {
                m_kText.gameObject.SetActive(false);
            }
        }
        else
        {
            var tmpship = m_kText.transform.localPosition;
            Vector3 pos = new Vector3(tmpship.x - Speed * Time.deltaTime * m_kText.transform.localScale.x, 0, 0);
            m_kText.transform.localPosition = pos;
        }
    }

    /// <summary>
    /// Example: clip width 400 gives maskWidth 200, and text 300 wide returns true only once x is
    /// below -500.
    /// </summary>
    bool isTextOutOfRange()
    {
        float disLeft;
        float textWidth;
        float maskWidth;
        var tmpship = m_kText.transform.localPosition;
        disLeft = tmpship.x;
        textWidth = m_kText.relativeSize.x * m_kText.transform.localScale.x;
        maskWidth = m_kClipPanel.clipRange.z / 2;

        if (-disLeft > textWidth + maskWidth)
        {
            return true;
        }

        return false;
    }

    void OnHelp(GameObject go)
    {
        GameObject helpGo = Singleton<UIManager>.Instance().ShowHelpUI(UIHelp.HelpItem.HI_YellowBattle);
        // Places the help one unit nearer the camera on z than this panel.
        if (null != helpGo)
            helpGo.transform.localPosition = gameObject.transform.localPosition + new Vector3(0f, 0f, -1f);
    }
}
