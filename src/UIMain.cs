/*
 * Drives the main-screen HUD of the game: the toolbar of feature buttons on three screen edges,
 * red-dot prompts, resource and power labels, the task "Go" button, and the animation that
 * presents each newly unlocked feature button. Awake computes screen-dependent slot coordinates
 * and registers every button in m_mapBtn with its side and order. Start lays the opened buttons
 * into slots and then expands the toolbar. Update polls dirty flags and timers every frame to
 * refresh labels and prompts, and advances a queue of unlocked menus. Each unlocked button is
 * shown at the centre, flown to its slot or host button on a tap, and committed on a second tap.
 * OnDestroy saves the toolbar's expanded state, and the HideBar coroutine restores a collapsed
 * state on the next load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using sanguoprotocol;

public class UIMain : MonoBehaviour
{
    /// <summary>
    /// Signature of the static hook that other code uses, through FireSetMainUIActive, to show or
    /// hide this HUD's GameObject.
    /// </summary>
    public delegate void SetMainUIActive(bool bActive);
    /// <summary>
    /// Set to setActive in Awake and cleared in OnDestroy, so FireSetMainUIActive does nothing
    /// while no instance is alive; only the most recently awakened instance receives calls.
    /// </summary>
    private static SetMainUIActive setMainUIActive;

    // 展開ボタン関連常量
    const float VBtnInterval = 90.5f;
    /// <summary>
    /// Step applied to the buttons that come after a newly unlocked one: HBtnInterval shifts
    /// bottom-row buttons left, VBtnInterval shifts side-column buttons up (see
    /// moveUnlockMenuToBoundary).
    /// </summary>
    const float HBtnInterval = 113.6f;

    /// <summary>
    /// Distance between a side's collapsed line (the UsingStart* coordinate) and its expanded line;
    /// InitBtnPosition and moveUnlockMenuToBoundary both place expanded buttons one hide step
    /// inward from the start coordinate.
    /// </summary>
    const float VHideStep = 150f;
    const float HHideStep = 150f;

    /// <summary>
    /// Y of the collapsed bottom row before the vertical offset is applied; InitMenuBtns puts every
    /// bottom-row button here.
    /// </summary>
    const float StartBtnDownY = -424.7f;

    /// <summary>
    /// Speed given to UIMainButton.MoveTo when a keep-in-sight left button is pulled onto the
    /// expanded line during Expand.
    /// </summary>
    const int HideSpeed = 12;

    /// <summary>
    /// Speed of the unlocked-button clone as it flies from the screen centre to its slot or host
    /// button.
    /// </summary>
    const int CenterToBoundarySpeed = 16;
    /// <summary>
    /// Set during a frame by the prompt binders whenever a hidden feature needs attention. Update
    /// resets it each frame before they run, and BindExpandPrompt then reads it to put a red dot on
    /// the expand button.
    /// </summary>
    bool m_fIsBtnExpandPromt = false;

    /// <summary>
    /// Extra inward shifts applied to the head button (HEAD) and the Go button (GO) in
    /// InitBtnPosition. GO_BTN_OFFSET is also added to the right start X, and subtracted from z in
    /// MoveToMergedBtn.
    /// </summary>
    const float HEAD_BTN_OFFSET = 27;
    const float GO_BTN_OFFSET = 25;
    /// <summary>
    /// Number of navigation-NPC table rows scanned (rows 1 to 20) and the size of isNPCOpen.
    /// </summary>
    const Int32 iMaxNavNPCAmount = 20;
    const Int32 iMaxNPCFuncAmount = 5;
	#region public
    public GameObject m_kDebugBtn;
    public GameObject m_kDebugMiniBtn;
	public GameObject m_kCmdInput;
    public GameObject m_kBtnCmd;

    public GameObject m_kConfigBtn;
    public GameObject m_kBtnSmriti;

    public GameObject m_kBtnShop;
    public GameObject m_kBtnToolbarExpand; // 可宽展展开按钮动画
    public GameObject m_kBtnGo; // go按钮动画
    public GameObject m_kBtnTask;
    public GameObject m_kFXGo; // go光效
    public GameObject m_kBtnHead; // 头像按钮动画
    public GameObject m_kBtnTroop; // 部队按钮动画
    public GameObject m_kBtnTech; // 兵种科技按钮动画
    public GameObject m_kBtnCard; // 募集按钮动画
    public GameObject m_kBtnChallenge; // 挑战按钮动画
    public GameObject m_kBtnManor; // 庄园按钮动画
    public GameObject m_kBtnLottery; // 招贤馆按钮动画
    public GameObject m_kBtnAdvStar; // 进阶按钮动画
    public GameObject m_kBtnWeapon; // 宝具按钮动画
    public GameObject m_kBtnKakaoRank; // 排行榜
    public GameObject m_kBtnHero; // 英雄动画
    public GameObject m_kBtnFriend; // 好友动画
    public GameObject m_kBtnMail; // 邮件动画
    public GameObject m_kBtnGuild; // 军团按钮动画
    public GameObject m_kBtnGuildFX; // 军团战FX
    public GameObject m_kFindPathState; // 自动寻路状态
    public GameObject m_kBtnArena;
    public GameObject m_kBtnRemotePlayers; // 远征状态
    public GameObject m_kBtnChat;
    public GameObject m_kBtnDispatch;

    public GameObject m_kBtnCardDecompose;
    public GameObject m_kBtnCardAdvance;
    public GameObject m_kBtnCardUpgrade;
    public GameObject m_kBtnAttendant;
    public GameObject m_kBtnStone;

    public UIMainChatPanel m_kPanelChat;
    public GameObject m_kBroadcast;    //跑马灯
    public GameObject m_kActivityBtn; // 活动按钮动画动画
    public GameObject m_kActivityBtn2; // 活动按钮2
    public GameObject m_kFxActivityBtn2;
    public GameObject m_kBtnPayment;
    public UIGrid m_kGridBtn;
    public GameObject m_kNavBtn; // 左侧菜单导航按钮
    public GameObject m_kFxNavNPC;
    public GameObject m_kNormalGiftPackage; // 礼包
    public GameObject m_kFxGiftPackage;

    public UILabel m_kCardSoulLabel;
    public UILabel m_kOrdersLabel;
    public UILabel m_kMoneyLabel;
    public UILabel m_kZhanliLabel;

    public UILabel m_kPlayerName;
    public GameObject m_kPowerTexture;
    public UITexture m_kNPCHeadTexture;
    public UISlider m_kProgressLingPai;
    public UITexture m_kTexHead;
    public UITexture m_kTexNavNPC;

    public GameObject m_kUnlockSprite;
    public GameObject m_kUnlockPanel;
    public GameObject m_kButton;
	
	/// <summary>
	/// Wrapper around the temporary clone shown at the screen centre while a newly unlocked feature
	/// is presented; it is null whenever no unlock animation is in progress.
	/// </summary>
	private UIMainButton CenterButton;
	public GameObject m_kNewOpendMenuEffect;
	public GameObject m_kNewOpendMenuVanishEffect;

    public GameObject m_kBtnFacebook;
    public GameObject m_kBtnEvaluate;

    public UILabel m_kNewWorldMsg;

    public Transform m_kStoryGuideButton;

    public UILabel m_kLabServertime;

    public GameObject m_kObjServerTime;

    /// <summary>
    /// True once a tutorial guide has been started from this HUD; it blocks further guides, unlock
    /// presentation and several button handlers until OnEnable resets it.
    /// </summary>
    private bool m_bShowGuiding = false;
    /// <summary>
    /// Name of the NPC head texture last loaded by updateTask, so the texture is reloaded only when
    /// the name changes.
    /// </summary>
    private string m_strLastHeadTex = null;
    /// <summary>
    /// End time of a three-second window after the first login, during which Update may switch on
    /// the second activity button's effect.
    /// </summary>
    private float m_fDieTime = 0;
    #endregion


    #region private
    /// <summary>
    /// Cached dirty flags start at the current values, so Update refreshes a label only after the
    /// underlying data changes again; Start and the asset refresh set the initial texts.
    /// </summary>
    private Int32 m_iPlayDirtyFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_User);
    private Int32 m_iCardDirtyFlag = Singleton<SYSCardSystem>.Instance().GetDirtyFlag();

    /// <summary>
    /// Stage of the unlock presentation: DS_Idle means the clone sits at the centre waiting for a
    /// tap, DS_First means it has been sent to its destination and the next tap commits it.
    /// </summary>
    enum DealStep
    {
        DS_Idle,
        DS_First,
        DS_Second,
        DS_Third,
        DS_Finished,
        DS_Count,
    }
    /// <summary>
    /// Edge of the screen a toolbar button belongs to; the bottom row, left column and right column
    /// are laid out and animated independently.
    /// </summary>
    enum NDirection
    {
        ND_Up,
        ND_Down,
        ND_Left,
        ND_Right,
        ND_Count,
    }

    /// <summary>
    /// Static description of one toolbar button: its feature index, GameObject, edge, and order
    /// value used to decide which buttons move aside when one unlocks.
    /// </summary>
    struct _ButtonInfo
    {
        public ELimitIndex index;
        public GameObject go;
        public NDirection dir;
        public int pos;
    }

    /// <summary>
    /// Working copies of the constants, reassigned in InitBtnPosition, so that layout code reads
    /// these rather than the constants.
    /// </summary>
    int UsingHideSpeed = HideSpeed;
    int UsingCenterToBoundarySpeed = CenterToBoundarySpeed;

    /// <summary>
    /// Cached guild-application dirty flag; Update re-binds the guild prompt when PlayerData's flag
    /// differs.
    /// </summary>
    int m_nSApplyFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_GuildApplyList);

    /// <summary>
    /// UIMainButton wrappers for the currently laid-out buttons per edge. ResetBtnsPosition
    /// rebuilds them, and Expand, Close and updateBtns drive their animations.
    /// </summary>
    List<UIMainButton> m_lDownBtns = new List<UIMainButton>();
    List<UIMainButton> m_lLeftBtns = new List<UIMainButton>();
    List<UIMainButton> m_lRightBtns = new List<UIMainButton>();
    /// <summary>
    /// Buttons that stay on the expanded line even when the toolbar is collapsed, because they
    /// carry a prompt; Awake seeds chat, mail, friend and guild.
    /// </summary>
    List<GameObject> m_lKeepInSightBtns = new List<GameObject>();
    /// <summary>
    /// Left-column buttons that Expand moved normally and that are the mail or friend button;
    /// entries are added once and never removed here.
    /// </summary>
    List<GameObject> m_lAlwaysKeepBtns = new List<GameObject>();

    // 单位: 像素
    float[] m_fBtnDownDirection = new float[] { 335, 255, 175, 95, 15, -65, -145, -225, - 305, - 385 };
    /// <summary>
    /// Slot coordinates in pixels for each edge: X positions along the bottom row, and Y positions
    /// for the left and right columns, indexed by how many buttons on that edge were laid out
    /// before.
    /// </summary>
    float[] m_fBtnLeftDirection = new float [] {38, -40, -274, -118, -196 };
    float[] m_fBtnRightDirection = new float [] { -195, -115, -35, 45, 125, 205 };

    /// <summary>
    /// Screen-adjusted copies of the slot tables, filled in InitBtnPosition. Their lengths, not the
    /// source tables', set how many slots exist: 9 bottom, 5 left and 5 right, so later source
    /// entries are never read.
    /// </summary>
    float[] m_fUsingBtnDownDirection = new float[9];
    float[] m_fUsingBtnLeftDirection = new float [5];
    float[] m_fUsingBtnRightDirection = new float [5];

    float VUsingBtnInterval = VBtnInterval;
    float HUsingBtnInterval = HBtnInterval;

    float VUsingHideStep = VHideStep;
    float HUsingHideStep = HHideStep;

    float UsingStartBtnDownY = StartBtnDownY;
    /// <summary>
    /// Collapsed-line X for the left and right columns, derived in InitBtnPosition from the screen
    /// half-width; left is the negation of right.
    /// </summary>
    float UsingStartBtnLeftX;
    float UsingStartBtnRightX;

    /// <summary>
    /// World-space distance used by MoveBtnChattoLeft and MoveBtnChattoRight.
    /// </summary>
    float m_fBtnChatMove = 1.3f;

    /// <summary>
    /// Dock offset added to every bottom-row slot X. m_fOffsetY is subtracted from left slots and
    /// the bottom start Y and added to right slots; no shown code changes it from 0.
    /// </summary>
    float m_fOffsetX = 0;
    float m_fOffsetY = 0;

    /// <summary>
    /// Number of slots already taken on each edge. Reposition advances them, ResetBtnsPosition
    /// zeroes them, and moveUnlockMenuToBoundary lowers them to find the unlocked button's slot.
    /// </summary>
    int nDownCount = 0;
    int nLeftCount = 0;
    int nRightCount = 0;

    /// <summary>
    /// Half the UI width in virtual pixels, worked out in Awake.
    /// </summary>
    private int SCREEN_LEFT_RIGHT_OFFSET;

    /// <summary>
    /// All toolbar buttons keyed by feature index. InitMenuBtns fills it once; adding the same key
    /// twice would throw.
    /// </summary>
    private Dictionary<ELimitIndex, _ButtonInfo> m_mapBtn = new Dictionary<ELimitIndex, _ButtonInfo>();
    /// <summary>
    /// FIFO queue of newly unlocked feature indices waiting to be presented; the head is removed
    /// only when its presentation finishes.
    /// </summary>
    private List<ELimitIndex> m_lNewOpenMenus = new List<ELimitIndex>();
    /// <summary>
    /// Feature currently being presented; set from the queue head by GetNewMenuOpend.
    /// </summary>
    private ELimitIndex curNewOpendMenu;

    DealStep curStep;

    /// <summary>
    /// Dirty flags starting at -1 force the first comparison to differ, so the first Update
    /// refreshes assets and layout.
    /// </summary>
    private int m_nAssetsDirtyFlag = -1;
    private int m_nLimitDirtyFlag = -1;
    private int m_nMailDirtyflag;
    private int m_nFriendDirtyFlag;
    private int m_nChallengeDirtyFlag = -1;
    private int m_nBuduiDirtyFlag = -1;
    private int m_nBroadcastActiveDirtyflag = -1;
    private int m_nActivityDirtyFlag = -1;

    /// <summary>
    /// Starts at an impossible task id so the first updateTask call always loads the task display.
    /// </summary>
    private int m_nCurrentTaskID = -199;
    private int m_nNPCID = -1;    //task npcid

    /// <summary>
    /// Last seen maximum for military orders; a change to the maximum also triggers an asset-label
    /// refresh.
    /// </summary>
    private Int32 m_iMaxJunLinLimitDirtyFlag = 1;

    /// <summary>
    /// Static so other screens can ask IsOnGuideUI whether a new-feature presentation is running;
    /// set in GetNewMenuOpend and cleared when it ends or the HUD is destroyed.
    /// </summary>
    private static bool isOnGuideUI = false;

    int m_iActivitySpace = 80;

	/// <summary>
	/// True while the toolbar buttons are on their expanded lines. Expand and Close toggle it,
	/// ResetBtnsPosition forces it false, and OnDestroy stores it in SYSInfoSystem.
	/// </summary>
	private Boolean m_bButtonExpanded = false;
    /// <summary>
    /// 等待展开按钮动画播放完毕后恢复工具栏状态
    /// </summary>
    /// <returns></returns>
    private IEnumerator HideBar()
    {
        // Polls once per frame until the expand button's child Animation exists and has stopped,
        // so the restore does not fight the expand animation that Start triggered.
        while (true)
        {
            Animation ani = m_kBtnToolbarExpand.GetComponentInChildren<Animation>();

            if (ani == null || ani.isPlaying)
            {
                yield return null;
            }
            else
            {
                break;
            }
        }

        // Toggles only when the stored state is collapsed and the HUD is currently expanded,
        // restoring the collapsed state saved by the previous instance's OnDestroy.
        if (SYSInfoSystem.Instance().m_bToolBarState == false)
        {
            if(m_bButtonExpanded != SYSInfoSystem.Instance().m_bToolBarState)
            {
                ManageBtnExpand();
            }
        }
    }

    /// <summary>
    /// Features whose unlock flies into an existing host button (troop or card) instead of taking a
    /// slot of their own; filled by InitBtnsBeMerged.
    /// </summary>
    private List<ELimitIndex> m_listBtnsBeMerged = new List<ELimitIndex>();
    #endregion

    public UILabel m_kGoLabel;
    /// <summary>
    /// Time accumulated by checkGuide before guides may start; it is never reset, so only the first
    /// 1.5 seconds are waited.
    /// </summary>
    private float m_fGuideDelay = 0.0f;
    private float m_fDelayGuide = 0.0f;

    private float m_fBtnActivityOrgPosX = 0;
    private ChatMsg m_ChatMsg;
    /// <summary>
    /// Last prompt state pushed for mail and manor, so BindPrompt is called only when the state
    /// flips.
    /// </summary>
    private Boolean m_bPromptMail = false;
    private Boolean m_bPromptManor = false;
    /// <summary>
    /// Last story id seen by OnStroyChanged, so each SDK event fires once per change.
    /// </summary>
    private Int32 m_iTaskID = 0;

    void Awake()
    {
        // American-region layout: wider activity spacing, name and power label moved, the
        // "fighting capacity" prefix stripped from the power label, and a power icon shown
        // instead.
        if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
        {
            m_iActivitySpace = 100;

            this.m_kPlayerName.transform.localPosition = new Vector3(54, 20, 8);

            m_kZhanliLabel.text = m_kZhanliLabel.text.Replace(ConstString.FightingCapacity, string.Empty);
            m_kZhanliLabel.pivot = UIWidget.Pivot.Left;
            m_kZhanliLabel.transform.localPosition = new Vector3(215, 20, 8);

            m_kPowerTexture.SetActive(true);
        }
        else
        {
            m_kPowerTexture.SetActive(false);
        }

        // Scales the screen width to a 640-pixel-high UI and keeps at least 960, then halves it.
        // For example 1136x640 gives 1136/2 = 568, while 1024x768 gives 853, raised to 960, so
        // 480. Integer division truncates.
        SCREEN_LEFT_RIGHT_OFFSET = (Math.Max(Screen.width * 640 / Screen.height, 960)) / 2;

        MessageHelper.AddListener<Int32>(MessageName.MN_TaskLevelOpen, OnLimitMenuOpend);
        // The story listener is needed only until guide 0 is finished; OnDestroy removes it either
        // way.
        if (!PlayerData.Instance().IsGuideFinish(0))
            MessageHelper.AddListener<Int32>(MessageName.MN_StoryIDChanged, OnStroyChanged);

        m_fBtnActivityOrgPosX = m_kActivityBtn.transform.localPosition.x;

        // The payment button keeps its prefab state only once the current task index is past 70;
        // Update also forces it on at index 71.
        m_kBtnPayment.SetActive(m_kBtnPayment.activeSelf && Singleton<SYSTaskSystem>.Instance().GetCurrentTaskIndex() > 70);

        // Order matters: InitBtnPosition computes the UsingStart* coordinates that InitMenuBtns
        // writes into every button, and the merged list must exist before unlock events arrive.
        InitBtnsBeMerged();
        InitBtnPosition();

        InitMenuBtns();
        setMainUIActive = setActive;

        m_lKeepInSightBtns.Add(m_kBtnChat);
        m_lKeepInSightBtns.Add(m_kBtnMail);
        m_lKeepInSightBtns.Add(m_kBtnFriend);
        m_lKeepInSightBtns.Add(m_kBtnGuild);

        // Start time for the three-second delay GetNewMenuOpend waits before presenting any
        // unlocked menu.
        m_fDelayGuide = Time.time;

        // Records which nav NPCs are already open, so UpdateNPCOpenStatus only highlights ones
        // that open later.
        InitNPCOpenStatus();
        Singleton<SYSTaskSystem>.Instance().CheckTaskIndexIsRight();
    }

    private void InitNPCOpenStatus()
    {
        for(Int32 index = 0; index < iMaxNavNPCAmount; index++)
        {
            isNPCOpen[index] = IsNPCOpen(index);
        }
    }

    private Boolean IsNPCOpen(Int32 index)
    {
        // Table rows are 1-based, so array index 0 reads row 1. A missing row counts as closed.
        CSVNavNPC.Item item = CSVNavNPC.Instance().GetItem(index + 1);
        if(item == null)
        {
            return false;
        }

        CSVNPC.Item npcItem = CSVNPC.Instance().GetItem(item.iNPCID);
        // Function 0 means the NPC needs no unlock. Any other function id is passed to the Lua
        // helper, whose first return value, cast to Boolean, decides; an empty or null result
        // counts as closed.
        int iNPCFunction = npcItem.nFunction;

        if (0 == iNPCFunction)
        {
            return true;
        }

        System.Object[] objs = Singleton<ScriptMgr>.Instance().CallStaticFunc("ut_ui.lua", "getNavNpcStatus", new System.Object[] { iNPCFunction });
        if (objs == null || objs.Length < 1)
        {
            return false;
        }
        return (Boolean)objs[0];
    }

    private void setActive(bool bActive)
    {
        this.gameObject.SetActive(bActive);
    }

    public static void FireSetMainUIActive(bool bActive)
    {
        if (setMainUIActive != null)
        {
            setMainUIActive(bActive);
        }
    }
	
	void OnEnable()
    {
        // Re-enabling the HUD allows guides to start again and refreshes the card and gift-package
        // prompts, which are otherwise updated only on data changes.
        m_bShowGuiding = false;
        Singleton<SdkInterface>.Instance().ShowOrHideFloatingIcon(true);
        updateCardFlag();
        updateGiftPackage();
    }
	
    void OnPress(bool bPressed)
    {
    }
    #region
    void OnDisable()
    {
        Singleton<SdkInterface>.Instance().ShowOrHideFloatingIcon(false);
    }

    void InitBtnPosition()
    {
        int i = 0;

        // Shifts every bottom slot by the dock offset and the side slots by the vertical offset,
        // then derives the collapsed lines. With a half-width of 480: right start X = 480 + 150/2
        // + 25 = 580, left = -580.
        m_fOffsetX = UIUtility.GetDockOffsetX();
        i = 0;
        while (i < m_fUsingBtnDownDirection.Length)
        {
            m_fUsingBtnDownDirection[i] = m_fBtnDownDirection[i] + m_fOffsetX;
            ++i;
        }
        i = 0;
        while (i < m_fUsingBtnLeftDirection.Length)
        {
            m_fUsingBtnLeftDirection[i] = m_fBtnLeftDirection[i] - m_fOffsetY;
            ++i;
        }
        i = 0;
        while (i < m_fUsingBtnRightDirection.Length)
        {
            m_fUsingBtnRightDirection[i] = m_fBtnRightDirection[i] + m_fOffsetY;
            ++i;
        }

        VUsingBtnInterval = VBtnInterval;
        HUsingBtnInterval = HBtnInterval;

        VUsingHideStep = VHideStep;
        HUsingHideStep = HHideStep;

        UsingStartBtnDownY = StartBtnDownY - m_fOffsetY;
        UsingStartBtnRightX = (float)SCREEN_LEFT_RIGHT_OFFSET + HUsingHideStep / 2f + GO_BTN_OFFSET;
        UsingStartBtnLeftX = -UsingStartBtnRightX;

        UsingHideSpeed = HideSpeed;
        UsingCenterToBoundarySpeed = CenterToBoundarySpeed;

        // The expand button sits on the expanded corner: x = 580 - 150 = 430 and y = -424.7 + 150
        // = -274.7 when the vertical offset is 0.
        Vector3 kTmp = m_kBtnToolbarExpand.transform.localPosition;
        kTmp.x = UsingStartBtnRightX - HUsingHideStep;
        kTmp.y = UsingStartBtnDownY + VUsingHideStep;
        m_kBtnToolbarExpand.transform.localPosition = kTmp;

        // Head and Go buttons sit one hide step inward plus their own offsets; with right start
        // 580, head x = -580 + 150 + 27 = -403 and Go x = 580 - 150 - 25 = 405.
        m_kBtnHead.transform.localPosition = new Vector3(UsingStartBtnLeftX + HUsingHideStep + HEAD_BTN_OFFSET, m_kBtnHead.transform.localPosition.y, m_kBtnHead.transform.localPosition.z);
        m_kBtnGo.transform.localPosition = new Vector3(UsingStartBtnRightX - HUsingHideStep - GO_BTN_OFFSET, m_kBtnGo.transform.localPosition.y, m_kBtnGo.transform.localPosition.z);

        m_kGridBtn.Reposition();
    }
    #endregion
    void LoadStoryMSG() { }

    void Start()
    {
        // Makes this object NGUI's generic event handler before UIListen subscribes
        // OnGenerickClick to it.
        UICamera.genericEventHandler = this.gameObject;
        UIListen();
        // Lays out the opened buttons and, because that leaves the toolbar collapsed, expands it.
        // HideBar then collapses it again if the saved state was collapsed.
        ResetBtnsPosition();
        LoadStoryMSG();

        m_kPlayerName.text = SYSInfoSystem.Instance().m_strTitleName;

        Int32 avatarId = PlayerData.Instance().GetCharAvatarID();
        String strHeadSprite = SYSInfoSystem.Instance().GetHeadSprite(avatarId);
        RenderUtility.LoadUITexture(m_kTexHead, "Players/" + strHeadSprite, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
        m_kFindPathState.gameObject.SetActive(false);
        StartCoroutine(HideBar());

        m_kObjServerTime.SetActive(Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America);

        if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
        {
            m_kGoLabel.lineWidth = 130;
        }

        // Moves the chat panel left by the same dock offset that InitBtnPosition added to the
        // bottom slots.
        m_kPanelChat.gameObject.transform.localPosition -= new Vector3(UIUtility.GetDockOffsetX(), 0, 0);

        Singleton<SYSGuild>.Instance().RefreshApplyList();
    }
	#region
    #region init
    void UIListen()
    {
        // Most handlers are on onPress and act on release, when bPress is false; the expand button
        // alone uses onClick.
        UIEventListener.Get(m_kBtnToolbarExpand).onClick += onExpandBtnClick;
        UIEventListener.Get(m_kBtnTask).onPress += OnBtnGoClick;
        UIEventListener.Get(m_kBtnTroop).onPress += OnBtnTroopClick;
        UIEventListener.Get(m_kBtnTech).onPress += OnBtnTechClick;
        UIEventListener.Get(m_kBtnCard).onPress += OnCardBtnClick;
        UIEventListener.Get(m_kBtnManor).onPress += OnBtnClickResProduce;
        UIEventListener.Get(m_kBtnChallenge).onPress += OnBtnClickBossChallenge;
        UIEventListener.Get(m_kBtnLottery).onPress += OnBtnLotteryClick;
        UIEventListener.Get(m_kBtnCardUpgrade).onPress += OnBtnCardUpgradeClick;
        UIEventListener.Get(m_kBtnAttendant).onPress += OnBtnAttendantClick;

        UIEventListener.Get(m_kBtnHero).onPress += OnBtnHeroClick;
        UIEventListener.Get(m_kBtnFriend).onPress += OnBtnFriendClick;
        UIEventListener.Get(m_kBtnHead).onPress += OnBtnHeadClick;
        UIEventListener.Get(m_kActivityBtn.gameObject).onPress += OnBtnActivityClick;
        UIEventListener.Get(m_kNormalGiftPackage).onPress += OnNormalGiftPackage;

        UIEventListener.Get(m_kNavBtn.gameObject).onPress += OnBtnNavClick;
        UIEventListener.Get(m_kActivityBtn2.gameObject).onPress += OnBtnActivityClick;
        UIEventListener.Get(m_kBtnPayment).onPress += OnBtnPaymentClick;

        UIEventListener.Get(m_kBtnMail).onPress += OnBtnMailClick;
        UIEventListener.Get(m_kBtnArena).onPress += OnBtnArenaClick;
        UIEventListener.Get(m_kBtnRemotePlayers).onPress += OnBtnRemotePlayersClick;

        UIEventListener.Get(m_kBtnShop).onPress += OnClickShop;
        UIEventListener.Get(UICamera.genericEventHandler).onPress += OnGenerickClick;
        UIEventListener.Get(m_kButton).onPress += OnPanelClick;
        UIEventListener.Get(m_kDebugBtn).onPress += OnDebug;
        UIEventListener.Get(m_kDebugMiniBtn).onPress += OnDebug;
        UIEventListener.Get(m_kConfigBtn).onPress += OnConfig;
        UIEventListener.Get(m_kBtnCmd).onPress += OnCmd;
        UIEventListener.Get(m_kBtnSmriti).onPress += OnSmriti;
        UIEventListener.Get(m_kBtnChat).onPress += OnBtnChat;
        UIEventListener.Get(m_kBtnAdvStar).onPress += OnBtnAdvStar;
        UIEventListener.Get(m_kBtnWeapon).onPress += OnBtnWeapon;
        UIEventListener.Get(m_kBtnGuild).onPress += OnBtnGuild;
        UIEventListener.Get(m_kBtnDispatch).onPress += OnBtnDispatch;
        UIEventListener.Get(m_kBtnEvaluate).onPress += OnShowEvaluateUI;    //评测

        // The Kakao rank button and the Facebook button (feature 1007) are shown and wired only
        // when their condition holds at Start; they are not re-evaluated later.
        if (CSVUtility.IsKakao())
        {
            m_kBtnKakaoRank.SetActive(true);
            UIEventListener.Get(m_kBtnKakaoRank).onPress += OnBtnKakaoRank;
        }
        else
        {
            m_kBtnKakaoRank.SetActive(false);
        }

        if (SYSInfoSystem.Instance().IsOpened(1007))
        {
            m_kBtnFacebook.SetActive(true);
            UIEventListener.Get(m_kBtnFacebook).onPress += OnShowFaceBookUI;
        }
        else
        {
            m_kBtnFacebook.SetActive(false);
        }
    }
    #endregion

    private void OnShowFaceBookUI(GameObject go, bool bPress)
    {
        if (bPress)
        {
            return;
        }
        Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_USA_facebook);
    }

    private void OnShowEvaluateUI(GameObject go, bool bPress)
    {
        if(bPress)
        {
            return;
        }
        Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_Evaluate);
    }

    #region 
    /// <summary>
    /// Adds a button at most once; the list decides which left buttons stay visible when the
    /// toolbar collapses.
    /// </summary>
    void AddKeepInSightBtns(GameObject go)
    {
        if (!m_lKeepInSightBtns.Contains(go))
        {
            m_lKeepInSightBtns.Add(go);
        }
    }

    /// <summary>
    /// Removing a button also snaps it back to its collapsed position, because it would otherwise
    /// stay on the expanded line after Close skipped it.
    /// </summary>
    void RemoveKeepInSightBtns(GameObject go)
    {
        if (m_lKeepInSightBtns.Contains(go))
        {
            m_lKeepInSightBtns.Remove(go);
            ReturnToUnBind(go);
        }
    }

    private void ReturnToUnBind(GameObject go)
    {
        // When the toolbar is expanded every button is already on its expanded line, so nothing
        // needs to move.
        if (m_bButtonExpanded == true)
        {
            return;
        }

        // Finds which edge list owns the button and blinks it to that edge's collapsed line; a
        // button not in any list is left alone.
        foreach (var item in m_lDownBtns)
        {
            if (item.m_kButton == go)
            {
                item.BlinkDown();
                return;
            }
        }

        foreach (var item in m_lRightBtns)
        {
            if (item.m_kButton == go)
            {
                item.BlinkRight();
                return;
            }
        }

        foreach (var item in m_lLeftBtns)
        {
            if (item.m_kButton == go)
            {
                item.BlinkLeft();
                return;
            }
        }
    }
    #endregion
    void BindFriendPrompt()
    {
        FriendReqList kData = PlayerData.Instance().GetDataObject<FriendReqList>(DataTypeIndex.DTI_FriendReqList);

        // Missing data leaves the current prompt unchanged; a present object with a null request
        // list clears the dot without touching the keep-in-sight list.
        if (null == kData)
        {
            return;
        }

		if (null == kData.kFriendReqList)
        {
            UIPromptManager.BindPrompt(m_kBtnFriend, false);
            return;
        }
        
        Int32 count = kData.kFriendReqList.Count;

        // Any pending friend request shows the dot and keeps the friend button visible while
        // collapsed.
        if (count > 0)
        {
            UIPromptManager.BindPrompt(m_kBtnFriend, true);
            AddKeepInSightBtns(m_kBtnFriend);
        }
        else
        {
            UIPromptManager.BindPrompt(m_kBtnFriend, false);
            RemoveKeepInSightBtns(m_kBtnFriend);
        }
    }

    private void BindDispatchPrompt()
    {
        SCAccreditCardInfo kSCInfo = Singleton<SysDispatch>.Instance().GetAccreditCardInfo();
        // No info or no cards clears the dot. The method returns before the keep-in-sight removal
        // at the end, so an earlier entry stays in the list in that case.
        if (kSCInfo == null || kSCInfo.AccreditCards == null || kSCInfo.AccreditCards.Count == 0)
        {
            UIPromptManager.BindPrompt(m_kBtnDispatch, false);
            return;
        }
        else
        {
            // The first card with a non-zero event id is enough to show the prompt and flag the
            // expand button.
            for (int i = 0; i < kSCInfo.AccreditCards.Count; i++)
            {
                int iEventID = (int)kSCInfo.AccreditCards[i].event_id;
                if (iEventID != 0)
                {
                    UIPromptManager.BindPrompt(m_kBtnDispatch, true);
                    AddKeepInSightBtns(m_kBtnDispatch);
                    m_fIsBtnExpandPromt = true;
                    return;
                }
            }
        }
        RemoveKeepInSightBtns(m_kBtnDispatch);
        UIPromptManager.BindPrompt(m_kBtnDispatch, false);
    }

    /// <summary>
    /// 绑定抽卡按钮红点
    /// </summary>
    void BindLotteryCardPrompt()
    {
        // A dot appears when at least one free draw is left or the god-lottery value has reached
        // 100; called from updateAssetsDisplay only while feature 8 is open.
        Int32 nFreeCount = SYSInfoSystem.Instance().GetFreeLotteryCount();
        Int32 nGodLotteryCount = SYSInfoSystem.Instance().GetGodLotteryValue();

        if (nFreeCount > 0 || nGodLotteryCount >= 100)
        {
            UIPromptManager.BindPrompt(m_kBtnLottery, true);
            AddKeepInSightBtns(m_kBtnLottery);
            m_fIsBtnExpandPromt = true;
        }
        else
        {
            UIPromptManager.BindPrompt(m_kBtnLottery, false);
            RemoveKeepInSightBtns(m_kBtnLottery);
        }
    }

    /// <summary>
    /// 设置部队按钮动画的红点
    /// </summary>
    void BindTroopPrompt()
    {
        // Prompts while the troop holds fewer warriors than the player's limit value at index 0.
        if (SYSBuduiSystem.GetWarriorCountInTroop() < PlayerData.Instance().GetIndexLimitValue(0))
        {
            UIPromptManager.BindPrompt(m_kBtnTroop, true);
            AddKeepInSightBtns(m_kBtnTroop);
            m_fIsBtnExpandPromt = true;
        }
        else
        {
            UIPromptManager.BindPrompt(m_kBtnTroop, false);
            RemoveKeepInSightBtns(m_kBtnTroop);
        }
    }

    /// <summary>
    /// 设置庄园事件的红点
    /// </summary>
    void BindManorPrompt()
    {
        // Acts only when the event state flips, so the expand-button flag is set only in the frame
        // the manor event appears.
        Boolean bEH = Singleton<SysResProduce>.Instance().IsEventHandler();

        if (m_bPromptManor != bEH)
        {
            m_bPromptManor = bEH;
            UIPromptManager.BindPrompt(m_kBtnManor, bEH);

            if (bEH)
            {
                AddKeepInSightBtns(m_kBtnManor);
                m_fIsBtnExpandPromt = true;
            }
            else
            {
                RemoveKeepInSightBtns(m_kBtnManor);
            }
        }
    }

    void BindMailPrompt()
    {
        Boolean bMission = false;
        MailBaseAesst kMail = PlayerData.Instance().GetDataObject<MailBaseAesst>(DataTypeIndex.DTI_MailAsset);

        if (null == kMail)
        {
            return;
        }
        if (null == kMail.kMailBaseAesst)
        {
            return;
        }
        // Any message with bRead equal to 0 counts as unread; the prompt is re-bound only when the
        // unread state changes.
        for (int index = 0; index < kMail.kMailBaseAesst.Count; index++)
        {
            if (0 == kMail.kMailBaseAesst[index].bRead)
            {
                bMission = true;
                break;
            }
        }

		if (m_bPromptMail != bMission)
        {
            m_bPromptMail = bMission;
            UIPromptManager.BindPrompt(m_kBtnMail, bMission);
        }
    }

    void BindExpandPrompt()
    {
        // While collapsed, the expand button gets a dot if any binder flagged a hidden prompt this
        // frame; it is only cleared once the toolbar is expanded.
        if (!m_bButtonExpanded)
        {
            if (m_fIsBtnExpandPromt)
            {
                UIPromptManager.BindPrompt(m_kBtnToolbarExpand, true);
            }
        }
        else
        {
            UIPromptManager.BindPrompt(m_kBtnToolbarExpand, false);
        }
    }

    void BindGuildApplyPrompt()
    {
		Boolean bHaveApplication=Singleton<SYSGuild>.Instance().HaveApplication();
        if (!bHaveApplication)
        {
            UIPromptManager.BindPrompt(m_kBtnGuild, false);
            return;
        }
        else
        {
			UIPromptManager.BindPrompt(m_kBtnGuild, true);
			// Moves the prompt object created by BindPrompt, found by its clone name, to the
			// button's top-right corner.
			GameObject kObjBind = m_kBtnGuild.transform.Find("UI_Prompt_Prefab(Clone)").gameObject;
			if(kObjBind != null)
			{	
				kObjBind.transform.localPosition = new Vector3(30, 30, -5);
			}
           
        }
		
    }

    void updateNewWorldMsg()
    {
    }

    IEnumerator clock()
    {
        yield return new WaitForSeconds(10f);
    }

    void OnStroyChanged(int nCurId)
    {
        // Analytics hook for some languages and channels: story ids 3, 19, 71, 108 and 124 each
        // fire one SDK custom event, and m_iTaskID stops repeats for the same id.
        if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.Thailand ||
            Singleton<SdkInterface>.Instance().Data.ChannelType == SdkSource.SelteNor_English_GooglePlay ||
            Singleton<SdkInterface>.Instance().Data.ChannelType == SdkSource.SelteNor_English ||
            Singleton<SdkInterface>.Instance().Data.ChannelType == SdkSource.Soltanex_America_GooglePlay)
        {
            if (m_iTaskID != nCurId)
            {
                m_iTaskID = nCurId;
                if (nCurId == 3)
                {
                    Singleton<SdkInterface>.Instance().CallSdkMethod(SdkExtensionMethod.SdkCustomEvent1);
                }
                else if (nCurId == 19)
                {
                    Singleton<SdkInterface>.Instance().CallSdkMethod(SdkExtensionMethod.SdkCustomEvent2);
                }
                else if (nCurId == 71)
                {
                    Singleton<SdkInterface>.Instance().CallSdkMethod(SdkExtensionMethod.SdkCustomEvent3);
                }
                else if (nCurId == 108)
                {
                    Singleton<SdkInterface>.Instance().CallSdkMethod(SdkExtensionMethod.SdkCustomEvent4);
                }
                else if (nCurId == 124)
                {
                    Singleton<SdkInterface>.Instance().CallSdkMethod(SdkExtensionMethod.SdkCustomEvent5);
                }
            }
        }

        // Shows guide 0 the first time story id 21 is reached by this instance.
        if (nCurId == 21 && m_bIsShowStoryGuide)
        {
            Game.Instance().GetGuide().Show(0, gameObject);
            m_bIsShowStoryGuide = false;
        }
    }

    private Boolean m_bIsShowStoryGuide = true;
    #region
    void OnSmriti(GameObject go, bool bPress)
    {
        if (bPress)
            return;

        Singleton<UIManager>.Instance().ShowSmritiUI();
    }

	void OnCmd(GameObject obj, bool bPress)
    {
        // Works only on a LAN connection, and toggles the command input on press rather than on
        // release.
        if (SYSServerSystem.Instance().BeConnectLan)
        {
            if (bPress)
            {
                m_kCmdInput.SetActive(!m_kCmdInput.activeSelf);
            }
        }
    }

    void OnConfig(GameObject go, bool bPress)
    {
        if (bPress)
            return;

        Singleton<UIManager>.Instance().ShowConfigUI();
    }

    void OnDestroy()
    {
        // Clears the static state that other code reads, so nothing refers to this instance after
        // it is gone, and saves the expanded state for HideBar to restore.
        isOnGuideUI = false;
        MessageHelper.RemoveListener<Int32>(MessageName.MN_TaskLevelOpen, OnLimitMenuOpend);
        MessageHelper.RemoveListener<Int32>(MessageName.MN_StoryIDChanged, OnStroyChanged);
        setMainUIActive = null;
        SYSInfoSystem.Instance().m_bToolBarState = m_bButtonExpanded;

    }


    #endregion

    // Update is called once per frame
    void Update()
    {
        // On the first login, once no scene is loading and a valid activity exists, the flag is
        // consumed and a three-second window opens.
        if (SYSInfoSystem.Instance().m_bFirstLogin)
        {
            if (!Game.Instance().IsLoadingScene())
            {
                if (Singleton<SYSActivitySystem>.Instance().IsHaveValidActivtiy(true))
                {
                    SYSInfoSystem.Instance().m_bFirstLogin = false;
                    m_fDieTime = Time.time + 3f;
                }
            }
        }

        // Inside that window the second activity button's effect turns on if the player's reserved
        // value 0, the same value shown as power, is positive.
        if(m_fDieTime > Time.time && !m_kFxActivityBtn2.activeSelf)
        {
           if(PlayerData.Instance().GetReservedInt32Value(0) > 0 )
           {
               m_kFxActivityBtn2.SetActive(true);
           }
           
        }

        // While the task index is exactly 71 the payment button is forced on and the grid
        // repositions every frame.
        if (Singleton<SYSTaskSystem>.Instance().GetCurrentTaskIndex() == 71)
        {
            m_kBtnPayment.SetActive(true);
            m_kGridBtn.Reposition();
        }

        // Cleared before the binders below run; each sets it again if its hidden button needs
        // attention this frame.
        m_fIsBtnExpandPromt = false;

        // Shop and remote-player buttons appear past task 70 and disappear below 70; at exactly 70
        // they keep their current state.
        if (!m_kBtnShop.activeSelf && Singleton<SYSTaskSystem>.Instance().GetCurrentTaskIndex() > 70)
        {
            m_kBtnRemotePlayers.SetActive(true);
            m_kBtnShop.SetActive(true);
        }
        else if (m_kBtnShop.activeSelf && Singleton<SYSTaskSystem>.Instance().GetCurrentTaskIndex() < 70)
        {
            m_kBtnRemotePlayers.SetActive(false);
            m_kBtnShop.SetActive(false);
        }

        // Dirty-flag pattern used throughout: compare PlayerData's counter with the cached copy,
        // refresh the UI only on a difference, then store the new counter.
        Int32 iCurPlayDirtyFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_User);
        if (iCurPlayDirtyFlag != m_iPlayDirtyFlag)
        {
            m_kPlayerName.text = SYSInfoSystem.Instance().m_strTitleName;
            m_iPlayDirtyFlag = iCurPlayDirtyFlag;
        }

        Int32 iCurCardDirtyFlag = Singleton<SYSCardSystem>.Instance().GetDirtyFlag();
        if (iCurCardDirtyFlag != m_iCardDirtyFlag)
        {
            m_iCardDirtyFlag = iCurCardDirtyFlag;
            updateCardFlag();
        }

        int nSApplyFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_GuildApplyList);
        if (nSApplyFlag != m_nSApplyFlag)
        {
            m_nSApplyFlag = nSApplyFlag;
            BindGuildApplyPrompt();
        }

        updateAssetsDisplay( );
        updateTask( );
        updateZhanliInfo();
        updateMailBtn( );
        updateFriendBtn();
        updateBtns( );

        checkGuide();

        ChangeFindPathState();
        updateEvaluate();
        BindExpandPrompt();
        updateNewWorldMsg();

        // The dispatch prompt is re-evaluated every frame, unlike the flag-driven mail and friend
        // prompts.
        updateDispatchBtn();
        _UpdateWarFx();

        OnUpdateServertime();
        UpdateNPCOpenStatus();
    }

    private void updateGiftPackage()
    {
        // The gift button is visible exactly when feature 1009 is open. Its effect plays only
        // while the gift screen has not been entered and the gift system asks for a prompt.
        Boolean bOpen = SYSInfoSystem.Instance().IsOpened(1009);
        m_kNormalGiftPackage.SetActive(bOpen);
        if (!SYSInfoSystem.Instance().m_bInteredGift && bOpen != false && Singleton<SYSGiftPackageSystem>.Instance().ShouldShowMainGiftPrompt())
        {
            if (!m_kFxGiftPackage.activeSelf)
            {
                m_kFxGiftPackage.SetActive(true);
            }
        }
        else if (m_kFxGiftPackage.activeSelf)
        {
            m_kFxGiftPackage.SetActive(false);
        }
        BindGiftPackagePrompt();
    }

    private void updateCardFlag()
    {
        // Prompts when any card is in the rich-card list and feature 7 is open.
        int iCount = Singleton<SYSCardSystem>.Instance().GetAllRichCardGuid().Count;
        if (iCount > 0 && SYSInfoSystem.Instance().IsOpened(7))
        {
            UIPromptManager.BindPrompt(m_kBtnCard, true);
            AddKeepInSightBtns(m_kBtnCard);
        }
        else
        {
            UIPromptManager.BindPrompt(m_kBtnCard, false);
            RemoveKeepInSightBtns(m_kBtnCard);
        }
    }
    private void updateEvaluate()
    {

        // Switches the evaluate button to match SYSInfoSystem, calling SetActive only when the
        // state differs.
        if (!SYSInfoSystem.Instance().IsShowEvaluteUI())
        {
            if (m_kBtnEvaluate.activeSelf)
            {
                m_kBtnEvaluate.SetActive(false);
            }

        }
        else
        {
            if (!m_kBtnEvaluate.activeSelf)
            {
                m_kBtnEvaluate.SetActive(true);
            }
        }
    }

    private void updateMailBtn()
    {
        int nMailCurrentDirtyflag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_MailAsset);
        if (m_nMailDirtyflag != nMailCurrentDirtyflag)
        {
            BindMailPrompt();
            m_nMailDirtyflag = nMailCurrentDirtyflag;
        }

    }

    private void updateFriendBtn()
    {
        int nFriendCurrentDirtyFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_FriendReqList);
        if (m_nFriendDirtyFlag != nFriendCurrentDirtyFlag)
        {
            BindFriendPrompt();
            m_nFriendDirtyFlag = nFriendCurrentDirtyFlag;
        }

    }
    private void updateDispatchBtn()
    {
        BindDispatchPrompt();        
    }

    private void OnUpdateServertime()
    {
        // Converts the server timestamp to a date, applies the configured timezone offset in
        // seconds, and formats it as, say, 14:05:09 03/03.
        System.DateTime ServertimeZone0 = UT_TimeSystem.CTimeToDate(Singleton<UT_TimeSystem>.Instance().GetServerTime());
        DateTime ServertimeNow = ServertimeZone0.AddSeconds(Singleton<UT_TimeSystem>.Instance().timezoneOffsetSeconds);
        
        m_kLabServertime.text =  ServertimeNow.ToString("HH:mm:ss MM/dd");
    }
    #region
	void LateUpdate() 
	{
        // Shows or hides the broadcast ticker only when the broadcast singleton's active-state
        // counter changes.
        if (m_nBroadcastActiveDirtyflag != Singleton<UIBroadcastBackstage.BroadcastDataSingleton>.Instance().GetActiveDirtyflag())
        {
            m_kBroadcast.SetActive(Singleton<UIBroadcastBackstage.BroadcastDataSingleton>.Instance().GetActive());
            m_nBroadcastActiveDirtyflag = Singleton<UIBroadcastBackstage.BroadcastDataSingleton>.Instance().GetActiveDirtyflag();
        }
    }

    /// <summary>
    /// Seconds accumulated since the last nav-NPC scan; the scan runs at most about once per
    /// second.
    /// </summary>
    Single NPCUpdateInterval = 0.0f;
    void UpdateNPCOpenStatus()
    {
        if(NPCUpdateInterval < 1.0f)
        {
            NPCUpdateInterval += Time.deltaTime;
            return;
        }

        Int32 iCurrentMapID = (Int32)Game.Instance().GetCurScene();
        // Checks only NPCs on the current map. One that was closed and is now open gets the
        // highlighted nav texture and effect, and its NPC id is published to Lua as NewNavNPCOpen.
        for (Int32 index = 0; index < iMaxNavNPCAmount; index++)
        {
            CSVNavNPC.Item item = CSVNavNPC.Instance().GetItem(index + 1);
            if (item == null)
            {
                continue;
            }

            if(item.iMapID != iCurrentMapID)
            {
                continue;
            }

            if (!isNPCOpen[index] && IsNPCOpen(index))
            {
                isNPCOpen[index] = true;
                m_kFxNavNPC.gameObject.SetActive(true);
                RenderUtility.LoadUITexture(m_kTexNavNPC, "UI/Main/NavNPC2", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, "Essential/_Sync/UI/Activity/MiniAllT_Tex");
                Singleton<ScriptMgr>.Instance().RegisterGlobalValue("NewNavNPCOpen", item.iNPCID);
            }
        }

        NPCUpdateInterval = 0.0f;
    }

    /// <summary>
    /// Seconds since the last guild-war effect check; the check runs every three seconds.
    /// </summary>
    private Single _fGuildWarFxState = 0;
    private void _UpdateWarFx()
    {
        _fGuildWarFxState += Time.deltaTime;
        if (_fGuildWarFxState < 3.0f)
        {
            return;
        }
        _fGuildWarFxState = 0;
        string kTextTmp;
        DateTime kNow = UT_TimeSystem.CTimeToDate(Singleton<UT_TimeSystem>.Instance().GetServerTime());
        // Asks the guild battle system whether the effect text applies at the current server time;
        // only its Boolean result is used.
        Boolean bVisible = Singleton<SYSGuildBattleSystem>.Instance().GetTextInfo(EGWTextType.EGWTT_FX, kNow, 0, out kTextTmp);
        if (m_kBtnGuildFX != null && m_kBtnGuildFX.activeSelf != bVisible)
        {
            m_kBtnGuildFX.SetActive(bVisible);
        }
    }

    private void checkGuide()
    {
        // Guides are held back while a friend request is pending, during any guide or unlock
        // presentation, for the first 1.5 seconds, and while a scene loads.
        if (!Singleton<SYSFriendSystem>.Instance().GetIfHasFriendRequest())
        {
            m_fGuideDelay += Time.deltaTime;

            if (isOnGuideUI || m_bShowGuiding || m_fGuideDelay < 1.5f || Game.Instance().IsLoadingScene())
                return;
        
            // The first unfinished guide in this order is shown: troop (4), weapon (9), advance
            // (10), the guide behind feature 17 (11), then upgrade (12). Each needs its button or
            // feature available and no dialog open.
            if (!PlayerData.Instance().IsGuideFinish(4) && m_kBtnTroop.activeSelf && !m_bShowGuiding && !Singleton<UIManager>.Instance().IsUIOpen(FULLSCREENUI.UI_Dialog))
            {
                showGuide(GUIDE_TYPE.GT_BUDUI);
            }
            else if (!PlayerData.Instance().IsGuideFinish(9) && m_kBtnWeapon.activeSelf && !m_bShowGuiding && !Singleton<UIManager>.Instance().IsUIOpen(FULLSCREENUI.UI_Dialog))
            {
                showGuide(GUIDE_TYPE.GT_WEAPON);
            }
            else if (!PlayerData.Instance().IsGuideFinish(10) && SYSInfoSystem.Instance().IsOpened(13) && m_kBtnCard.activeSelf && !m_bShowGuiding && !Singleton<UIManager>.Instance().IsUIOpen(FULLSCREENUI.UI_Dialog))
            {
                showGuide(GUIDE_TYPE.GT_ADVANCE);
            }
            else if (!PlayerData.Instance().IsGuideFinish(11) && SYSInfoSystem.Instance().IsOpened(17) && !m_bShowGuiding && !Singleton<UIManager>.Instance().IsUIOpen(FULLSCREENUI.UI_Dialog))
            {
                showGuide(GUIDE_TYPE.GT_SiShengShi);
            }
            else if (IsFirstTroop_Level1() && !PlayerData.Instance().IsGuideFinish(12) && m_kBtnTroop.activeSelf && SYSInfoSystem.Instance().IsOpened(6) && !m_bShowGuiding && !Singleton<UIManager>.Instance().IsUIOpen(FULLSCREENUI.UI_Dialog))
            {
                showGuide(GUIDE_TYPE.GT_UPGRADE);
            }
        }
    }

    private void showGuide(GUIDE_TYPE type)
    {
        // Only guide types 0 to 12 are accepted. Buttons are re-laid out first so the guided
        // button is at its slot, and m_bShowGuiding then blocks further guides.
        if ((int)type >= 0 && (int)type < 13)
        {
            ResetBtnsPosition();
            Game.Instance().GetGuide().Show((int)type, null);
            m_bShowGuiding = true;
        }
    }

    #endregion

    #region

    // 更新货币、粮草和军令显示
    private void updateAssetsDisplay()
    {
        // Labels are rebuilt when base assets change or the military-order maximum changes. The
        // American region formats the card-soul amount through FormatMoneyRecursion.
        if (m_nAssetsDirtyFlag != PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Base_Assets) || m_iMaxJunLinLimitDirtyFlag != SYSInfoSystem.Instance().m_iMaxJunLinLimit)
        {
            if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
            {
                m_kCardSoulLabel.text = SYSInfoSystem.Instance().FormatMoneyRecursion(SYSInfoSystem.Instance().GetCardSoul());                
            }
            else
            {
                m_kCardSoulLabel.text = SYSInfoSystem.Instance().GetCardSoul().ToString();
            }

            m_iMaxJunLinLimitDirtyFlag = SYSInfoSystem.Instance().m_iMaxJunLinLimit;

            m_kOrdersLabel.text = "" + SYSInfoSystem.Instance().GetMilitaryOrder().ToString() + "/" + SYSInfoSystem.Instance().m_iMaxJunLinLimit.ToString();
            m_kMoneyLabel.text = SYSInfoSystem.Instance().GetMoney().ToString();
            m_kPlayerName.text = SYSInfoSystem.Instance().m_strTitleName;
            m_nAssetsDirtyFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Base_Assets);

            // 军令进度条
            float fProgress = 0;
            int iMilitary = SYSInfoSystem.Instance().GetMilitaryOrder();
            // At or above the maximum the gauge shows 0.89. Otherwise it maps the ratio into 0.327
            // to 0.89; for example 50 of 100 gives 0.5 * 0.563 + 0.327 = 0.6085.
            if (iMilitary >= SYSInfoSystem.Instance().m_iMaxJunLinLimit)
            {
                fProgress = 0.89f;
            }
            else
            {
                fProgress = (float)iMilitary / (float)SYSInfoSystem.Instance().m_iMaxJunLinLimit * 0.563f + 0.327f;
            }
            m_kProgressLingPai.sliderValue = fProgress;
        }

        if (SYSInfoSystem.Instance().IsOpened(8))       //招兵打开时
        {
            BindLotteryCardPrompt();
        }

        if (m_nBuduiDirtyFlag != PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Troops))
        {
            m_nBuduiDirtyFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Troops);
        }

        if (m_nChallengeDirtyFlag != PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Challenge))
        {
            m_nChallengeDirtyFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Challenge);
        }
		
		if (m_nFriendDirtyFlag != PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_FriendReqList))
        {
            BindFriendPrompt();
            m_nFriendDirtyFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_FriendReqList);
        }

        // The button layout is rebuilt on limit changes only while no unlocked menu is queued, so
        // a running unlock presentation keeps its slot counters.
        if (m_nLimitDirtyFlag != PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Limit) && m_lNewOpenMenus.Count == 0)
        {
            ResetBtnsPosition();
            m_nLimitDirtyFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Limit);
        }
        BindChatPrompt();
        BindTroopPrompt();
        BindManorPrompt();
    }

    private void updateBtns()
    {
        // Iterates over array copies so a button update can change the lists without breaking the
        // loop.
        foreach (var item in m_lDownBtns.ToArray())
        {
            item.Update();
        }
        foreach (var item in m_lLeftBtns.ToArray())
        {
            item.Update();
        }
        foreach (var item in m_lRightBtns.ToArray())
        {
            item.Update();
        }
        if (CenterButton != null)
        {
            CenterButton.Update();
            SyncEffectToNewMenuBtn();
        }
        // GetNewMenuOpend returns true at most once per presentation, because it sets isOnGuideUI,
        // so the clone is created only once.
        if (GetNewMenuOpend())
        {
            moveUnlockMenuToCenter();
        }
        // Each activity button follows whether a valid activity of its kind exists, and the grid
        // repositions whenever one toggles.
        if (this.m_kActivityBtn.gameObject.activeSelf != Singleton<SYSActivitySystem>.Instance().IsHaveValidActivtiy(false))
        {
            this.m_kActivityBtn.gameObject.SetActive(!this.m_kActivityBtn.gameObject.activeSelf);
            m_kGridBtn.Reposition();
        }
        if (this.m_kActivityBtn2.gameObject.activeSelf != Singleton<SYSActivitySystem>.Instance().IsHaveValidActivtiy(true))
        {
            this.m_kActivityBtn2.gameObject.SetActive(!this.m_kActivityBtn2.gameObject.activeSelf);
            m_kGridBtn.Reposition();
        }
    }

    private void updateZhanliInfo()
    {
        // The power label is the fighting-capacity prefix plus reserved value 0; the American
        // region strips the prefix again each frame.
        m_kZhanliLabel.text = ConstString.FightingCapacity + PlayerData.Instance().GetReservedInt32Value(0);

        if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
        {
            m_kZhanliLabel.text = m_kZhanliLabel.text.Replace(ConstString.FightingCapacity, string.Empty);
        }
    }

    #endregion

    _ButtonInfo findUnlockButton(ELimitIndex index)
    {
        _ButtonInfo tInfo;
        // Logs an error when the index is unknown or has no GameObject and returns the default
        // struct, whose go is null; callers check go before using it.
        Boolean result = m_mapBtn.TryGetValue(index, out tInfo);
        if (!result)
        {
            Debug.LogError("Dont have this button :" + (int)index + ".");
        }
        if (tInfo.go == null)
        {
            Debug.LogError("Dont have this button :" + (int)index + ".");
        }
        return tInfo;
    }

    void OnPanelClick(GameObject go, bool bPress)
    {
        if (bPress)
        {
            return;
        }

        // First tap, with the clone at the centre: merged features fly to their host button, the
        // others fly to their edge slot. Either way the step becomes DS_First.
        if (curStep == DealStep.DS_Idle)
        {
            if (m_listBtnsBeMerged.Contains(curNewOpendMenu))
            {
                MoveToMergedBtn(curNewOpendMenu);
            }
            else
            {
                moveUnlockMenuToBoundary(curNewOpendMenu);
            }            
        }
        else if (curStep == DealStep.DS_First)
        {            
            // Second tap, accepted only after the clone has finished moving.
            if (CenterButton.IsIdleState())
            {
				if(m_listBtnsBeMerged.Contains(curNewOpendMenu))
				{
					// Merged feature: plays the vanish effect at the clone and schedules
					// ResetCenterBtn in 1.5 seconds; IsInvoking ignores repeat taps in between.
					if (IsInvoking("ResetCenterBtn"))
					{
						return;
					}
					Vector3 vec = Vector3.zero;
					vec = CenterButton.m_kButton.transform.localPosition;
					vec.z = -10;
					
					m_kNewOpendMenuVanishEffect.transform.localPosition = vec;
					m_kNewOpendMenuVanishEffect.SetActive(true);
					Invoke("ResetCenterBtn",1.5f);
				}
				else
				{
					// Own-slot feature: reveals the real button at its new slot, destroys the
					// clone, and removes the queue head so the next unlocked menu can be
					// presented.
					m_kUnlockPanel.SetActive(false);
					_ButtonInfo tInfo = findUnlockButton(curNewOpendMenu);

					if (tInfo.go != null)
					{
						tInfo.go.SetActive(true);
					}
					if (CenterButton != null)
					{
						Destroy(CenterButton.m_kButton);
						CenterButton.m_kButton = null;
						CenterButton = null;
					}
					curStep = DealStep.DS_Idle;
					m_lNewOpenMenus.RemoveAt(0);
					isOnGuideUI = false;
				}				
            }
        }
    }

    /// <summary>
    /// Finishes a merged-feature presentation: hides the unlock panel, destroys the clone, returns
    /// to idle and removes the queue head.
    /// </summary>
    private void ResetCenterBtn()
    {
        m_kUnlockPanel.SetActive(false);

        if (CenterButton != null)
        {
            Destroy(CenterButton.m_kButton);
            CenterButton.m_kButton = null;
            CenterButton = null;
        }
        curStep = DealStep.DS_Idle;
        isOnGuideUI = false;
        m_lNewOpenMenus.RemoveAt(0);
    }

    void OnLimitMenuOpend(Int32 iIndex)
    {
        // Accepts only indices the HUD can present; the same index may be queued more than once.
        if (m_mapBtn.ContainsKey((ELimitIndex)iIndex) == false && m_listBtnsBeMerged.Contains((ELimitIndex)iIndex) == false)
        {
            Debug.LogError("Out of Level Boundary. Index: " + iIndex);
            return;
        }
        m_lNewOpenMenus.Add((ELimitIndex)iIndex);
    }

    bool GetNewMenuOpend()
    {
        // Holds presentation while a guide runs, the queue is empty, a dialog is open, or less
        // than three seconds have passed since Awake.
        if (isOnGuideUI || m_bShowGuiding || m_lNewOpenMenus.Count == 0 || Singleton<UIManager>.Instance().IsUIOpen(FULLSCREENUI.UI_Dialog) || (Time.time - m_fDelayGuide) < 3.0f)
        {
            return false;
        }
        else
        {
            isOnGuideUI = true;
            curNewOpendMenu = m_lNewOpenMenus[0];
            return true;
        }
    }

    public static bool IsOnGuideUI()
    {
        return isOnGuideUI;
    }

    public void SyncEffectToNewMenuBtn()
    {
        if (CenterButton != null)
        {
            // Keeps the highlight effect on the moving clone by adding the child sprite's local
            // offset to the clone's position.
            UISlicedSprite kSprite = CenterButton.m_kButton.GetComponentInChildren<UISlicedSprite>();

            Vector3 vec = CenterButton.m_kButton.transform.localPosition;

            if (kSprite != null)
            {
                vec += kSprite.transform.localPosition;
            }

            m_kNewOpendMenuEffect.transform.localPosition = vec;
        }
    }

    private void moveUnlockMenuToCenter()
    {
        // Expands the toolbar first so the slots the clone flies to are on screen.
        if (!m_bButtonExpanded)
        {
            ManageBtnExpand();
        }
        _ButtonInfo tInfo = findUnlockButton(curNewOpendMenu);

        if (tInfo.go == null)
        {
            return;
        }
        tInfo.go.SetActive(true);
        // Clones the real button, which is briefly activated for this, under the unlock panel at
        // the centre and in front of it (z -25), then hides the original until the presentation
        // ends.
        var tmpBtn = NGUITools.AddChild(m_kUnlockPanel, tInfo.go);
        UIEventListener.Get(tmpBtn).onPress += OnPanelClick;
        
        tmpBtn.transform.localPosition = new Vector3(0, 0, -25);

        tInfo.go.SetActive(false);

        CenterButton = new UIMainButton(tmpBtn);
        m_kNewOpendMenuVanishEffect.SetActive(false);
        m_kUnlockPanel.SetActive(true);

        m_kNewOpendMenuEffect.SetActive(true);
        m_kNewOpendMenuEffect.transform.localPosition = tmpBtn.transform.localPosition;
        ResourceMgr.ReplayAnimation(m_kNewOpendMenuEffect);       
    }

    private void moveUnlockMenuToBoundary(ELimitIndex index)
    {
        if (!m_bButtonExpanded)
        {
            ManageBtnExpand();
        }
        _ButtonInfo tInfo;
        Vector3 vec = Vector3.zero;

        tInfo = findUnlockButton(index);

        if (tInfo.go == null)
        {
            return;
        }

        List<UIMainButton> specBtns = null;
        int i = 0;

        // Starts the destination on the edge's expanded line; the other coordinate comes from the
        // slot table below.
        if (tInfo.dir == NDirection.ND_Down)
        {
            specBtns = m_lDownBtns;
            vec.y = UsingStartBtnDownY + VUsingHideStep;
        }
        else if (tInfo.dir == NDirection.ND_Left)
        {
            specBtns = m_lLeftBtns;
            vec.x = UsingStartBtnLeftX + HUsingHideStep;
        }
        else if (tInfo.dir == NDirection.ND_Right)
        {
            specBtns = m_lRightBtns;
            vec.x =  UsingStartBtnRightX - HUsingHideStep;
        }
        else
        {
            Debug.LogError("Error Direction.");
        }

        // For feature indices 1 to 26, each laid-out button on the same edge whose order value is
        // greater than the unlocked one's steps aside by one interval, and i counts them.
        for (int iLimit = 1; iLimit < 27; iLimit++)
        {
            _ButtonInfo tTmpInfo;

            if (m_mapBtn.TryGetValue((ELimitIndex)iLimit, out tTmpInfo) == false)
            {
                continue;
            }

            if (tInfo.go == null)
            {
                continue;
            }

            foreach (var item in specBtns.ToArray())
            {
                if (item.m_kButton == tTmpInfo.go && tTmpInfo.pos > tInfo.pos)
                {
                    if (tTmpInfo.dir == NDirection.ND_Down)
                    {
                        item.MoveLeft(HUsingBtnInterval);
                        ++i;
                    }
                    else if (tTmpInfo.dir == NDirection.ND_Left)
                    {
                        item.MoveUp(VUsingBtnInterval);
                        ++i;
                    }
                    else if (tTmpInfo.dir == NDirection.ND_Right)
                    {
                        item.MoveUp(VUsingBtnInterval);
                        ++i;
                    }
                    else
                    {
                        Debug.LogError("Error Direction.");
                    }
                }
            }
        }

        // The slot is the edge's count minus the buttons that stepped aside. With 5 bottom slots
        // used and 2 later buttons moved, the clone goes to slot 3. The counter keeps that lowered
        // value.
        if (tInfo.dir == NDirection.ND_Down)
        {
            nDownCount -= i;
            if (nDownCount >= 0 && nDownCount < m_fUsingBtnDownDirection.Length)
            {
                vec.x = m_fUsingBtnDownDirection[nDownCount];
            }
            else
            {
                vec.x = 0;
                Debug.LogError(" Out of boundary");
            }
        }
        else if (tInfo.dir == NDirection.ND_Left)
        {
            nLeftCount -= i;
            if (nLeftCount >= 0 && nLeftCount < m_fUsingBtnLeftDirection.Length)
            {
                vec.y = m_fUsingBtnLeftDirection[nLeftCount];
            }
            else
            {
                vec.y = 0;
                Debug.LogError(" Out of boundary");
            }
        }
        else if (tInfo.dir == NDirection.ND_Right)
        {
            nRightCount -= i;
            if (nRightCount >= 0 && nRightCount < m_fUsingBtnRightDirection.Length)
            {
                vec.y = m_fUsingBtnRightDirection[nRightCount];
            }
            else
            {
                vec.y = 0;
                Debug.LogError(" Out of boundary");
            }
        }
        else
        {
            Debug.LogError("Error Direction.");
        }

        // The clone stays in front at z -25 while it flies at the centre-to-boundary speed.
        vec.z = -25;
        CenterButton.MoveTo(vec, UsingCenterToBoundarySpeed);
        curStep = DealStep.DS_First;

        return;
    }

    private void ShowMenuBtns(ELimitIndex index, bool bShow)
    {
        _ButtonInfo tInfo;
        Boolean bResult = m_mapBtn.TryGetValue(index, out tInfo);
        if (!bResult)
        {
            Debug.LogError("Dont have this button :" + (int)index + ".");
            return;
        }
        if (tInfo.go == null)
        {
            return;
        }

        // Opened features are given the next slot on their edge. Features that are not open are
        // hidden and take no slot.
        if (SYSInfoSystem.Instance().IsOpened((Int32)index))
        {
            Reposition(tInfo.go, tInfo.dir, bShow);
        }
        else
        {
            tInfo.go.SetActive(false);
        }
    }

    /// <summary>
    /// 按方向把按钮放到下一个空位
    /// </summary>
    /// <param name="dest"></param>
    /// <param name="dir"></param>
    /// <param name="bShow"></param>
    void Reposition(GameObject dest, NDirection dir, bool bShow)
    {
        // Takes the next slot index on the given edge and advances that edge's counter. When the
        // table is full the coordinate falls back to 0 and the counter stops advancing.
        Vector3 tpvc = dest.transform.localPosition;

        if (dir == NDirection.ND_Down)
        {
            if (nDownCount < m_fUsingBtnDownDirection.Length)
            {
                tpvc.x = m_fUsingBtnDownDirection[nDownCount++];
            }
            else
            {
                tpvc.x = 0;
                Debug.LogWarning("Out of array");
            }
            // With bShow false the slot is still consumed, but the button is neither moved nor
            // added to an edge list.
            if (!bShow)
            {
                return;
            }
            dest.transform.localPosition = tpvc;

            UIMainButton item = new UIMainButton(dest);
            m_lDownBtns.Add(item);
        }
        else if (dir == NDirection.ND_Left)
        {
            if (nLeftCount < m_fUsingBtnLeftDirection.Length)
            {
                tpvc.y = m_fUsingBtnLeftDirection[nLeftCount++];
            }
            else
            {
                tpvc.y = 0;
                Debug.LogWarning("Out of array");
            }
            if (!bShow)
            {
                return;
            }
            dest.transform.localPosition = tpvc;

            UIMainButton item = new UIMainButton(dest);
            m_lLeftBtns.Add(item);
        }
        else if (dir == NDirection.ND_Right)
        {
            if (nRightCount < m_fUsingBtnRightDirection.Length)
            {
                tpvc.y = m_fUsingBtnRightDirection[nRightCount++];
            }
            else
            {
                tpvc.y = 0;
                Debug.LogWarning("Out of array");
            }
            if (!bShow)
            {
                return;
            }
            dest.transform.localPosition = tpvc;

            UIMainButton item = new UIMainButton(dest);
            m_lRightBtns.Add(item);

        }
        else
        {
            Debug.LogError("error direction");
        }
    }

    void ResetBtnsPosition()
    {
        // Blinks any expanded buttons back to their collapsed lines before the lists are cleared,
        // since they could not be reached afterwards.
        ResetBtnPosition();

        m_bButtonExpanded = false;

        m_lDownBtns.Clear();
        m_lLeftBtns.Clear();
        m_lRightBtns.Clear();

        nDownCount = 0;
        nLeftCount = 0;
        nRightCount = 0;

        // This call order sets the slot order on each edge: the first opened feature on an edge
        // gets slot 0.
        ShowMenuBtns(ELimitIndex.LI_Begin, true);
        ShowMenuBtns(ELimitIndex.LI_Tech, true);
        ShowMenuBtns(ELimitIndex.LI_CardLottery, true);
        ShowMenuBtns(ELimitIndex.LI_Card, true);

        ShowMenuBtns(ELimitIndex.LI_Smriti, true);
        ShowMenuBtns(ELimitIndex.LI_AdvStar, true);
        ShowMenuBtns(ELimitIndex.LI_Weapon, true);
        ShowMenuBtns(ELimitIndex.LI_Mail, true);
        ShowMenuBtns(ELimitIndex.LI_Friend, true);
        ShowMenuBtns(ELimitIndex.LI_Chat, true);
        ShowMenuBtns(ELimitIndex.LI_Guild, true);

        ShowMenuBtns(ELimitIndex.LI_Hero, true);
        ShowMenuBtns(ELimitIndex.LI_Manor, true);
        ShowMenuBtns(ELimitIndex.LI_BossBattle, true);
        ShowMenuBtns(ELimitIndex.LI_Arena, true);
        ShowMenuBtns(ELimitIndex.LI_Dispatch, true);

        // The layout always ends expanded; HideBar or the user collapses it later.
        if (m_bButtonExpanded == false)
        {
            ManageBtnExpand();
        }
    }

    /// <summary>
    /// Simulates a tap on the expand button half a second after it is started.
    /// </summary>
    IEnumerator FirstInitBtn()
    {
        yield return new WaitForSeconds(0.5f);

        onExpandBtnClick(m_kBtnToolbarExpand);
    }

    void InitMenuBtns()
    {
        // Every button is placed on its edge's collapsed line. pos numbers each edge from 0 for
        // the first three groups; the later entries keep counting from 5 to 9 whatever their edge.
        Vector3 vec = Vector3.zero;
        int tDownIndex = 0;
        _ButtonInfo tInfo = new _ButtonInfo();

        tInfo.index = ELimitIndex.LI_Begin;
        tInfo.go = m_kBtnTroop;
        tInfo.dir = NDirection.ND_Down;
        vec = tInfo.go.transform.localPosition;
        vec.y = UsingStartBtnDownY;
        tInfo.go.transform.localPosition = vec;
        tInfo.pos = tDownIndex++;
        m_mapBtn.Add(ELimitIndex.LI_Begin, tInfo);

        tInfo.index = ELimitIndex.LI_Tech;
        tInfo.go = m_kBtnTech;
        tInfo.dir = NDirection.ND_Down;
        vec = tInfo.go.transform.localPosition;
        vec.y = UsingStartBtnDownY;
        tInfo.go.transform.localPosition = vec;
        tInfo.pos = tDownIndex++;
        m_mapBtn.Add(ELimitIndex.LI_Tech, tInfo);

        tInfo.index = ELimitIndex.LI_Smriti;
        tInfo.go = m_kBtnSmriti;
        tInfo.dir = NDirection.ND_Down;
        vec = tInfo.go.transform.localPosition;
        vec.y = UsingStartBtnDownY;
        tInfo.go.transform.localPosition = vec;
        tInfo.pos = tDownIndex++;
        m_mapBtn.Add(ELimitIndex.LI_Smriti, tInfo);

        tInfo.index = ELimitIndex.LI_CardLottery;
        tInfo.go = m_kBtnLottery;
        tInfo.dir = NDirection.ND_Down;
        vec = tInfo.go.transform.localPosition;
        vec.y = UsingStartBtnDownY;
        tInfo.go.transform.localPosition = vec;
        tInfo.pos = tDownIndex++;
        m_mapBtn.Add(ELimitIndex.LI_CardLottery, tInfo);

        tInfo.index = ELimitIndex.LI_Card;
        tInfo.go = m_kBtnCard;
        tInfo.dir = NDirection.ND_Down;
        vec = tInfo.go.transform.localPosition;
        vec.y = UsingStartBtnDownY;
        tInfo.go.transform.localPosition = vec;
        tInfo.pos = tDownIndex++;
        m_mapBtn.Add(ELimitIndex.LI_Card, tInfo);

        tInfo.index = ELimitIndex.LI_AdvStar;
        tInfo.go = m_kBtnAdvStar;
        tInfo.dir = NDirection.ND_Down;
        vec = tInfo.go.transform.localPosition;
        vec.y = UsingStartBtnDownY;
        tInfo.go.transform.localPosition = vec;
        tInfo.pos = tDownIndex++;
        m_mapBtn.Add(ELimitIndex.LI_AdvStar, tInfo);

        tInfo.index = ELimitIndex.LI_Weapon;
        tInfo.go = m_kBtnWeapon;
        tInfo.dir = NDirection.ND_Down;
        vec = tInfo.go.transform.localPosition;
        vec.y = UsingStartBtnDownY;
        tInfo.go.transform.localPosition = vec;
        tInfo.pos = tDownIndex++;
        m_mapBtn.Add(ELimitIndex.LI_Weapon, tInfo);

        tDownIndex = 0;

        tInfo.index = ELimitIndex.LI_Mail;
        tInfo.go = m_kBtnMail;
        tInfo.dir = NDirection.ND_Left;
        vec = tInfo.go.transform.localPosition;
        vec.x = UsingStartBtnLeftX;
        tInfo.go.transform.localPosition = vec;
        tInfo.pos = tDownIndex++;
        m_mapBtn.Add(ELimitIndex.LI_Mail, tInfo);

        tInfo.index = ELimitIndex.LI_Friend;
        tInfo.go = m_kBtnFriend;
        tInfo.dir = NDirection.ND_Left;
        vec = tInfo.go.transform.localPosition;
        vec.x = UsingStartBtnLeftX;
        tInfo.go.transform.localPosition = vec;
        tInfo.pos = tDownIndex++;
        m_mapBtn.Add(ELimitIndex.LI_Friend, tInfo);

        tInfo.index = ELimitIndex.LI_Chat;
        tInfo.go = m_kBtnChat;
        tInfo.dir = NDirection.ND_Left;
        vec = tInfo.go.transform.localPosition;
        vec.x = UsingStartBtnLeftX;
        tInfo.go.transform.localPosition = vec;
        tInfo.pos = tDownIndex++;
        m_mapBtn.Add(ELimitIndex.LI_Chat, tInfo);

        tInfo.index = ELimitIndex.LI_Guild;
        tInfo.go = m_kBtnGuild;
        tInfo.dir = NDirection.ND_Left;
        vec = tInfo.go.transform.localPosition;
        vec.x = UsingStartBtnLeftX;
        tInfo.go.transform.localPosition = vec;
        tInfo.pos = tDownIndex++;
        m_mapBtn.Add(ELimitIndex.LI_Guild, tInfo);

        tDownIndex = 0;

        tInfo.index = ELimitIndex.LI_Hero;
        tInfo.go = m_kBtnHero;
        tInfo.dir = NDirection.ND_Right;
        vec = tInfo.go.transform.localPosition;
        vec.x = UsingStartBtnRightX;
        tInfo.go.transform.localPosition = vec;
        tInfo.pos = tDownIndex++;
        m_mapBtn.Add(ELimitIndex.LI_Hero, tInfo);

        tInfo.index = ELimitIndex.LI_Manor;
        tInfo.go = m_kBtnManor;
        tInfo.dir = NDirection.ND_Right;
        vec = tInfo.go.transform.localPosition;
        vec.x = UsingStartBtnRightX;
        tInfo.go.transform.localPosition = vec;
        tInfo.pos = tDownIndex++;
        m_mapBtn.Add(ELimitIndex.LI_Manor, tInfo);

        tInfo.index = ELimitIndex.LI_BossBattle;
        tInfo.go = m_kBtnChallenge;
        tInfo.dir = NDirection.ND_Right;
        vec = tInfo.go.transform.localPosition;
        vec.x = UsingStartBtnRightX;
        tInfo.go.transform.localPosition = vec;
        tInfo.pos = tDownIndex++;
        m_mapBtn.Add(ELimitIndex.LI_BossBattle, tInfo);

        tInfo.index = ELimitIndex.LI_Arena;
        tInfo.go = m_kBtnArena;
        tInfo.dir = NDirection.ND_Right;
        vec = tInfo.go.transform.localPosition;
        vec.x = UsingStartBtnRightX;
        tInfo.go.transform.localPosition = vec;
        tInfo.pos = tDownIndex++;
        m_mapBtn.Add(ELimitIndex.LI_Arena, tInfo);

        tInfo.index = ELimitIndex.LI_Dispatch;
        tInfo.go = m_kBtnDispatch;
        tInfo.dir = NDirection.ND_Right;
        vec = tInfo.go.transform.localPosition;
        vec.x = UsingStartBtnRightX;
        tInfo.go.transform.localPosition = vec;
        tInfo.pos = tDownIndex++;
        m_mapBtn.Add(ELimitIndex.LI_Dispatch, tInfo);

        tInfo.index = ELimitIndex.LI_CardDecompose;
        tInfo.go = m_kBtnCardDecompose;
        tInfo.dir = NDirection.ND_Left;
        vec = tInfo.go.transform.localPosition;
        vec.x = UsingStartBtnLeftX;
        tInfo.go.transform.localPosition = vec;
        tInfo.pos = tDownIndex++;
        m_mapBtn.Add(ELimitIndex.LI_CardDecompose, tInfo);

        tInfo.index = ELimitIndex.LI_Advance;
        tInfo.go = m_kBtnCardAdvance;
        tInfo.dir = NDirection.ND_Left;
        vec = tInfo.go.transform.localPosition;
        vec.x = UsingStartBtnLeftX;
        tInfo.go.transform.localPosition = vec;
        tInfo.pos = tDownIndex++;
        m_mapBtn.Add(ELimitIndex.LI_Advance, tInfo);

        tInfo.index = ELimitIndex.LI_Attendant;
        tInfo.go = m_kBtnAttendant;
        tInfo.dir = NDirection.ND_Right;
        vec = tInfo.go.transform.localPosition;
        vec.x = UsingStartBtnRightX;
        tInfo.go.transform.localPosition = vec;
        tInfo.pos = tDownIndex++;
        m_mapBtn.Add(ELimitIndex.LI_Attendant, tInfo);

        tInfo.index = ELimitIndex.LI_CardUpgrade;
        tInfo.go = m_kBtnCardUpgrade;
        tInfo.dir = NDirection.ND_Down;
        vec = tInfo.go.transform.localPosition;
        vec.y = UsingStartBtnDownY;
        tInfo.go.transform.localPosition = vec;
        tInfo.pos = tDownIndex++;
        m_mapBtn.Add(ELimitIndex.LI_CardUpgrade, tInfo);

        tInfo.index = ELimitIndex.LI_Stone;
        tInfo.go = m_kBtnStone;
        tInfo.dir = NDirection.ND_Down;
        vec = tInfo.go.transform.localPosition;
        vec.y = UsingStartBtnDownY;
        tInfo.go.transform.localPosition = vec;
        tInfo.pos = tDownIndex++;
        m_mapBtn.Add(ELimitIndex.LI_Stone, tInfo);
    }

    void updateTask()
    {
        Int32 nextTaskId = Singleton<SYSTaskSystem>.Instance().GetCurrentTaskIndex();

        // Past the last task the Go button is hidden; an unchanged task id skips the rest of the
        // work.
        if (nextTaskId > Singleton<SYSTaskSystem>.Instance().GetTaskEnd())
        {
            if (m_kBtnTask.activeSelf == true)
            {
                m_kBtnTask.SetActive(false);
            }
            return;
        }

        if (nextTaskId == m_nCurrentTaskID)
        {
            return;
        }

        Debug.Log("@@@333");

        CSVStory.Item kItem = CSVStory.Instance().GetItem(nextTaskId);

        // When the story row is missing, the cached id is not updated, so the lookup is retried
        // every frame.
        if (kItem == null)
        {
            return;
        }

        CSVNPC.Item kNpcItem = CSVNPC.Instance().GetItem(kItem.nNextNPCID);

        Debug.Log("@@@444");
        Debug.Log("nCurrentTaskID: " + nextTaskId);
        Debug.Log("m_nCurrentTaskID: " +m_nCurrentTaskID);
        Debug.Log("kItem.nNextNPCID: " + kItem.nNextNPCID);

        if (kNpcItem != null)
        {
            Debug.Log("@@@555");

            Debug.Log("@@m_kBtnTask.activeSelf: " + m_kBtnTask.activeSelf);
            if (m_kBtnTask.activeSelf == false)
            {
                Debug.Log("@@@666");
                m_kBtnTask.SetActive(true);
            }

            // A change of target NPC replays the Go effect to draw attention to the button.
            if (m_nNPCID != kItem.nNextNPCID)
            {
                m_kFXGo.SetActive(true);
                ResourceMgr.ReplayAnimation(m_kFXGo);
                m_nNPCID = kItem.nNextNPCID;
            }

            // NPC type 2 means a battle target: the label reads "to battle" plus the level's
            // section name. Other types read "find" plus the NPC name.
            if (kNpcItem.iType == 2)
            {
                CSVLevel.Item level = CSVLevel.Instance().GetItem(kItem.nNextValue);
                if (level != null)
                {
                    m_kGoLabel.text = ConstString.ToBattle + ConstString.Colon + level.strSectionName;
                }
            }
            else
            {
                m_kGoLabel.text = ConstString.ToFind + ConstString.Colon + kNpcItem.strName;
            }

        }
        else
        {
            Debug.Log("@@@777");
            m_kBtnTask.SetActive(false);
        }

        if (m_strLastHeadTex != kItem.strNPCTexName)
        {
            RenderUtility.LoadUITexture(m_kNPCHeadTexture, "UI/Main/"+kItem.strNPCTexName, RenderUtility.MATERIALTYPE.MT_UNLIT_TEXTRUE);
            m_strLastHeadTex = kItem.strNPCTexName;
        }

        m_nCurrentTaskID = nextTaskId;
    }

    /// <summary>
    /// 点击自动寻路
    /// </summary>
    public void OnBtnGoClick(GameObject go, bool bPress)
    {
        if (bPress)
        {
            return;
        }

        // Hides the Go effect, marks auto-pathing as active (ChangeFindPathState mirrors this to
        // the indicator), and broadcasts the next task NPC as the move target.
        m_kFXGo.SetActive(false);
        Singleton<GameGlobalData>.Instance().SetFindPathState(true);
        CSVNPC.Item kItem;
        Singleton<SYSTaskSystem>.Instance().GetNextNpcByTask(out kItem);
        MessageHelper.Broadcast<CSVNPC.Item>(MessageName.MN_PlayerGoto, kItem);
    }
    /// <summary>
    /// 部队按钮
    /// </summary>
    /// <param name="go"></param>
    /// <param name="bPress"></param>
    public void OnBtnTroopClick(GameObject go, bool bPress)
    {
        if (bPress)
        {
            return;
        }

        // Opens the troop screen on page 0; the advance, upgrade and attendant handlers open the
        // same screen on page 0 with null checks.
        Singleton<UIManager>.Instance().ShowBuduiUI().GetComponent<UIBudui>().Init(0);

    }


    #region
    /// <summary>
	/// 招贤馆按钮
    /// </summary>
    public void OnBtnLotteryClick(GameObject go, bool bPress)
    {
        if (bPress)
        {
            return;
        }

        Singleton<UIManager>.Instance().ShowCardShopUI();

    }

    /// <summary>
    /// 科技按钮
    /// </summary>
    public void OnBtnTechClick(GameObject go, bool bPress)
    {
        if (bPress)
        {
            return;
        }

        Singleton<UIManager>.Instance().ShowSoldierTechUI();
    }

    /// <summary>
    /// 卡片按钮动画
    /// </summary>
    public void OnCardBtnClick(GameObject go, bool bPress)
    {
        if (bPress)
        {
            return;
        }

        Singleton<UIManager>.Instance().ShowCardBrowseUI();
    }

    /// <summary>
	/// 庄园按钮
    /// </summary>
    /// <param name="go"></param>
    /// <param name="bPress"></param>
    public void OnBtnClickResProduce(GameObject go, bool bPress)
    {
        if (bPress)
        {
            return;
        }

        Singleton<UIManager>.Instance().ShowResProduceUI();

        SYSInfoSystem.Instance().AddBtnCount(EBtnClickCount.EBCC_ResBtnCount);
    }

    /// <summary>
	/// 挑战按钮
    /// </summary>
    public void OnBtnClickBossChallenge(GameObject go, bool bPress)
    {
        if (bPress)
        {
            return;
        }

        Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_BOSS_CHALLENGE);

        SYSInfoSystem.Instance().AddBtnCount(EBtnClickCount.EBCC_ChallengeBtnCount);
    }

    /// <summary>
    /// 分解
    /// </summary>
    public void OnBtnCardDecomposeClick(GameObject go, bool bPress)
    {
        if (bPress)
        {
            return;
        }

        // Opens the card browser and goes straight into its decompose mode, when the screen and
        // component exist.
        GameObject uiCardBrowse = Singleton<UIManager>.Instance().ShowCardBrowseUI();

        if (uiCardBrowse != null)
        {
            UICardBrowse kUICardBrowse = uiCardBrowse.GetComponent<UICardBrowse>();
            if (kUICardBrowse != null)
            {
                kUICardBrowse.OnDecompose(null);
            }
        }
    }

    /// <summary>
    /// 武将进阶
    /// </summary>
    public void OnBtnCardAdvanceClick(GameObject go, bool bPress)
    {
        if (bPress)
        {
            return;
        }

        GameObject ui = Singleton<UIManager>.Instance().ShowBuduiUI();
        if (ui == null)
        {
            return;
        }
        ui.GetComponent<UIBudui>().Init(0);
    }

    /// <summary>
    /// 强化
    /// </summary>
    public void OnBtnCardUpgradeClick(GameObject go, bool bPress)
    {
        if (bPress)
        {
            return;
        }

        GameObject ui = Singleton<UIManager>.Instance().ShowBuduiUI();
        if (ui == null)
        {
            return;
        }
        ui.GetComponent<UIBudui>().Init(0);
    }

    /// <summary>
    /// 侍从
    /// </summary>
    public void OnBtnAttendantClick(GameObject go, bool bPress)
    {
        if (bPress)
        {
            return;
        }

        GameObject ui = Singleton<UIManager>.Instance().ShowBuduiUI();
        if (ui == null)
        {
            return;
        }

        UIBudui kUIBudui = ui.GetComponent<UIBudui>();
        if (kUIBudui == null)
        {
            return;
        }
        kUIBudui.Init(0);
    }


    #endregion
    /// <summary>
    /// 英雄按钮点击时执行事件
    /// </summary>
    /// <param name="go"></param>
    /// <param name="bPress"></param>
    public void OnBtnHeroClick(GameObject go, bool bPress)
    {
        if (bPress)
        {
            return;
        }
        GameObject ui = Singleton<UIManager>.Instance().ShowTuituUI();
        if (ui != null)
        {
            // Opens the Tuitu screen in mode 1 and counts the click only when the screen was
            // created.
            ui.GetComponent<UITuitu>().SetType(1);
            SYSInfoSystem.Instance().AddBtnCount(EBtnClickCount.EBCC_HeroBtnCount);
        }
    }
    #region

    /// <summary>
	/// 好友按钮点击事件
    /// </summary>
    /// <param name="go"></param>
    /// <param name="bPress"></param>
    public void OnBtnFriendClick(GameObject go, bool bPress)
    {
        if (bPress)
        {
            return;
        }
        Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_FRIEND);
        SYSInfoSystem.Instance().AddBtnCount(EBtnClickCount.EBCC_FriendBtnCount);
    }

    #endregion
    /// <summary>
	/// 邮件按钮点击事件
    /// </summary>
    /// <param name="go"></param>
    /// <param name="bPress"></param>
    public void OnBtnMailClick(GameObject go, bool bPress)
    {
        if (bPress)
        {
            return;
        }
        Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_MAIL);
        SYSInfoSystem.Instance().AddBtnCount(EBtnClickCount.EBCC_MailBtnCount);
    }

    public void OnBtnArenaClick(GameObject go, bool bPress)
    {
        if (bPress)
        {
            return;
        }
        Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_ARENA);
        SYSInfoSystem.Instance().AddBtnCount(EBtnClickCount.EBCC_ArenaBtnCount);
    }

    private void OnBtnHeadClick(GameObject go, bool bPress)
    {
        if (bPress)
        {
            return;
        }
        Singleton<UIManager>.Instance().ShowCharInfoUI();
    }
	#region
    public void OnClickShop(GameObject go, bool bPress)
    {
        if (bPress)
        {
            return;
        }
        Singleton<SYSShopSystem>.Instance().ShowStore();
    }

    public void OnBtnActivityClick(GameObject go, bool bPress)
    {
        if (bPress)
        {
            return;
        }
        // Both activity buttons share this handler; the clicked object decides which activity
        // screen opens, and every click is logged and counted.
        Singleton<BS_DataBase>.Instance().Event(DataBaseEventType.ActivityEvent, string.Empty);
        if (go == m_kActivityBtn)
            Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_ACTIVITY_BASE);
        else
        {
            Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_ACTIVITY_GAME).GetComponent<UIActivityMain>();
        }
        SYSInfoSystem.Instance().AddBtnCount(EBtnClickCount.EBCC_ActivityBtnCount);
    }

    public void OnBtnPaymentClick(GameObject go, bool bPress)
    {
        if (bPress)
        {
            return;
        }

        Singleton<SYSShopSystem>.Instance().ShowPayment();
    }

    private void OnNormalGiftPackage(GameObject go, bool bPress)
    {
        // The gift and nav screens cannot be opened while a guide is running.
        if (bPress || m_bShowGuiding)
        {
            return;
        }
        Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_NormalGiftPackage);
    }

    #endregion

    public void OnBtnNavClick(GameObject go, bool bPress)
    {
        if(bPress || m_bShowGuiding)
        {
            return;
        }
        Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_NAV);
        SYSInfoSystem.Instance().AddBtnCount(EBtnClickCount.EBCC_NavBtnCount);
        // Opening the nav screen clears the new-NPC highlight that UpdateNPCOpenStatus set.
        RenderUtility.LoadUITexture(m_kTexNavNPC, "UI/Main/NavNPC", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, "Essential/_Sync/UI/Activity/MiniAllT_Tex");
        m_kFxNavNPC.gameObject.SetActive(false);
    }

    /// <summary>
	/// remote点击
    /// </summary>
    /// <param name="go"></param>
    /// <param name="bPress"></param>
    private void OnBtnRemotePlayersClick(GameObject go, bool bPress)
    {
        if (bPress)
        {
            return;
        }
        Singleton<UIManager>.Instance().ShowRemotePlayerUI();
    }

    void onExpandBtnClick(GameObject go)
    {
        // Expansion is frozen while a guide runs so the guided button does not move.
        if (m_bShowGuiding)
        {
            return;
        }

        ManageBtnExpand();
    }
    private void MoveBtnChattoLeft()
    {
        // Shifts the chat button in world space, not local space, by m_fBtnChatMove.
        Vector3 Tmp = m_kBtnChat.transform.position;
        Tmp.x -= m_fBtnChatMove * 1;
        m_kBtnChat.transform.position = Tmp;
    }

    private void MoveBtnChattoRight()
    {
        Vector3 Tmp = m_kBtnChat.transform.position;
        Tmp.x += m_fBtnChatMove * 1;
        m_kBtnChat.transform.position = Tmp;
    }

    private void ManageBtnExpand()
    {

        // Plays the expand button's animation forwards when collapsing and backwards when
        // expanding, each over one second.
        if (m_bButtonExpanded)
        {
            ResourceMgr.ReplayAnimatioinForwards(m_kBtnToolbarExpand, 1f);
            Close();
        }
        else
        {
            ResourceMgr.ReplayAnimatioinBackwards(m_kBtnToolbarExpand, 1f);
            Expand();
        }

    }

    private void Expand()
    {
        if (m_bButtonExpanded)
        {
            return;
        }

        // The bottom row moves up and the right column left. Left buttons move right, except
        // keep-in-sight ones, which are already out and are only pulled exactly onto the expanded
        // line.
        foreach (var item in m_lDownBtns.ToArray())
        {
            item.MoveUp();
        }
        foreach (var item in m_lLeftBtns.ToArray())
        {
            if (m_lKeepInSightBtns.Contains(item.m_kButton))
            {
                Vector3 TmpPos = item.m_kButton.transform.localPosition;
                if (!Mathf.Approximately(TmpPos.x, UsingStartBtnLeftX + HUsingHideStep))
                {
                    TmpPos.x = UsingStartBtnLeftX + HUsingHideStep;
                }
                item.MoveTo(TmpPos, UsingHideSpeed);
            }
            else
            {
                item.MoveRight();
                if (item.m_kButton == m_kBtnMail || item.m_kButton == m_kBtnFriend)
                {
                    if (m_lAlwaysKeepBtns.Contains(item.m_kButton) == false)
                    {
                        m_lAlwaysKeepBtns.Add(item.m_kButton);
                    }
                }
            }

        }
        foreach (var item in m_lRightBtns.ToArray())
        {
            item.MoveLeft();
        }

        // Expanded: the chat panel is hidden and, when feature 19 is open, the chat button is
        // shown instead; Close swaps them back.
        if (SYSInfoSystem.Instance().IsOpened(19))
        {
            m_kPanelChat.gameObject.SetActive(false);
            m_kBtnChat.gameObject.SetActive(true);
        }
        else
        {
            m_kPanelChat.gameObject.SetActive(false);
            m_kBtnChat.gameObject.SetActive(false);
        }

        m_bButtonExpanded = true;
    }

    private void Close()
    {
        if (!m_bButtonExpanded)
        {
            return;
        }

        foreach (var item in m_lDownBtns.ToArray())
        {
            item.MoveDown();
        }
        foreach (var item in m_lLeftBtns.ToArray())
        {
            // Keep-in-sight buttons stay on the expanded line while the rest of the left column
            // withdraws.
            if (!m_lKeepInSightBtns.Contains(item.m_kButton))
            {
                item.MoveLeft();
            }
        }
        foreach (var item in m_lRightBtns.ToArray())
        {
            item.MoveRight();
        }

        if (SYSInfoSystem.Instance().IsOpened(19))
        {
            m_kPanelChat.gameObject.SetActive(true);
            m_kBtnChat.gameObject.SetActive(false);
        }
        else
        {
            m_kPanelChat.gameObject.SetActive(false);
            m_kBtnChat.gameObject.SetActive(false);
        }

        m_bButtonExpanded = false;
    }

    private void ResetBtnPosition()
    {
        // Used only from ResetBtnsPosition; it snaps rather than animates, and does nothing when
        // already collapsed.
        if (!m_bButtonExpanded)
        {
            return;
        }

        foreach (var item in m_lDownBtns.ToArray())
        {
            item.BlinkDown();
        }
        foreach (var item in m_lLeftBtns.ToArray())
        {
            item.BlinkLeft();
        }
        foreach (var item in m_lRightBtns.ToArray())
        {
            item.BlinkRight();
        }

    }

    void OnGenerickClick(GameObject obj, bool bPress)
    {
        if (bPress)
        {
            return;
        }
    }

    void OnDebug(GameObject obj, bool bPress)
    {
        if (bPress)
        {
            return;
        }

        if (obj == m_kDebugBtn)
        {
            Singleton<DebugOutput>.Instance().m_bShow = !Singleton<DebugOutput>.Instance().m_bShow;
        }
        else
        {
            Singleton<DebugOutput>.Instance().m_bShowMini = !Singleton<DebugOutput>.Instance().m_bShowMini;
        }
    }

    void ChangeFindPathState()
    {
        bool bState = Singleton<GameGlobalData>.Instance().GetFindPathState();
        if (m_kFindPathState.activeSelf != bState)
        {
            m_kFindPathState.gameObject.SetActive(bState);
        }
    }

    #endregion
    private void OnBtnChat(GameObject go, bool bPress)
    {
        if (bPress)
        {
            return;
        }
        SYSInfoSystem.Instance().AddBtnCount(EBtnClickCount.EBCC_ChatBtnCount);

        GameObject chatUI = Singleton<UIManager>.Instance().ShowChatUI();
        if (chatUI == null)
        {
            return;
        }

        UIChat kUIChat = chatUI.GetComponent<UIChat>();
        if (kUIChat != null)
        {
            kUIChat.SetDefaultChannel(EChatMsgType.CMT_World, 0);
        }
    }

    private void OnBtnAdvStar(GameObject kGo, Boolean bPress)
    {
        if (bPress)
        {
            return;
        }
        Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_FiveStarView);
    }

    private void OnBtnWeapon(GameObject kGo, Boolean bPress)
    {
        if (bPress)
        {
            return;
        }
        List<MagicWeapon> MagicWeapons = new List<MagicWeapon>();
        // Opens the weapon screen only if the player owns at least one weapon; otherwise shows a
        // notice.
        MagicWeapons.AddRange(Singleton<SYSMagicWeapon>.Instance().GetMagicWeaponList().Values);
        if (MagicWeapons.Count > 0)
        {
            Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_Weapon);
        }
        else
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_Weapon_NoWeapon);
        }
    }

    private void OnBtnGuild(GameObject kGo, Boolean bPress)
    {
        if (bPress)
        {
            return;
        }

        SYSInfoSystem.Instance().AddBtnCount(EBtnClickCount.EBCC_GuildBtnCount);
        SCGuildBaseInfo kBaseInfo = Singleton<SYSGuild>.Instance().OnGetGuildBaseInfo();
        // A non-zero guild id means the player has a guild: it enters the guild scene unless a
        // full-screen UI is open. Without one, the guild list opens in the mode chosen by
        // SetType(true).
        if (kBaseInfo.guild_info.id != 0)
        {
            if (Singleton<UIManager>.Instance().AnyFullSceenUIOpen())
            {
                return;
            }
            Singleton<SYSGuild>.Instance().EnterGuildScene(false);        
        }
        else
        {
            GameObject kUIGuildList = Singleton<UIManager>.Instance().ShowGuildList();
            kUIGuildList.GetComponent<UIGuildList>().SetType(true);
        }
    }

    private void OnBtnDispatch(GameObject kGo, Boolean bPress)
    {
        if (bPress)
        {
            return;
        }
        Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_Dispatch);
    }

    private void OnBtnKakaoRank(GameObject go, Boolean bPress)
    {
        if (bPress)
        {
            return;
        }
        Singleton<UIManager>.Instance().ShowKakaoRank();
    }

    private void BindChatPrompt()
    {
        // Unread chat shows the dot and keeps the chat button visible; when read, the dot clears
        // but the button stays in the keep-in-sight list.
        if (!Singleton<SYSChat>.Instance().GetMsgState())
        {
            UIPromptManager.BindPrompt(m_kBtnChat, true);
            AddKeepInSightBtns(m_kBtnChat);
        }
        else
        {
            UIPromptManager.BindPrompt(m_kBtnChat, false);
        }
    }

    void InitBtnsBeMerged()
    {
        m_listBtnsBeMerged.Add(ELimitIndex.LI_CardUpgrade);
        m_listBtnsBeMerged.Add(ELimitIndex.LI_CardDecompose);
        m_listBtnsBeMerged.Add(ELimitIndex.LI_Advance);
        m_listBtnsBeMerged.Add(ELimitIndex.LI_Attendant);
    }

    void MoveToMergedBtn(ELimitIndex index)
    {
        ELimitIndex tMySelfBtn = ELimitIndex.LI_Begin;

		// Decompose merges into the card button. Upgrade, advance and attendant merge into the
		// troop button, as does any other index.
		if (index == ELimitIndex.LI_CardDecompose)
        {
            tMySelfBtn = ELimitIndex.LI_Card;
        }
        else if (index == ELimitIndex.LI_CardUpgrade || index == ELimitIndex.LI_Advance || index == ELimitIndex.LI_Attendant)
        {
            tMySelfBtn = ELimitIndex.LI_Begin;
        }

        _ButtonInfo tInfo;

        Boolean bResult = m_mapBtn.TryGetValue(tMySelfBtn, out tInfo);
        if (!bResult)
        {
            Debug.LogError("MoveToMergedBtn::Dont have this button :" + (int)index + ".");
            return;
        }

        Vector3 vec = Vector3.zero;
        vec = tInfo.go.transform.localPosition;
        // The clone aims at the host button's position, moved GO_BTN_OFFSET closer along z.
        vec.z -= GO_BTN_OFFSET;

        CenterButton.MoveTo(vec, UsingCenterToBoundarySpeed);
        curStep = DealStep.DS_First;
        return;
	}

    public Vector3 GetGuideStoryBtnPos()
    {
        return m_kStoryGuideButton.transform.localPosition;
    }

    #region
    /// <summary>
    /// Guide callbacks: step 0 opens the screen the guide points at, and other steps do nothing
    /// here.
    /// </summary>
    public void GuideBuduiSelect(int step)
    {
        switch (step)
        {
            case 0:
                OnBtnTroopClick(null, false);
                break;
        }
    }
    public void GuideAdvance(int step)
    {
        switch (step)
        {
            case 0:
                OnCardBtnClick(null, false);
                break;
        }
    }
    public void GuideUpgrade(int step)
    {
        switch (step){
            case 0:
                OnBtnTroopClick(null, false);
                break;
        }
    }
    public void GuideSiShengShi(int step)
    {
        switch (step)
        {
            case 0:
                OnBtnTroopClick(null, false);
                break;
        }
    }

    public Boolean IsFirstTroop_Level1()
    {
        SCDataTroops troops = PlayerData.Instance().GetDataObject<SCDataTroops>(DataTypeIndex.DTI_Troops);
        if (troops == null)
        {
            return false;
        }
		
		// True only when the commander card of the first troop exists and is level 1; the upgrade
		// guide depends on this.
		int iGuid=troops.troops[0].commandercardguid;
        Card card = Singleton<SYSCardSystem>.Instance().FindOneCard(iGuid);
        if (card == null)
        {
            return false;
        }
        if (card.GetLevel() == 1)
        {
            return true;
        }
        return false;
    }

    private void BindGiftPackagePrompt()
    {
        // Feature 1009 open and a gift prompt requested shows the dot, keeps the button visible,
        // and flags the expand button.
        if (SYSInfoSystem.Instance().IsOpened(1009) && Singleton<SYSGiftPackageSystem>.Instance().ShouldShowMainGiftPrompt())
        {
            UIPromptManager.BindPrompt(m_kNormalGiftPackage, true);
            AddKeepInSightBtns(m_kNormalGiftPackage);
            m_fIsBtnExpandPromt = true;
        }
        else
        {
            UIPromptManager.BindPrompt(m_kNormalGiftPackage, false);
            RemoveKeepInSightBtns(m_kNormalGiftPackage);
        }
    }

    private Boolean[] m_bActivityBtnLoad = new Boolean[4];
    #endregion

    /// <summary>
    /// Initialised with the object, before Awake, so InitNPCOpenStatus can fill it; index i is nav
    /// NPC row i + 1.
    /// </summary>
    private Boolean[] isNPCOpen = new Boolean[iMaxNavNPCAmount];
}
