/*
 * Drives the in-battle overlay of the guild war map by polling the shared SYSGuildBattleSystem
 * singleton every frame and turning its fields into labels, icons, prompts and button states.
 * Awake builds a static twelve-city road table and feeds it, weighted by which cities the player's
 * guild holds, to a shared PathFinder; the weights are rebuilt whenever the system's dirty counter
 * changes. ShowActionButton decides which popup actions (detail, move, fight, defend, focus) a
 * tapped city offers and records that city in m_iCityID, which the click handlers then read to
 * build CSReqGuildWarAct and master-command requests. City IDs are one-based, while path finder
 * nodes are zero-based, so IDs are shifted down before a search and path nodes shifted back before
 * sending.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIGuildWarNormal : MonoBehaviour
{
    /// <summary>
    /// Sizes m_kCoolDownNum, so it sets how many countdown images the start countdown steps
    /// through, one per second.
    /// </summary>
    public static int m_siCoolDownType = 6;
    /// <summary>
    /// Also the size of both dimensions of the road table and of the ownership array built in
    /// _refreshPathFinder.
    /// </summary>
    public static int m_siCityCount = 12;     // 城市的数量

    public UIGuildWar m_kGuildWar;

    public GameObject m_kBtnHead;
    public UIMainChatPanel m_kBtnChat;

    public GameObject m_kBtnRank;
    public GameObject m_kNum;

    public GameObject m_kBtnInfo;
    public GameObject m_kBtnGlobal;
    public GameObject m_kBtnQuit;

	public GameObject m_kHelp;
	public UITexture  m_kTexHelp;

	public GameObject m_kHelpPanel;
	public GameObject m_kHelpClose;

    /// <summary>
    /// Countdown images, activated from the last index down to index 0 by _showCooldown.
    /// </summary>
    public UITexture[] m_kCoolDownNum = new UITexture[m_siCoolDownType];

    public GameObject m_kBtnFocus;

    public GameObject m_kBtnPos;

    public UILabel m_kLabKillNum;
    public UILabel m_kLabBattleCount;

    public UILabel m_kLabZhanliLevel;
    public UILabel m_kLabZhanliValue;

    public UILabel m_kLabRedScore;
    public UILabel m_kLabBlueScore;
    public UITexture m_kTexHead;

    public GameObject m_kScoreBar;
    public GameObject m_kBtnTired;
	public UITexture  m_kTexTired;
	
    public GameObject m_kBtnDetail;
    public GameObject m_kBtnMove;
    public GameObject m_kBtnDefend;
    public GameObject m_kBtnFight;

    public GameObject m_kOBJMoveAction;
    public GameObject m_kBtnForbiddenMove;
    public GameObject m_kBtnForbiddenFocus;

    public GameObject m_kPanelConfirm;
    public GameObject m_kBtnConfirm;
    public GameObject m_kBtnCancel;
    public UILabel m_kConfirmContent;

    public GameObject m_kBtnAdd;

    public GameObject m_kOBJState;
    public UITexture m_kTexState;

    public GameObject m_kOBJStateNotice;
    public UITexture m_kTexStateNotice;

    public GameObject m_kOBJKillInfo;
    public UILabel m_kLabKillInfo;
    public UILabel m_kLabTime;

    public Animation m_kPanelAnimation;

    private UIPanelSwitch m_kPanelSwitch;
    /// <summary>
    /// Holds the names of the first two animation states found in m_kPanelAnimation: index 0 is
    /// played by enter() and index 1 by close().
    /// </summary>
    private string[] m_kEnterAni = new string[2];

    /// <summary>
    /// Set by ShowCoolDown and consumed by the next Update, which starts the countdown coroutine
    /// and clears it so it runs once per request.
    /// </summary>
    private bool m_bShowCooldown = false;
    /// <summary>
    /// One-based ID of the city last chosen in ShowActionButton; the detail, move and defend
    /// handlers ignore it while it is zero or negative.
    /// </summary>
    private int m_iCityID;

	private sanguoprotocol.ChatMsg m_ChatMsg;

    /// <summary>
    /// Cached copy of GetJoin(); read by ShowActionButton and _refreshPathFinder, and refreshed
    /// only when the battle dirty counter changes.
    /// </summary>
    private bool m_bJoin = false;

    int m_nBuildStateVersion;  // tag 建筑物状态变化，用来判断是否重新布置建筑物

    /// <summary>
    /// Starts at -1 so the first Update refreshes the UI and path weights unless the system's
    /// counter also equals -1.
    /// </summary>
    private int m_iDirty = -1;
    private uint m_iStage;
    /// <summary>
    /// Makes the out-of-battles prompt appear only once for the lifetime of this component.
    /// </summary>
    private bool m_bPromptDie = false;
    private bool m_bPromptWin = false;

    private UITip m_kTips;
    private float m_fWinTime = 0.0f;

    private bool m_bShowHelper = false;

    /// <summary>
    /// Tired-indicator tints picked in Start: index 0 below 4 tired points, index 1 from 4 to 6,
    /// index 2 from 7 up.
    /// </summary>
    private Color[] tiredColor = new Color[]{new Color(250.0f/255.0f, 202.0f/255.0f, 60.0f/255.0f), new Color(235.0f/255.0f, 118.0f/255.0f, 16.0f/255.0f), new Color(223.0f/255.0f, 52.0f/255.0f, 02.0f/255.0f)};	

	public UILabel m_kNewWorldMsg;
    public GameObject m_kChatBg;
	
    /// <summary>
    /// Static, so every instance shares one graph; Awake re-initialises it and _refreshPathFinder
    /// replaces its edges.
    /// </summary>
    private static PathFinder m_PathFinder = new PathFinder();
    /// <summary>
    /// Static road table indexed by zero-based city numbers; built only by the first Awake and
    /// never changed afterwards.
    /// </summary>
    private static bool[,] m_Path = null;

    void Awake()
    {
        m_kPanelSwitch = GetComponent<UIPanelSwitch>();

        int nIndex = 0;
        // Walks the animation states in iteration order and stops after two, so later states are
        // ignored and a missing one leaves its slot null.
        foreach (AnimationState animState in m_kPanelAnimation)
        {
            m_kEnterAni[nIndex++] = animState.name;
            if (nIndex == m_kEnterAni.Length)
            {
                break;
            }
        }

        if (m_Path == null)
        {
            // Each road is stored in one orientation only; _refreshPathFinder checks both [a,b]
            // and [b,a], so the table reads as undirected.
            m_Path = new bool[m_siCityCount, m_siCityCount];

            m_Path[0, 1] = true;
            m_Path[1, 3] = true;
            m_Path[3, 5] = true;
            
            m_Path[0, 2] = true;
            m_Path[2, 4] = true;
            m_Path[4, 5] = true;
            m_Path[0, 5] = true;
            m_Path[3, 7] = true;
            
            m_Path[5, 6] = true;
            m_Path[4, 8] = true;
            m_Path[6, 7] = true;
            m_Path[7, 9] = true;
            m_Path[9, 11] = true;
            
            m_Path[6, 8] = true;
            m_Path[8, 10] = true;
            m_Path[10, 11] = true;
            m_Path[6, 11] = true;
        }

        m_kOBJState.SetActive(false);
		m_kHelpPanel.SetActive(false);

        // Init runs before _refreshPathFinder so the graph is prepared before MakeGraph adds
        // edges; when the player has not joined, no edges are added here.
        m_PathFinder.Init();
        m_bJoin = Singleton<SYSGuildBattleSystem>.Instance().GetJoin();

        _refreshPathFinder();
    }

    void Start()
    {
        UIEventListener.Get(m_kBtnHead).onClick += OnBtnHead;

        UIEventListener.Get(m_kBtnRank).onClick += OnBtnRank;
        UIEventListener.Get(m_kBtnInfo).onClick += OnBtnInfo;
        UIEventListener.Get(m_kBtnGlobal).onClick += OnBtnGlobal;
        UIEventListener.Get(m_kBtnQuit).onClick += OnBtnQuit;

        UIEventListener.Get(m_kBtnDetail).onClick += OnBtnDetail;
        UIEventListener.Get(m_kBtnMove).onClick += OnBtnMove;
        UIEventListener.Get(m_kBtnDefend).onClick += OnBtnDefend;
        // The fight button shares OnBtnMove; that handler tells the two apart by comparing the
        // sender with m_kBtnMove to pick the sound.
        UIEventListener.Get(m_kBtnFight).onClick += OnBtnMove;
        // Uses onPress rather than onClick so the tip stays open while held and closes on release.
        UIEventListener.Get(m_kBtnTired).onPress += OnBtnTired;

        UIEventListener.Get(m_kBtnConfirm).onClick += OnBtnConfirm;
        UIEventListener.Get(m_kBtnCancel).onClick += OnBtnCancel;

        UIEventListener.Get(m_kBtnAdd).onClick += OnBtnAdd;

		UIEventListener.Get(m_kHelp).onClick += OnHelp;
		UIEventListener.Get(m_kHelpClose).onClick += OnHelpClose;

        UIEventListener.Get(m_kBtnFocus).onClick += OnBtnFocus;

		// The buy button only shows during the battle stage and only for participants;
		// _showCooldown applies the same rule again after the countdown.
		m_kBtnAdd.SetActive(Singleton<SYSGuildBattleSystem>.Instance().m_iStage ==  (uint)EGuildWarStage.EGWS_BATTLE && Singleton<SYSGuildBattleSystem>.Instance().GetJoin());

        m_kBtnDetail.SetActive(false);
        m_kBtnMove.SetActive(false);
        m_kBtnDefend.SetActive(false);
        m_kBtnFight.SetActive(false);

        for (int i = 0; i < m_kCoolDownNum.Length; i++)
        {
            m_kCoolDownNum[i].gameObject.SetActive(false);
        }

        if (Singleton<SYSGuildBattleSystem>.Instance().GetJoin())
        {
            m_kBtnChat.gameObject.SetActive(true);        

            uint nTired = Singleton<SYSGuildBattleSystem>.Instance().m_iTired;
            m_kBtnTired.SetActive(nTired != 0);
	
			// Example: 5 tired points fail the first test and pass the second, giving the middle
			// tint.
			if( nTired < 4 ) m_kTexTired.color = tiredColor[0];
			else if( nTired < 7 ) m_kTexTired.color = tiredColor[1];
			else m_kTexTired.color = tiredColor[2];
        }
        else
        {
            m_kBtnChat.gameObject.SetActive(false);

            m_kBtnTired.SetActive(false);
            m_kBtnHead.SetActive(false);
        }

        m_kBtnGlobal.SetActive(Singleton<SYSGuildBattleSystem>.Instance().m_iStage != (uint)EGuildWarStage.EGWS_MOVE );
		
        m_kScoreBar.SetActive(Singleton<SYSGuildBattleSystem>.Instance().m_iStage != (uint)EGuildWarStage.EGWS_MOVE );

        m_kBtnFocus.SetActive(false);

        // On Kakao builds the confirm and cancel buttons swap places through a temporary copy of
        // the confirm position.
        if (CSVUtility.IsKakao())
        {
            Vector3 vPosTemp = m_kBtnConfirm.transform.localPosition;
            m_kBtnConfirm.transform.localPosition = m_kBtnCancel.transform.localPosition;
            m_kBtnCancel.transform.localPosition = vPosTemp;
        }

        // Moves the chat button left by the dock offset so it clears any screen dock area.
        m_kBtnChat.gameObject.transform.localPosition -= new Vector3(UIUtility.GetDockOffsetX() , 0);
    }

	void OnHelp(GameObject go)
	{
		const string m_strGuideBg = "Deferred/UI/Activity/GuildWarHelp_Tex";
		// Asks the bundle cache for the full help image; when the lookup gives no path, the
		// generic guild war help screen is shown instead.
		string strPath = Singleton<UabManager>.Instance().GetCachedUabsPath(m_strGuideBg);
		if( strPath == string.Empty )
		{
			Singleton<UIManager>.Instance().ShowHelpUI(UIHelp.HelpItem.HI_GuildWarBattle);
		}
		else
		{
			// Flags _UpdateHelper to resize the texture once it reports it has loaded, since the
			// load may finish on a later frame.
			m_bShowHelper = true;
			m_kHelpPanel.SetActive(true);
			RenderUtility.LoadUITexture( m_kTexHelp, strPath, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED );
		}
	}

	void OnHelpClose(GameObject go)
	{
		m_kHelpPanel.SetActive(false);
	}

    void OnBtnFocus(GameObject go)
    {
        // Master commands share a 20-second cooldown stored on the battle system, so it holds
        // across UI instances; an early press only shows a notice.
        if (Time.time - Singleton<SYSGuildBattleSystem>.Instance().m_fCmdTime < 20.0f)
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_GuildWar_CmdInCD);
            return;
        }

        // Time and building are recorded before sending, so the cooldown starts even if the server
        // reply never arrives.
        Singleton<SYSGuildBattleSystem>.Instance().m_fCmdTime = Time.time;
        Singleton<SYSGuildBattleSystem>.Instance().m_iCmdBuilding = m_iCityID;

        sanguoprotocol.CSReqGuildWarMasterCmd kMsg = new sanguoprotocol.CSReqGuildWarMasterCmd();
        kMsg.building_id = (uint)m_iCityID;
        // cmd_type 1 is sent for the focus command on the selected city.
        kMsg.cmd_type = 1;

		Game.Instance().GetNetMsgSender().Send(kMsg, ProtocolType.CS_REQ_GUILD_WAR_MASTER_CMD);
    }

    void OnDestroy()
    {
    }

    float _fUpdateChangeCityTime = 0.0f;
    void _UpdateState()
    {
        // Accumulates frame time and lets the body run only after more than 0.5 s have built up,
        // resetting the counter each time it does.
        _fUpdateChangeCityTime += Time.deltaTime;
        if (_fUpdateChangeCityTime > 0.5f)
            _fUpdateChangeCityTime = 0.0f;
        else
            return;

        // A negative m_iMyState skips the check, so the local icon keeps its last value.
        if (Singleton<SYSGuildBattleSystem>.Instance().m_iMyState >= 0)
        {
            if (m_eMyState != Singleton<SYSGuildBattleSystem>.Instance().m_eMyStatyType)
            {
                m_eMyState = Singleton<SYSGuildBattleSystem>.Instance().m_eMyStatyType;
                // The first detected state only sets the icon; later changes also flash a notice
                // through _ShowStateChange.
                if (m_bStateInit)
                {
                    StartCoroutine(_ShowStateChange(m_eMyState));
                }

                _SetStateTex();

                m_bStateInit = true;
            }
        }
    }

    int m_iStageLeftTime = 0;
    void _UpdateLeftTime()
    {
        // Both times are cast to int before subtracting so a stage that has ended gives a negative
        // value, clamped to zero below.
        int nLeftTime = (int)Singleton<SYSGuildBattleSystem>.Instance().m_iStageEndTime - (int)Singleton<UT_TimeSystem>.Instance().GetServerTime();

        if (nLeftTime < 0)
            nLeftTime = 0;

        // The label is rewritten only when the whole-second value changes.
        if (m_iStageLeftTime == nLeftTime)
            return;

        m_iStageLeftTime = nLeftTime;
        

        int nMin = m_iStageLeftTime / 60;
        int nSec = m_iStageLeftTime % 60;
        // Up to an hour stays in MM:SS, so 3600 s shows 60:00; 3661 s gives 61 minutes and
        // switches to HH:MM:SS as 01:01:01.
        if (nMin <= 60)
        {
            m_kLabTime.text = string.Format("{0:D2}:{1:D2}", nMin, nSec);
        }
        else
        {
            int nHour = nMin / 60;
            nMin = nMin % 60;
            m_kLabTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", nHour, nMin, nSec);
        }
    }


    IEnumerator _ShowStateChange(EActionStateType eState)
    {
        string strText = string.Empty;
        // Only stay, city fight and move states have a notice image; any other state ends the
        // coroutine without showing anything.
        if (eState == EActionStateType.EAST_Stay)
        {
            strText = "UI/GuildWar/icon_notice03_tex";
        }
        else if (eState == EActionStateType.EAST_Fight_City)
        {
            strText = "UI/GuildWar/icon_notice01_tex";
        }
        else if (eState == EActionStateType.EAST_Move)
        {
            strText = "UI/GuildWar/icon_notice02_tex";
        }
        else
        {
            yield break;
        }

        bool bLoad = RenderUtility.LoadUITexture(m_kTexStateNotice, strText, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);

        // The notice only appears when the texture loaded, but it is hidden after two seconds
        // either way.
        if (bLoad == true)
        {
            m_kOBJStateNotice.SetActive(true);
        }

        yield return new WaitForSeconds(2.0f);

        m_kOBJStateNotice.SetActive(false);

        yield return null;
    }

    void _SetStateTex()
    {
        string strPath = string.Empty;


        // Maps the current state to its status icon; states with no icon hide the status object.
        if (m_eMyState == EActionStateType.EAST_Fight)
        {
            strPath = "UI/GuildWar/icon_startfight_tex";
        }
        else if (m_eMyState == EActionStateType.EAST_Move)
        {
            strPath = "UI/GuildWar/icon_walking_tex";
        }
        else if (m_eMyState == EActionStateType.EAST_Fight_City)
        {
            strPath = "UI/GuildWar/icon_zhanling_tex";
        }
        else if (m_eMyState == EActionStateType.EAST_Stay)
        {
            strPath = "UI/GuildWar/icon_zhushou_tex";
        }
        else
        {
            m_kOBJState.SetActive(false);
        }

        // The status object is switched on only when LoadUITexture reports success.
        bool bLoad = RenderUtility.LoadUITexture(m_kTexState, strPath, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
        if (bLoad == true)
        {
            m_kOBJState.SetActive(true);
        }
    }

    void Update()
    {
        // While the finish button of the parent view is visible, all per-frame updates, prompts
        // and refreshes are paused.
        if (m_kGuildWar.m_kBtnFinish.activeSelf == true)
        {
            return;
        }

        _UpdateState();
        _UpdateNoticeKillInfo();

        _UpdateLeftTime();
        _UpdateBtnState();
		
        _UpdateHelper();

        if (m_bShowCooldown)
        {
            // Cleared before starting the coroutine so one request starts exactly one countdown.
            m_bShowCooldown = false;

            StartCoroutine(_showCooldown());
        }
 

        // Each of these system flags is a one-shot message: it is cleared here right after its
        // notice is queued, so the notice shows once.
        if (Singleton<SYSGuildBattleSystem>.Instance().m_bFightingWhenEnter)
        {
            Singleton<SYSGuildBattleSystem>.Instance().m_bFightingWhenEnter = false;
            SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_GuildWar_EnterFightPrompt);
        }

        // A non-zero target building opens the confirm panel; the value is reset at once so the
        // panel is not reopened on later frames.
        if (Singleton<SYSGuildBattleSystem>.Instance().m_iTargetBuilding != 0)
        {
            Singleton<SYSGuildBattleSystem>.Instance().m_iTargetBuilding = 0;
            m_kPanelConfirm.SetActive(true);
        }

        if (m_kPanelConfirm.activeSelf == true)
        {
            // While the panel is open, the label counts down from this player's warrior end time;
            // reaching zero confirms automatically.
            GuildBattleWarriorData d = Singleton<SYSGuildBattleSystem>.Instance().GetWarriorData((int)PlayerData.Instance().GetPlayerID());


            // Example: an end time 7.8 s ahead truncates to 7; below zero it clamps to 0 and
            // triggers OnBtnConfirm.
            int nLeftTime = (int)(d.m_fEndTime - Time.time);
            if (nLeftTime < 0)
                nLeftTime = 0;
            m_kConfirmContent.text = string.Format(ConstString.UI_GuildWar_KilledEnemy, nLeftTime);

            if (nLeftTime == 0)
            {
                OnBtnConfirm(null);
            }
        }

        if (Singleton<SYSGuildBattleSystem>.Instance().m_iDefenceCity != 0)
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(string.Format(ConstString.UI_GuildWar_DefenceAt, Singleton<SYSGuildBattleSystem>.Instance().GetBuildName((int)Singleton<SYSGuildBattleSystem>.Instance().m_iDefenceCity)));
            Singleton<SYSGuildBattleSystem>.Instance().m_iDefenceCity = 0;
        }

        // Fires once when used battles equal the maximum; clearing the defeat name stops the
        // branch below from also showing its message.
        if (m_bPromptDie == false
            && Singleton<SYSGuildBattleSystem>.Instance().GetJoin()
            && Singleton<SYSGuildBattleSystem>.Instance().m_iMyBattleCount == Singleton<SYSGuildBattleSystem>.Instance().m_iMaxBattleCount)
        {
            m_bPromptDie = true;
            Singleton<SYSGuildBattleSystem>.Instance().m_sDefeatEnemy = string.Empty;
            SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_GuildWar_UseOut);
        }
        else if (Singleton<SYSGuildBattleSystem>.Instance().m_bFighting == false &&
            Singleton<SYSGuildBattleSystem>.Instance().m_sDefeatEnemy != string.Empty)
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(string.Format(ConstString.UI_GuildWar_DeadToHome, Singleton<SYSGuildBattleSystem>.Instance().m_sDefeatEnemy));
            Singleton<SYSGuildBattleSystem>.Instance().m_sDefeatEnemy = string.Empty;
        }

        if (Singleton<SYSGuildBattleSystem>.Instance().m_bKicked)
        {
            Singleton<SYSGuildBattleSystem>.Instance().m_bKicked = false;
            SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_GuildWar_AtHome);            
        }

        // The system bumps m_nBuildStateDirty-style counter m_nBattleDirty on change; a mismatch
        // redraws the labels, re-reads the join flag and rebuilds edge weights.
        if (m_iDirty != Singleton<SYSGuildBattleSystem>.Instance().m_nBattleDirty)
        {
            m_iDirty = Singleton<SYSGuildBattleSystem>.Instance().m_nBattleDirty;
            _RefreshUI();
            m_bJoin = Singleton<SYSGuildBattleSystem>.Instance().GetJoin();
            _refreshPathFinder();
        }

			updateNewWorldMsg();
	}

	void _UpdateHelper()
	{
		if( !m_bShowHelper ) return;
		// Waits until the help texture reports loaded, then sizes it to its pixel size once.
		if( !m_kTexHelp.m_bLoaded ) return;

		m_kTexHelp.MakePixelPerfect();
		m_bShowHelper = false;
	}

    float _fUpdateNoticeKillInfoTime = 0.0f;
    float _fShowKillInfoTime = 0.0f;
    void _UpdateNoticeKillInfo()
    {
        _fUpdateNoticeKillInfoTime += Time.deltaTime;
        // Throttled to the same 0.5 s step as _UpdateState.
        if (_fUpdateNoticeKillInfoTime > 0.5f)
            _fUpdateNoticeKillInfoTime = 0.0f;
        else
            return;

        // While the kill banner is visible, a backup timer hides it after 10 s; otherwise the
        // system is asked for the next notice text.
        if (m_kOBJKillInfo.activeSelf)
        {
            _fShowKillInfoTime += Time.deltaTime;
            if (_fShowKillInfoTime > 10.0f)
            {
                m_kOBJKillInfo.SetActive(false);
                _fShowKillInfoTime = 0.0f;
            }
        }
        else
        {
            string strNotice = Singleton<SYSGuildBattleSystem>.Instance().GetNoticeKillInfo();
            // A notice is shown only when GetNoticeKillInfo returns text, so notices are taken one
            // at a time while the banner is hidden.
            if (strNotice != string.Empty)
            {
                StartCoroutine(_ShowNoticeKillInfo(strNotice));
            }
        }

    }

    IEnumerator _ShowNoticeKillInfo(string strText)
    {
        m_kLabKillInfo.text = strText;
        m_kOBJKillInfo.SetActive(true);
        // Rewinds the intro clip before playing it so a banner shown again starts from its
        // beginning.
        m_kOBJKillInfo.animation["tip01_01"].time = 0.0f;
        m_kOBJKillInfo.animation.Play("tip01_01");
        // Intro clip for 4 s, outro clip for 3 s, then hide and reset the backup timer, so a
        // banner lasts 7 s in all.
        yield return new WaitForSeconds(4.0f);

        m_kOBJKillInfo.animation.Play("tip01_02");
        yield return new WaitForSeconds(3.0f);

        m_kOBJKillInfo.SetActive(false);
        _fShowKillInfoTime = 0.0f;
    }

    void _refreshPathFinder()
    {
        // Spectators never move, so no weights are built for them.
        if (m_bJoin == false)
        {
            return;
        }

        bool[] bHold = new bool[m_siCityCount];
        for (int nIndex = 0; nIndex < m_siCityCount; ++nIndex )
        {
            bHold[nIndex] = false;

            // Slot nIndex is the zero-based form of building ID nIndex + 1; a building with no
            // data counts as not held.
            GuildBattleBuildingData kBuildingData = Singleton<SYSGuildBattleSystem>.Instance().GetBuildingData(nIndex + 1);
            if (kBuildingData != null )
            {
                if (kBuildingData.m_iOwnerID == Singleton<SYSGuildBattleSystem>.Instance().m_iMyGuildID )
                {
                    bHold[nIndex] = true;
                }
            }

        }

        List<stEdgeNode> kListEdge = new List<stEdgeNode>();
        for (int nFrom = 0; nFrom < m_siCityCount; ++nFrom)
        {
            // Visits each unordered pair once, with nTo always above nFrom.
            for (int nTo = m_siCityCount -1 ; nTo > nFrom; --nTo)
            {
                if (m_Path[nFrom, nTo] || m_Path[nTo, nFrom])
                {
                    // Weights steer routes through held cities: 1 when both ends are held, 10 when
                    // only one is, 10000 when neither is. Example: with only city 0 held, road 0-1
                    // costs 10 and road 1-3 costs 10000.
                    int nWeight = 1;
                    if (bHold[nFrom] == true && bHold[nTo] == true)
                    {
                        nWeight = 1;
                    }
                    else if (bHold[nFrom] != bHold[nTo])
                    {
                        nWeight = 10;
                    }
                    else 
                    {
                        nWeight = 10000;
                    }

                    stEdgeNode kEdge = new stEdgeNode(nFrom, nTo, nWeight);
                    kListEdge.Add(kEdge);
                }
            }

        }

        // Nodes 0 and 11 are the two ends of the twelve-city table.
        m_PathFinder.MakeGraph(0, 11, kListEdge);
    }

    IEnumerator _showCooldown()
    {
        // Hides every direct child so only the countdown shows; the matching loop below turns
        // every child back on.
        for (int i = 0; i < transform.childCount; ++i)
        {
            GameObject obj = transform.GetChild(i).gameObject;
            obj.SetActive(false);
        }

        m_kNum.SetActive(true);

        AudioPlayer.Instance().Play(AUDIO_TYPE.AT_Use_Once, "GuildWar/Ready", false, 1.0f);

        int cooldown = m_kCoolDownNum.Length;
        // Post-decrement runs the body for indices 5 down to 0 with six images, one second each,
        // so the countdown lasts six seconds.
        while (cooldown-- > 0)
        {
            m_kCoolDownNum[cooldown].gameObject.SetActive(true);
            yield return new WaitForSeconds(1.0f);
        }

        m_kCoolDownNum[0].gameObject.SetActive(false);

        for (int i = 0; i < transform.childCount; ++i)
        {
            GameObject obj = transform.GetChild(i).gameObject;
            obj.SetActive(true);
        }

        m_kNum.SetActive(false);

        // Turning every child back on above also revealed popups and panels, so those are hidden
        // again and stage-dependent items are reset.
        m_kBtnDetail.SetActive(false);
        m_kBtnMove.SetActive(false);
        m_kBtnDefend.SetActive(false);
        m_kBtnFight.SetActive(false);
        m_kHelpPanel.SetActive(false);
        m_kOBJStateNotice.SetActive(false);

        m_kScoreBar.SetActive(Singleton<SYSGuildBattleSystem>.Instance().m_iStage != (uint)EGuildWarStage.EGWS_MOVE);
        m_kBtnGlobal.SetActive(Singleton<SYSGuildBattleSystem>.Instance().m_iStage != (uint)EGuildWarStage.EGWS_MOVE);
        m_kBtnFocus.SetActive(false);

		m_kBtnAdd.SetActive(Singleton<SYSGuildBattleSystem>.Instance().m_iStage ==  (uint)EGuildWarStage.EGWS_BATTLE && Singleton<SYSGuildBattleSystem>.Instance().GetJoin());

        AudioPlayer.Instance().PlayExternal(AUDIO_TYPE.AT_Guild, "GuildWar/GuildWar_fight", true, 1.0f);
    }

    void ShowCoolDown()
    {
        // Only sets the flag; the countdown coroutine is started by the next Update.
        m_bShowCooldown = true;
    }

    void _RefreshUI()
    {
        m_kLabRedScore.text = Singleton<SYSGuildBattleSystem>.Instance().m_iPointRed.ToString();
        m_kLabBlueScore.text = Singleton<SYSGuildBattleSystem>.Instance().m_iPointBlue.ToString();

        if (Singleton<SYSGuildBattleSystem>.Instance().GetJoin())
        {
            m_kLabKillNum.text = ConstString.UI_Guild_War_Kill_Num + Singleton<SYSGuildBattleSystem>.Instance().m_iMyKillCount.ToString();
            // Shows remaining battles as maximum minus used; for example 10 and 3 show 7.
            m_kLabBattleCount.text = ConstString.UI_Guild_War_Battle_Num + (Singleton<SYSGuildBattleSystem>.Instance().m_iMaxBattleCount - Singleton<SYSGuildBattleSystem>.Instance().m_iMyBattleCount).ToString();
        }
        else
        {
            m_kLabKillNum.text = ConstString.UI_GuildWar_Other1;
            m_kLabBattleCount.text = ConstString.UI_GuildWar_Other2;
        }

        // These labels are optional; Unity's object truth test skips them when unassigned.
        if (m_kLabZhanliValue)
        {
            m_kLabZhanliValue.text = ConstString.FightingCapacity + PlayerData.Instance().GetReservedInt32Value( (int)EReservedInt32ValueIndex.EPD_Combat_Force );
        }

        if (m_kLabZhanliLevel)
        {
            m_kLabZhanliLevel.text = SYSInfoSystem.Instance().m_strTitleName ;
        }


        int nAvatarID = PlayerData.Instance().GetCharAvatarID();
        string strHead = UT_UIHelper.GetHeadSprite(nAvatarID);
        // Head images are looked up under the Players/ folder by the sprite name for the avatar
        // ID.
        RenderUtility.LoadUITexture(m_kTexHead, "Players/" + strHead, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);

    }

    void OnBtnHead(GameObject go)
    {
        Singleton<UIManager>.Instance().ShowBuzhenSkillConfig(EBattleType.EBT_Guild);
    }
        
    void OnBtnChat(GameObject go)
    {
        GameObject objChatUI = Singleton<UIManager>.Instance().ShowChatUI();
        if (objChatUI == null)
        {
            return;
        }
        UIChat chat = objChatUI.GetComponent<UIChat>();
        if (chat != null)
        {
            chat.SetDefaultChannel(EChatMsgType.CMT_Group);
        }
    }

    void updateNewWorldMsg()
    {
    }

    IEnumerator clock()
    {
        yield return new WaitForSeconds(10);
    }

    void OnEnable()
    {
    }

    void OnBtnRank(GameObject go)
    {
        m_kGuildWar.ShowRankView();
    }

    void OnBtnInfo(GameObject go)
    {
        // Asks for the feed of both sides before opening the info view, so the view can fill in
        // once the reply arrives.
        Singleton<SYSGuildBattleSystem>.Instance().RequestFeed(Singleton<SYSGuildBattleSystem>.Instance().m_iGuildIDRed, Singleton<SYSGuildBattleSystem>.Instance().m_iGuildIDBlue);
        m_kGuildWar.ShowInfoView();
    }

    void OnBtnGlobal(GameObject go)
    {
        Singleton<SYSGuildBattleSystem>.Instance().m_eCurrentView = EViewType.EVT_Global;
    }

    void OnBtnQuit(GameObject go)
    {
        // Quit only runs if the player confirms; null is passed for the other callback.
        Singleton<UIManager>.Instance().ShowConfirmAskUI(ConstString.UI_GuildWar_Quit, Quit, null);
    }

    void Quit()
    {
        // Closes the battle UI, returns to the guild scene and clears the view type in that order.
        Singleton<UIManager>.Instance().CloseGuildWarBattle();

        Singleton<SYSGuild>.Instance().EnterGuildScene(true);
        Singleton<SYSGuildBattleSystem>.Instance().m_eCurrentView = EViewType.EVT_None;

    }

    void _HidePopBtns()
    {
        StartCoroutine(HidePopBtns());
    }

    IEnumerator HidePopBtns()
    {
        // Plays the hide clip on the popup anchor and switches the popup buttons off after 2 s.
        m_kBtnPos.animation.Play("OBJ_point02");

        yield return new WaitForSeconds(2.0f);

        m_kBtnDetail.SetActive(false);
        m_kBtnMove.SetActive(false);
        m_kBtnDefend.SetActive(false);
        m_kBtnFight.SetActive(false);
        m_kBtnFocus.SetActive(false);
    }

    void OnBtnDetail(GameObject go)
    {
        if (m_iCityID <= 0)
            return;

        // Switches to the detail view and tells the battle system which city to show before
        // requesting its data.
        Singleton<SYSGuildBattleSystem>.Instance().m_eCurrentView = EViewType.EVT_Detail;

        Singleton<SYSGuildBattleSystem>.Instance().m_iCityID = m_iCityID;

        sanguoprotocol.CSReqGuildWarAct kMsg = new sanguoprotocol.CSReqGuildWarAct();
        // act_type 0 asks for the city's data, sent with the red side's guild and server IDs.
        kMsg.act_type = 0;
        kMsg.building_id = (uint)m_iCityID;
        kMsg.guild_id = Singleton<SYSGuildBattleSystem>.Instance().m_iGuildIDRed;
        kMsg.server_id = Singleton<SYSGuildBattleSystem>.Instance().m_iServerIDRed;

        Game.Instance().GetNetMsgSender().Send(kMsg, ProtocolType.CS_REQ_GUILD_WAR_ACT);

        _HidePopBtns();
    }

    void OnBtnMove(GameObject go)
    {
        if (m_iCityID <= 0)
            return;

        // Same gating as the forbidden overlay in _UpdateBtnState: no battles left, already moving
        // or already fighting each block the order with a message.
        if (Singleton<SYSGuildBattleSystem>.Instance().m_iMaxBattleCount - Singleton<SYSGuildBattleSystem>.Instance().m_iMyBattleCount <= 0 )
        {
            Singleton<UIManager>.Instance().ShowMessageUI(ConstString.UI_GuildWar_Have_No_Battle_Count);
            return;
        }

        if (Singleton<SYSGuildBattleSystem>.Instance().m_eMyStatyType == EActionStateType.EAST_Move)
        {
            Singleton<UIManager>.Instance().ShowMessageUI(ConstString.UI_GuildWar_NoAction_Move);
            return;
        }

        if (Singleton<SYSGuildBattleSystem>.Instance().m_eMyStatyType == EActionStateType.EAST_Fight)
        {
            Singleton<UIManager>.Instance().ShowMessageUI(ConstString.UI_GuildWar_NoAction_Fight);
            return;
        }

        List<uint> path = new List<uint>();
        // City IDs are one-based and graph nodes zero-based, so both ends are shifted down by one
        // before searching; no route means nothing is sent.
        bool bCan = m_PathFinder.Search(Singleton<SYSGuildBattleSystem>.Instance().m_iMyCityID - 1, (uint)m_iCityID - 1, path);
        if (bCan == false)
        {
            return;
        }

        for (int nIndex = 0; nIndex < path.Count; ++nIndex )
        {
            // Shifts every returned node back up by one so the server receives building IDs.
            path[nIndex]++ ;
        }

        if (go == m_kBtnMove)
        {
            AudioPlayer.Instance().Play(AUDIO_TYPE.AT_Use_Once, "GuildWar/Move", false, 1.0f);
        }
        else
        {
            AudioPlayer.Instance().Play(AUDIO_TYPE.AT_Use_Once, "GuildWar/Fight", false, 1.0f);
        }

        if (Singleton<SYSGuildBattleSystem>.Instance().m_iMaxBattleCount - Singleton<SYSGuildBattleSystem>.Instance().m_iMyBattleCount <= 0)
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_GuildWar_Have_No_Battle_Count);
            return;
        }

        // A player state equal to the move stage value blocks the order with the enter-fight
        // prompt.
        if (Singleton<SYSGuildBattleSystem>.Instance().m_iMyState == (int)EGuildWarStage.EGWS_MOVE)
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_GuildWar_EnterFightPrompt);
            return;
        }

        sanguoprotocol.CSReqGuildWarAct kMsg = new sanguoprotocol.CSReqGuildWarAct();
        // act_type 2 carries the route; m_bStageDeploy is set on the system after the request is
        // sent.
        kMsg.act_type = 2;
        kMsg.building_id = (uint)m_iCityID;
        kMsg.path_nodes = path;
        Game.Instance().GetNetMsgSender().Send(kMsg, ProtocolType.CS_REQ_GUILD_WAR_ACT);
  
        _HidePopBtns();
        Singleton<SYSGuildBattleSystem>.Instance().m_bStageDeploy = true;
    }

    void OnBtnDefend(GameObject go)
    {
        if (m_iCityID <= 0)
            return;

        sanguoprotocol.CSReqGuildWarAct kMsg = new sanguoprotocol.CSReqGuildWarAct();
        // act_type 1 requests defending the selected city, with no route.
        kMsg.act_type = 1;
        kMsg.building_id = (uint)m_iCityID;
        Game.Instance().GetNetMsgSender().Send(kMsg, ProtocolType.CS_REQ_GUILD_WAR_ACT);

        _HidePopBtns();
        Singleton<SYSGuildBattleSystem>.Instance().m_bStageDeploy = true;
    }

    void OnBtnAdd(GameObject go)
    {
        // Extra battles can only be bought once at least 5 have been used.
        if (Singleton<SYSGuildBattleSystem>.Instance().m_iMyBattleCount < 5 )
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_GuildWar_CannotBuy);
            return;
        }

        // The price row is the next purchase, number m_iBuyCount + 1; if the table has no such row
        // the button does nothing.
        CSVGuildBuy.Item kItem = CSVGuildBuy.Instance().GetItem((int)Singleton<SYSGuildBattleSystem>.Instance().m_iBuyCount + 1);

        if (kItem != null)
        {
            Singleton<UIManager>.Instance().ShowConfirmAskUI(string.Format(ConstString.UI_GuildWar_Buy, kItem.nCost), OnReqAddBattleCountOk);
        }
    }

    void OnReqAddBattleCountOk()
    {
        // The row is looked up again on confirm, so the cost checked is the one current at that
        // moment.
        CSVGuildBuy.Item kItem = CSVGuildBuy.Instance().GetItem((int)Singleton<SYSGuildBattleSystem>.Instance().m_iBuyCount + 1);
        if (kItem == null)
        {
            return;
        }

		if (SYSInfoSystem.Instance().GetMoney() < kItem.nCost)
		{
			SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.MoneyNotEnough);
			return;
		}

        // The purchase itself goes through the game event system, not a direct network message
        // from here.
        Singleton<SYSEventSystem>.Instance().SendGameEvent((int)EGameEvent.GE_GUILD_WAR_BUY_BATTLE_COUNT, 0);
    }

    void OnBtnTired(GameObject go, bool press)
    {
        if (press)
        {
            GameObject obj = Singleton<UIManager>.Instance().ShowTip();
            if (obj == null)
            {
                return;
            }

            m_kTips = obj.GetComponent<UITip>();

            // Example: 8 tired points give 80, capped to 75 in the tip text.
            int nSub = (int)Singleton<SYSGuildBattleSystem>.Instance().m_iTired * 10;
            if (nSub > 75)
                nSub = 75;

            m_kTips.SetText(ConstString.UI_Guild_Tired, string.Format(ConstString.UI_Guild_Tired_Content, Singleton<SYSGuildBattleSystem>.Instance().m_iTired, nSub));
        }
        else
        {
            m_kTips.CloseTip();
        }
    }

    /// <summary>
    /// Both buttons send their reply and close the panel; Update also calls this with a null sender
    /// when the countdown runs out.
    /// </summary>
    void OnBtnConfirm(GameObject go)
    {
        OnConfirm();
        m_kPanelConfirm.SetActive(false);
    }

    void OnBtnCancel(GameObject go)
    {
        OnCancel();
        m_kPanelConfirm.SetActive(false);
    }

    void OnConfirm()
    {
        sanguoprotocol.CSReqGuildWarAct kMsg = new sanguoprotocol.CSReqGuildWarAct();
        // act_type 4 is the accept reply and act_type 5 the decline reply, each naming this
        // player.
        kMsg.act_type = 4;
        kMsg.player_id = PlayerData.Instance().GetPlayerID();
        Game.Instance().GetNetMsgSender().Send(kMsg, ProtocolType.CS_REQ_GUILD_WAR_ACT);
    }

    void OnCancel()
    {
        sanguoprotocol.CSReqGuildWarAct kMsg = new sanguoprotocol.CSReqGuildWarAct();
        kMsg.act_type = 5;
        kMsg.player_id = PlayerData.Instance().GetPlayerID();
        Game.Instance().GetNetMsgSender().Send(kMsg, ProtocolType.CS_REQ_GUILD_WAR_ACT);
    }

    /// <summary>
    /// Called when a city is tapped; fills path with a zero-based route (start node inserted first)
    /// when a move or fight is possible, or clears it otherwise.
    /// </summary>
    public void ShowActionButton(bool bShow, int iCityID, List<uint> path)
    {
        // Every popup is hidden first, so each call shows only the buttons chosen below.
        m_kBtnDetail.SetActive(false);
        m_kBtnMove.SetActive(false);
        m_kBtnDefend.SetActive(false);
        m_kBtnFight.SetActive(false);
        m_kBtnFocus.SetActive(false);

        // Once a winning guild is set, or when hiding was asked for, the popups stay hidden and
        // m_iCityID keeps its old value.
        if (Singleton<SYSGuildBattleSystem>.Instance().m_iGuildIDWin != 0|| bShow == false)
        {
            return;
        }

        GuildBattleBuildingData d = Singleton<SYSGuildBattleSystem>.Instance().GetBuildingData(iCityID);
		
        // Spectators only get the detail button; for participants m_iCityID is updated only when
        // the building has data.
        if (m_bJoin == false)
        {
            m_kBtnDetail.SetActive(true);
            m_iCityID = iCityID;
        }
        else if (d != null)
        {
            // Tapping the player's own city gives details, plus focus during the battle stage for
            // members whose guild title is not zero.
            if (Singleton<SYSGuildBattleSystem>.Instance().m_iMyCityID == iCityID)
            {
                m_kBtnDetail.SetActive(true);
				
                if (Singleton<SYSGuildBattleSystem>.Instance().m_iStage == (uint)EGuildWarStage.EGWS_BATTLE)
                    m_kBtnFocus.SetActive(Singleton<SYSGuildBattleSystem>.Instance().m_iGuildTitle != 0);
            }
            else if (Singleton<SYSGuildBattleSystem>.Instance().m_iStage == (uint)EGuildWarStage.EGWS_MOVE)
            {
                if (Singleton<SYSGuildBattleSystem>.Instance().m_iMyGuildID == d.m_iOwnerID)
                {
                    m_kBtnDetail.SetActive(true);
                    m_kBtnDefend.SetActive(true);
                }

            }
            else if (Singleton<SYSGuildBattleSystem>.Instance().m_iStage == (uint)EGuildWarStage.EGWS_BATTLE)
            {
                GuildBattleWarriorData d2 = Singleton<SYSGuildBattleSystem>.Instance().GetWarriorData((int)PlayerData.Instance().GetPlayerID());

                m_kBtnFocus.SetActive(Singleton<SYSGuildBattleSystem>.Instance().m_iGuildTitle != 0);

                // No home city, a path already being guided, no warrior data, or a warrior still
                // travelling (from differs from to) all limit the popup to details.
                if (Singleton<SYSGuildBattleSystem>.Instance().m_iMyCityID == 0 || 
                    Singleton<SYSGuildBattleSystem>.Instance().m_ePreviewPath == EGuideState.Guiding ||
                    d2 == null ||
                    d2.m_iFromBuilding != d2.m_iToBuilding )
                {
                    m_kBtnDetail.SetActive(true);
                }
                else if (Singleton<SYSGuildBattleSystem>.Instance().m_iMyGuildID == d.m_iOwnerID)
                {
                    bool bCan = true;
                    // A warrior already in the move action cannot start a new move, so only
                    // details are offered.
                    if (d2.m_iState == (int)EGuildWarActionType.EGWAT_MOVE)
                    {
                        bCan = false;
                    }

                    if (bCan == true && path != null && m_PathFinder.Search(Singleton<SYSGuildBattleSystem>.Instance().m_iMyCityID - 1, (uint)iCityID -1, path) == true)
                    {
                        m_kBtnDetail.SetActive(true);
                        m_kBtnMove.SetActive(true);
                        // The search result excludes the start, so the home node is put first for
                        // drawing, and the system is told a route preview is showing.
                        path.Insert(0, Singleton<SYSGuildBattleSystem>.Instance().m_iMyCityID - 1);
                        Singleton<SYSGuildBattleSystem>.Instance().m_ePreviewPath = EGuideState.Preview;
                    }
                    else
                    {
                        if (path != null)
                            path.Clear();
                        m_kBtnDetail.SetActive(true);
                    }
                }
                else if (path != null)
                {
                    // For enemy cities a route gives the fight button; no route clears the path
                    // and leaves details only.
                    if (m_PathFinder.Search(Singleton<SYSGuildBattleSystem>.Instance().m_iMyCityID - 1, (uint)iCityID - 1, path) == false)
                    {
                        path.Clear();
                        m_kBtnDetail.SetActive(true);
                    }
                    else
                    {
                        m_kBtnDetail.SetActive(true);
                        m_kBtnFight.SetActive(true);
                        path.Insert(0, Singleton<SYSGuildBattleSystem>.Instance().m_iMyCityID - 1);
                        Singleton<SYSGuildBattleSystem>.Instance().m_ePreviewPath = EGuideState.Preview;
                    }
                }
                else
                {
                    m_kBtnDetail.SetActive(true);
                }
            }

            if (bShow == false)
            {
                iCityID = 0;
            }

            m_iCityID = iCityID;

        }

        // Plays the show clip on the popup anchor; HidePopBtns plays the matching hide clip.
        m_kBtnPos.animation.Play("OBJ_point01");
    }

    private void _UpdateBtnState()
    {
        // Keeps popup buttons at the anchor's height each frame, so they follow it vertically
        // while keeping their own x and z.
        _UpdateBtnPos(m_kOBJMoveAction);
        _UpdateBtnPos(m_kBtnFocus);
        _UpdateBtnPos(m_kBtnDetail);

        bool bForbiddenMove = false;
        // The move overlay only matters while a move, fight or defend button is up, and uses the
        // same three blocking cases as OnBtnMove.
        if (m_kBtnMove.activeSelf == true ||
            m_kBtnFight.activeSelf == true ||
            m_kBtnDefend.activeSelf == true)
        {
            if (Singleton<SYSGuildBattleSystem>.Instance().m_iMaxBattleCount - Singleton<SYSGuildBattleSystem>.Instance().m_iMyBattleCount <= 0)
            {
                bForbiddenMove = true;
            }

            if (Singleton<SYSGuildBattleSystem>.Instance().m_eMyStatyType == EActionStateType.EAST_Move)
            {
                bForbiddenMove = true;
            }

            if (Singleton<SYSGuildBattleSystem>.Instance().m_eMyStatyType == EActionStateType.EAST_Fight)
            {
                bForbiddenMove = true;
            }
        }

        // SetActive is called only on a change to avoid toggling the object every frame.
        if (m_kBtnForbiddenMove.activeSelf != bForbiddenMove)
        {
            m_kBtnForbiddenMove.SetActive(bForbiddenMove);
        }

        bool bForbiddenFocus = false;

        // The focus overlay reads m_fLastCmdTime with the same 20-second window used by
        // OnBtnFocus.
        if ( m_kBtnFocus.activeSelf == true &&
                Time.time - Singleton<SYSGuildBattleSystem>.Instance().m_fLastCmdTime < 20.0f)
        {
            bForbiddenFocus = true;
        }
        
        if (m_kBtnForbiddenFocus.activeSelf != bForbiddenFocus)
        {
            m_kBtnForbiddenFocus.SetActive(bForbiddenFocus);
        }
    }

    private void _UpdateBtnPos(GameObject obj)
    {
        if (obj.activeSelf == true)
        {
            Vector3 vPos = m_kBtnPos.transform.position;
            // Only writes the position when the heights differ.
            if (vPos.y != obj.transform.position.y)
            {
                vPos = obj.transform.position;
                vPos.y = m_kBtnPos.transform.position.y;
                obj.transform.position = vPos;
            }
        }
    }

	public void _UpdataNamePos()
	{

	}

    /*  For View  */

    private bool m_bStateInit = false;
    /// <summary>
    /// Last state shown by the status icon, compared against the system's state on each throttled
    /// tick.
    /// </summary>
    private EActionStateType m_eMyState;

    void OnClose()
    {
        StartCoroutine(close());
    }

    /// <summary>
    /// Plays the exit clip with colliders off and waits for it to end; colliders stay off until
    /// enter() runs again.
    /// </summary>
    IEnumerator close()
    {
        m_kPanelAnimation.Play(m_kEnterAni[1]);
        m_kPanelSwitch.SetCollider(false);

        while (m_kPanelAnimation.isPlaying)
        {
            yield return null;
        }

    }

    void OnOpen()
    {
        // If the panel is reopened mid-countdown, every child except those with Num in the name is
        // shown and the countdown is hidden.
        if (m_kNum.activeSelf)
        {
            for (int i = 0; i < transform.childCount; ++i)
            {
                GameObject obj = transform.GetChild(i).gameObject;
                obj.SetActive(!obj.name.Contains("Num"));
            }

            for (int i = 0; i < m_kCoolDownNum.Length; i++)
            {
                m_kCoolDownNum[i].gameObject.SetActive(false);
            }

            m_kNum.SetActive(false);
        }

        StartCoroutine(enter());
    }

    /// <summary>
    /// Colliders stay off while the entry clip plays so taps cannot land mid-animation, and are
    /// turned back on once it stops.
    /// </summary>
    IEnumerator enter()
    {
        m_kPanelAnimation.Play(m_kEnterAni[0]);
        m_kPanelSwitch.SetCollider(false);
        while (m_kPanelAnimation.isPlaying)
        {
            yield return null;
        }

        m_kPanelSwitch.SetCollider(true);
    }

    void DisableColldier()
    {
        m_kPanelSwitch.SetCollider(false);
    }

    void EnableColldier()
    {
        m_kPanelSwitch.SetCollider(true);
    }
}
