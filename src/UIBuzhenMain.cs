/*
 * Runs the pre-battle formation screen: the player drags five warriors, compares their own combat
 * power with the target's, and starts or leaves a battle whose handling depends on m_eBattleType.
 * Awake and Start lay out buttons, create the three nested helpers (own warriors, opponents,
 * tactic buttons) and hook clicks and message listeners, and OnDestroy removes those listeners.
 * Each frame, Update polls PlayerData dirty flags to refresh the troops and the stranger list, and
 * LateUpdate clamps the dragged battle panel. Starting a fight saves troop positions and sends a
 * type-specific request. In skill-config mode the fight button is hidden and the config panel's
 * save and reset buttons drive saving and closing.
 */
using UnityEngine;
using System.Collections;
using ProtoBuf;
using sanguoprotocol;
using System.Collections.Generic;

public class UIBuzhenMain : MonoBehaviour
{
	/// <summary>
	/// Set through SetExitConfirm; when true, the title return button asks for confirmation before
	/// close() runs.
	/// </summary>
	bool m_bExitConfirm = false;
    public GameObject m_kWarriorItem;
    public GameObject m_kOpponentItem;
    public GameObject m_kBGBtn;
	public GameObject m_kAnchor;
	public GameObject m_kFightBtn;
	public GameObject m_kBuduiBtn;
	public UILabel m_kLabMyZhanli;
	public UILabel m_kLabTargetZhanli;
	public GameObject m_kBtnHelp;
	public GameObject m_kBtnWeapon;
    public UIFriendSelectPanel m_kFriendPanel;
	UIMyWarriors m_kUI;
	UIOpponents m_kUIOpponents;
	
	/// <summary>
	/// Owns the four tactic buttons; it subscribes to MN_BuZhenObjClick in its constructor, so
	/// OnDestroy must call RemoveEvent on it.
	/// </summary>
	UIZhanfa m_kUIZhanfa;

	public static float ms_fCellWidth = 64.0f;
	public static int ms_nCellRow = 7; //kColNum
	public static int ms_nCellCol = 11; //kItemNumPerRow

	/// <summary>
	/// Chooses the branch taken in Start, CanShowFriend, Fight, SetZhanliText, OnTitleReturn and
	/// close; under the default PVP value, Start hides the opponent row.
	/// </summary>
	public EBattleType m_eBattleType = EBattleType.EBT_PVP;

    public uint m_uiEnemyPlayerID = 0;

	//for action control
	public int m_nTroopsDirtyFlag = -2;
	/// <summary>
	/// Level id used for the PVE opponent display, the CSVLevel lookup in SetZhanliText, the
	/// battleValue of the CS_BATTLE request and the analytics level type.
	/// </summary>
	public int m_nLevel = 1;


	/// <summary>
	/// Must hold at most four buttons, because UIZhanfa fills fixed four-slot sprite and label
	/// arrays by the same index.
	/// </summary>
	public GameObject[] m_kZhanfaBtns = new GameObject[4];

	/// <summary>
	/// Time.time of the last Fight that got through; the value 0 is treated as never clicked, so
	/// the first press always passes.
	/// </summary>
	private float m_fFightClickTime = 0;
	/// <summary>
	/// Minimum gap in seconds before Fight runs again; it doubles after each accepted call, as
	/// traced in Fight.
	/// </summary>
	private float m_fReClickTimeInterval = 3;

	/// <summary>
	/// Becomes true once the stranger-skill list has been requested; until then RefreshStrangerList
	/// only keeps its flag in step and adds nothing.
	/// </summary>
	private bool m_bGotStrangerSkill = false;

    /// <summary>
    /// Sent as an int in the CS_CASUAL_FIGHT event and used to look up the remote player's combat
    /// value for the target label.
    /// </summary>
    public uint m_uiTargetPlayerID = 0;                 //only for Casual Fight

	/// <summary>
	/// Last seen DTI_StrangerSkill dirty flag. The starting -1 is overwritten every frame until the
	/// request has been sent.
	/// </summary>
	private int m_nStrangerListDirtyFlag = -1;

    public UISkillConfig m_kPanelConfig;
    /// <summary>
    /// Read in Start, so SetConfigMode only changes the layout if it is called before Start runs.
    /// </summary>
    private bool m_bSkillConfigMode = false;
    
    /// <summary>
    /// Shows the formation and weapon buttons only when their systems are open, attaches the shared
    /// title bar, moves the right-side buttons on wide screens, and loads the background texture.
    /// </summary>
    void Awake()
	{
        // Task dialogs are held back while the formation guide is pending for a troop of three or
        // more; OnGuideFinish2 and OnDestroy turn them back on.
        if (SYSBuduiSystem.GetWarriorCountInTroop() >= 3 && !PlayerData.Instance().IsGuideFinish(GuideDataIndex.GDI_BuZhen))
        {
            SYSTaskSystem.Instance().SetCheckDialog(false);
        }
		m_kBuduiBtn.SetActive(SYSInfoSystem.Instance().IsOpened(SysId.ID_1));
		m_kBtnWeapon.SetActive(SYSInfoSystem.Instance().IsOpened(SysId.ID_21));

		GameObject kTitle = UIManager.GetTitleUI();
		UIManager.AddChild(m_kAnchor, kTitle);
		kTitle.transform.localPosition = new Vector3(0.0f, 285.2761f, -25.0f);
		
		// Taken only when the screen is wider than 3:2. For 1920x1080 the ratio is 1.778, so
		// fNewWidth is 1137.78 and fOffsetWidth is 177.78; the fight button moves by 88.89 - 145 =
		// -56.11 and the troop button by +88.89.
		if((float)Screen.height / (float)Screen.width < 2 / 3.0f)
		{
			//960 * 640 is standard
			float fRatio = (float)Screen.width / (float)Screen.height;
			const float fSquareRatio = 1.5f;
			float fWidthRate = fRatio / fSquareRatio;
			float fNewWidth = 960.0f * fWidthRate;
			float fOffsetWidth = fNewWidth - 960.0f;
			Vector3 kFightBtnPos = m_kFightBtn.transform.localPosition;
			Vector3 kBuduiBtnPos = m_kBuduiBtn.transform.localPosition;
			m_kFightBtn.transform.localPosition = new Vector3(kFightBtnPos.x + fOffsetWidth / 2 - 145, kFightBtnPos.y, kFightBtnPos.z);
			m_kBuduiBtn.transform.localPosition = new Vector3(kBuduiBtnPos.x + fOffsetWidth / 2, kBuduiBtnPos.y, kBuduiBtnPos.z);
			// The weapon button is placed 80 units above the troop button's new position, so it
			// follows that button rather than keeping its own offset.
			m_kBtnWeapon.transform.localPosition = m_kBuduiBtn.transform.localPosition + new Vector3 (0, 80, 0);
		}

        // The friend panel starts hidden and is only shown by OnFightClick when CanShowFriend
        // allows it.
        m_kFriendPanel.gameObject.SetActive(false);
        m_kFriendPanel.Init();
        RenderUtility.LoadUITexture(m_battleBg, "Essential/UI/Other/BuZhenBackBg_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, null);
    }

    /// <summary>
    /// Builds the helpers and wires the handlers, shows opponents for PVE-like battles, sets the
    /// combat-power labels, may start a guide, and lays out the config panel for the current mode.
    /// </summary>
    void Start()
	{
        float flOffSet = UIUtility.GetDockOffsetX();
        // For this region the help button, both power labels, the weapon button and the troop
        // button shift left by the dock offset; the fight button stays where it is.
        if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
        {
            m_kBtnHelp.transform.localPosition -= new Vector3(flOffSet, 0, 0);
            m_kLabMyZhanli.transform.localPosition -= new Vector3(flOffSet, 0, 0);
            m_kLabTargetZhanli.transform.localPosition -= new Vector3(flOffSet, 0, 0);
            m_kBtnWeapon.transform.localPosition -= new Vector3(flOffSet, 0, 0);
            m_kBuduiBtn.transform.localPosition -= new Vector3(flOffSet, 0, 0);
        }

        m_bGotStrangerSkill = false;

		// Each helper clones its template item and destroys the template, so these constructors
		// must run only once per screen.
		m_kUI = new UIMyWarriors(m_kWarriorItem);
        m_kUIOpponents = new UIOpponents(m_kOpponentItem);
        m_kUIZhanfa = new UIZhanfa(m_kZhanfaBtns);

		UIEventListener.Get(m_kFightBtn).onClick 	+= OnFightClick;
		UIEventListener.Get(m_kBuduiBtn).onClick 	+= OnBuduiClick;
		UIEventListener.Get(m_kBtnWeapon).onClick 	+= OnWeaponClick;
		UIEventListener.Get(m_kBtnHelp).onClick		+= OnHelp;

        UIEventListener.Get(m_kPanelConfig.m_kBtnSave).onClick      += OnSaveClick;
        UIEventListener.Get(m_kPanelConfig.m_kBtnReset).onClick     += OnResetClick;
        UIEventListener.Get(m_kAutoBtn.gameObject).onClick          += OnAutoClick;
        UIEventListener.Get(m_kSpeedBtn.gameObject).onClick         += OnSpeedClick;
        UIEventListener.Get(m_kPanelConfig.m_kBtnInSave).onClick    += OnBtnInSaveClick;

        // After a friend is chosen in the panel, OnConfirmClick sends the skill request and then
        // calls Fight.
        m_kFriendPanel.SetSelectFriendFunc(OnConfirmClick);

        MessageHelper.AddListener<int>(MessageName.MN_StoryIDChanged, OnStoryChanged);

		// PVE, Challenge and Activity all fill the opponent row from m_nLevel; the battle-result
		// guide is shown only for level 11 and only while that guide is unfinished.
		if(m_eBattleType == EBattleType.EBT_PVE || m_eBattleType == EBattleType.EBT_Challenge)
		{
			ShowPVE(m_nLevel);
            if(m_nLevel == 11 && !PlayerData.Instance().IsGuideFinish(GuideDataIndex.GDI_BattleResult))
            {
                Game.Instance().GetGuide().Show(GuideDataIndex.GDI_BattleResult, this.gameObject);
            }
        }
		else if(m_eBattleType == EBattleType.EBT_Activity)
		{
			ShowPVE(m_nLevel);
		}
        else
        {
            m_kUIOpponents.Hide();
        }

		SetZhanliText();
	
		UIEventListener.Get(m_kBGBtn).onClick += OnBattlePanelClick;

        // The formation guide starts only outside config mode; its finish event re-enables task
        // dialogs in OnGuideFinish2.
        if (!m_bSkillConfigMode && SYSBuduiSystem.GetWarriorCountInTroop() >= 3 && !PlayerData.Instance().IsGuideFinish(GuideDataIndex.GDI_BuZhen))
        {
            Game.Instance().GetGuide().Show(GuideDataIndex.GDI_BuZhen, this.gameObject);
            Game.Instance().GetGuide().m_kFinishGuide += OnGuideFinish2;
        }

        // Config mode hides the fight button, the target power label and the friend panel, and
        // parents the config panel to this screen. Normal mode keeps only the panel's open button,
        // placed under the fight button's x position at y -27.
        if (m_bSkillConfigMode)
        {
            m_kFightBtn.SetActive(false);
            m_kLabTargetZhanli.gameObject.SetActive(false);
            m_kFriendPanel.gameObject.SetActive(false);
            m_kPanelConfig.SetParent(this.gameObject);
            m_kPanelConfig.gameObject.SetActive(true);
        }
        else
        {
            m_kPanelConfig.gameObject.SetActive(true);
            m_kPanelConfig.m_kBtnOpenConfig.transform.localPosition = new Vector3(m_kFightBtn.transform.localPosition.x, -27f, 0);
            m_kPanelConfig.m_kBtnSave.SetActive(false);
            m_kPanelConfig.m_kBtnReset.SetActive(false);
        }

        // The auto and speed buttons show the stored battle settings; a speed of 2 counts as the
        // fast state.
        SCAckBattleSetting kSet = PlayerData.Instance().GetDataObject<SCAckBattleSetting>(DataTypeIndex.DTI_BattleSetting);
        m_kAutoBtn.SetBgActive(kSet.autoBattle);
        m_kSpeedBtn.SetBgActive(kSet.battleSpeed == 2);
    }

    [SerializeField]
    private UITexture m_battleBg;

    //fight btns
    public CP_ButtonControl m_kAutoBtn;
    public CP_ButtonControl m_kSpeedBtn;

    /// <summary>
    /// Toggles between speeds 1 and 2. Any stored value other than 1 becomes 1. The cached setting
    /// object is changed and then passed to UpdateBattleSetting.
    /// </summary>
    void OnSpeedClick(GameObject go)
    {
        SCAckBattleSetting kSet = PlayerData.Instance().GetDataObject<SCAckBattleSetting>(DataTypeIndex.DTI_BattleSetting);
        kSet.battleSpeed = kSet.battleSpeed == 1 ? 2 : 1;
        PlayerData.Instance().UpdateBattleSetting(kSet.autoBattle, kSet.battleSpeed);
        m_kSpeedBtn.SetBgActive(2 == kSet.battleSpeed);
    }

    /// <summary>
    /// Flips auto battle on the cached setting object, stores it through UpdateBattleSetting, and
    /// updates the button background to match.
    /// </summary>
    void OnAutoClick(GameObject go)
    {
        SCAckBattleSetting kSet = PlayerData.Instance().GetDataObject<SCAckBattleSetting>(DataTypeIndex.DTI_BattleSetting);
        kSet.autoBattle = !kSet.autoBattle;
        PlayerData.Instance().UpdateBattleSetting(kSet.autoBattle, kSet.battleSpeed);
        m_kAutoBtn.SetBgActive(kSet.autoBattle);
    }


    /// <summary>
    /// Shows the click-fight guide when the story id reaches 64 and that guide is not finished yet.
    /// </summary>
    void OnStoryChanged(int nCurId)
    {
        if (nCurId == 64 && !PlayerData.Instance().IsGuideFinish(GuideDataIndex.GDI_ClickFight))
        {
            Game.Instance().GetGuide().Show(GuideDataIndex.GDI_ClickFight, this.gameObject);
        }
    }

    /// <summary>
    /// Unsubscribes itself first, so it runs once per guide subscription.
    /// </summary>
    void OnGuideFinish2()
    {
        Game.Instance().GetGuide().m_kFinishGuide -= OnGuideFinish2;
        //任务完成了
        SYSTaskSystem.Instance().SetCheckDialog(true);
    }

    void OnEnable()
    {
        playAudio();
    }

	void OnDisable()
	{
		stopAudio();
	}

	/// <summary>
	/// Removes the tactic and story listeners and turns task dialogs back on, undoing what Awake
	/// and Start set up.
	/// </summary>
	void OnDestroy()
	{
		if(null != m_kUIZhanfa)
		{
			m_kUIZhanfa.RemoveEvent();
		}

		m_kUI = null;
		m_kUIOpponents = null;
		m_kUIZhanfa = null;
		m_fFightClickTime = 0f;

        SYSTaskSystem.Instance().SetCheckDialog(true);

        MessageHelper.RemoveListener<int>(MessageName.MN_StoryIDChanged, OnStoryChanged);
    }

	/// <summary>
	/// While the main UI is open its scene music is stopped and the formation music plays in a
	/// loop; stopAudio reverses this on disable.
	/// </summary>
	void playAudio()
	{

		if (Singleton<UIManager>.Instance().IsUIOpened(FULLSCREENUI.UI_MAIN))
		{
			AudioPlayer.Instance().Stop(AUDIO_TYPE.AT_SCENE_BGM);
		}

		AudioPlayer.Instance().Play(AUDIO_TYPE.AT_UI_BGM, "UIBuzhen/buzhenMusic", true);
	}

	/// <summary>
	/// Resumes scene music only when the main UI is open, then releases the formation track in
	/// every case.
	/// </summary>
	void stopAudio()
	{

		if (Singleton<UIManager>.Instance().IsUIOpened(FULLSCREENUI.UI_MAIN))
		{
			AudioPlayer.Instance().Resume(AUDIO_TYPE.AT_SCENE_BGM);
		}

		AudioPlayer.Instance().Release("UIBuzhen/buzhenMusic");
	}

	/// <summary>
	/// Polls the troop dirty flag rather than listening for an event; a change refreshes all five
	/// warrior items and both power labels. The starting value of -2 makes the first frame refresh
	/// unless the data flag happens to equal -2.
	/// </summary>
	void Update()
	{
		// After the refresh, broadcasting index -1 makes UIZhanfa hide every tactic button; with
		// -1 the military type argument is not used.
		if(m_nTroopsDirtyFlag != PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Troops))
		{
			m_kUI.RefreshUI();
			SetZhanliText();
            m_nTroopsDirtyFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Troops);

			//强制刷新自己的兵法
			MessageHelper.Broadcast<int, EMiliType>(MessageName.MN_BuZhenObjClick, -1, EMiliType.MT_QiBing);
		}

		m_kUI.Update();

        // Runs every frame but only adds items when the stranger-skill dirty flag changes after
        // the request has been sent.
        RefreshStrangerList();
	}

	/// <summary>
	/// Adds every non-null entry of the stranger list to the friend panel and then repositions its
	/// grid. A missing list or missing inner list returns after the flag has already been updated,
	/// so the same change is not tried again.
	/// </summary>
	void RefreshStrangerList()
    {
        int nListFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_StrangerSkill);
        // Keeping the flag in step before the request means data that arrived earlier is never
        // treated as a change.
        if (!m_bGotStrangerSkill)
        {
            m_nStrangerListDirtyFlag = nListFlag;
        }

        if (nListFlag != m_nStrangerListDirtyFlag)
        {
            m_nStrangerListDirtyFlag = nListFlag;

            FriendReqList kList = PlayerData.Instance().GetDataObject<FriendReqList>(DataTypeIndex.DTI_StrangerSkill);

            if (kList == null)
            {
                return;
            }

            if (kList.kFriendReqList == null)
            {
                return;
            }

            int nLen = kList.kFriendReqList.Count;
            for (int i = 0; i < nLen; i++)
            {
                if (kList.kFriendReqList[i] == null)
                {
                    continue;
                }
                m_kFriendPanel.AddItem(kList.kFriendReqList[i]);
            }

            // Items are added even when there is no grid; only the Reposition step is skipped.
            if (m_kFriendPanel.m_kGirdBase == null)
            {
                return;
            }
            UIGrid kGrid = m_kFriendPanel.m_kGirdBase.GetComponent<UIGrid>();

            if (kGrid != null)
            {
                kGrid.Reposition();
            }
        }
    }

	void LateUpdate()
    {
        restrictBattlePanelMove();
    }

	public void ShowPVE(int nLevel)
	{
		m_kUIOpponents.ShowPVE(nLevel);
	}

    /// <summary>
    /// Opens the troop UI and initialises it with the value 1.
    /// </summary>
    public void OnBuduiClick(GameObject go)
    {
        GameObject kUIBudui = Singleton<UIManager>.Instance().ShowBuduiUI();
        UIBudui budui = kUIBudui.GetComponent<UIBudui>();
        budui.Init(1);
    }

    /// <summary>
    /// The weapon screen opens only if at least one magic weapon exists; otherwise a notice is
    /// shown. The dictionary values are copied into a list just to count them.
    /// </summary>
    public void OnWeaponClick(GameObject go)
    {
		List<MagicWeapon> kMagicWeapons = new List<MagicWeapon>();
		kMagicWeapons.AddRange(Singleton<SYSMagicWeapon>.Instance().GetMagicWeaponList().Values);
		if (kMagicWeapons.Count > 0)
		{
        	Singleton<UIManager>.Instance().ShowWeaponUI();
		}
		else
		{
			SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_Weapon_NoWeapon);
		}
    }
	
	/// <summary>
	/// True for PVE and Challenge, and for Activity unless the current activity is missing or is
	/// the yellow battle type. Every other battle type returns false, which makes OnFightClick go
	/// straight to Fight.
	/// </summary>
	bool CanShowFriend()
	{
        bool bRet = false;
        if (m_eBattleType == EBattleType.EBT_PVE || m_eBattleType == EBattleType.EBT_Challenge)
        {
            bRet = true;
        }
        else if (m_eBattleType == EBattleType.EBT_Activity)
        {
            int nActivityID = Singleton<SYSActivitySystem>.Instance().GetCurrentActivityID();
            SYSAcivityBase pkAct = Singleton<SYSActivitySystem>.Instance().GetAcivity(nActivityID);
            if (null != pkAct && pkAct.m_iAcivityType != (int)EActivityType.EAT_YellowBattle) //黄巾不能求技能
            {
                bRet = true;
            }
        }
        return bRet;
    }

    /// <summary>
    /// Entry for the fight button: it checks card space, then either fights at once or opens the
    /// friend panel, whose confirm callback calls Fight.
    /// </summary>
    public void OnFightClick(GameObject go)
	{
        if (m_eBattleType == EBattleType.EBT_PVE || m_eBattleType == EBattleType.EBT_Challenge)
		{
			// PVE and Challenge fights are refused once the card count reaches MAX_CARD_COUNT -
			// 50.
			if (Singleton<SYSCardSystem>.Instance().GetAllCardGuid().Count >= SYSCardSystem.MAX_CARD_COUNT - 50)
			{
				Singleton<UIManager>.Instance().ShowMessageUI(ConstString.CardCopiesFull);
				return;
			}
		}

        if (!CanShowFriend())
        {
            Fight();
            return;
        }

        // The stranger list is requested once per screen; its reply is picked up by
        // RefreshStrangerList through the dirty flag.
        if (!m_bGotStrangerSkill)
        {
            GameEvent stevent = new GameEvent();
            stevent.eventtype = 460;
            Game.Instance().GetNetMsgSender().Send(stevent, ProtocolType.CS_STRANGER_SKILL);
            m_bGotStrangerSkill = true;
        }
        
      	m_kFriendPanel.gameObject.SetActive(true);
        
    }

    /// <summary>
    /// A player id of 0 means no helper was chosen: no skill request is sent and the last battle
    /// friend is stored as 0. Fight runs in both cases.
    /// </summary>
    public void OnConfirmClick(int iPlayerID)
    {
        if (iPlayerID != 0)
        {
            GameEvent stevent = new GameEvent();
            stevent.eventtype = 462;
            stevent.intparam = new List<int>();
            stevent.intparam.Add(iPlayerID);
            Game.Instance().GetNetMsgSender().Send(stevent, ProtocolType.CS_FRIEND_REQ_SKILL);
            Singleton<SYSFriendSystem>.Instance().SetLastBattleFriendID(iPlayerID);
        }
        else
        {
            Singleton<SYSFriendSystem>.Instance().SetLastBattleFriendID(0);
        }
        Fight();
    }
    /// <summary>
    /// Throttles repeated starts, saves troop positions and sends the start request for the current
    /// battle type. With presses at t = 10, 14 and 17, the first passes and raises the gap to 6,
    /// the second is dropped (4 &lt; 6), and the third passes and raises it to 12. Later accepted
    /// calls raise it to 24, then 48, then set it to 30.
    /// </summary>
    void Fight()
    {
        // Mathf.Abs makes the test hold even if Time.time is earlier than the stored click time.
        if (!Mathf.Approximately(m_fFightClickTime, 0f) && Mathf.Abs(m_fFightClickTime - Time.time) < m_fReClickTimeInterval)
        {
            return;
        }

        m_fFightClickTime = Time.time;

        if (m_fReClickTimeInterval < 30f)
        {
            m_fReClickTimeInterval += m_fReClickTimeInterval;
        }
        else
        {
            m_fReClickTimeInterval = 30f;
        }
        // Positions are saved and sent before any battle request, so the server receives the
        // formation first.
        m_kUI.SaveTroopsPosition();
        if (m_eBattleType == EBattleType.EBT_PVE || m_eBattleType == EBattleType.EBT_Challenge)
        {
            CSBattle kBat = new CSBattle();
            kBat.prototype = (int)EPROTOCOL.PRO_BATTLE;
            kBat.battleType = (int)m_eBattleType;
            kBat.battleValue = m_nLevel;

            // Analytics level type by id range: 1500 is advanced, 2500 is challenge, and ids of
            // 3000 or more are logged as normal, the same as ids below 1000. Energy is logged as 5
            // for every start.
            OSSLog.Level.ELevelType type;
            if (m_nLevel < 1000)
            {
                type = OSSLog.Level.ELevelType.normal;
            }
            else if (m_nLevel < 2000)
            {
                type = OSSLog.Level.ELevelType.advanced;
            }
            else if (m_nLevel < 3000)
            {
                type = OSSLog.Level.ELevelType.challenge;
            }
            else
            {
                type = OSSLog.Level.ELevelType.normal;
            }
            
            OSSLog.Level.Start(type, m_nLevel);
            OSSLog.Level.EnergyConssume(type, 5);

            // For Challenge, the change-index request is sent before the battle request.
            if (m_eBattleType == EBattleType.EBT_Challenge)
            {
                SYSChallengeSystem.Instance().SendChangeIndexRequest();
            }

            Game.Instance().GetNetMsgSender().Send(kBat, ProtocolType.CS_BATTLE);
        }
		else if(m_eBattleType == EBattleType.EBT_PVP)
		{
            // PVP does not send a packet here; it broadcasts MN_StartPlunderPVP for a listener to
            // start the plunder.
            MessageHelper.Broadcast(MessageName.MN_StartPlunderPVP);


            OSSLog.Fengdi.Rob();
        }
        else if (m_eBattleType == EBattleType.EBT_Activity)
        {
            // The activity event's parameters depend on the activity's CSV type. The yellow battle
            // type sends its own fight request and clears its battle info, and then this event is
            // still sent with an empty parameter list.
            GameEvent kEvent = new GameEvent();
            kEvent.intparam = new List<int>();
            //activity instance id
            int nActId = Singleton<SYSActivitySystem>.Instance().GetCurrentActivityID();
            CSVActivity.Item kData = CSVActivity.Instance().GetItem(nActId);
            // An unknown activity id returns here, after the click time and troop positions have
            // already been updated.
            if (kData == null)
            {
                return;
            }
            if (kData.nType == (int)EActivityType.EAT_GoldCard)
            {
                kEvent.intparam.Add(nActId);
                kEvent.intparam.Add((int)EYellowType.YT_START);
            }
            else if (kData.nType == (int)EActivityType.EAT_Challenge)
            {
                kEvent.intparam.Add(nActId);
                kEvent.intparam.Add((int)ERedType.RT_START);
            }
            else if (kData.nType == (int)EActivityType.EAT_YellowBattle)
            {
                SYSActivityYellowBattle activity = (SYSActivityYellowBattle)Singleton<SYSActivitySystem>.Instance().GetAcivity(nActId);
                activity.SendFightReq();
                activity.ClearBattleInfo();
            }
            Game.Instance().GetNetMsgSender().Send(kEvent, ProtocolType.CS_ACTIVITY_EVENT);
        }
        else if (m_eBattleType == EBattleType.EBT_Arena_PVP || m_eBattleType == EBattleType.EBT_Arena_PVE)
        {
            // Both arena types start through the game event system and not through a direct
            // packet.
            Singleton<SYSEventSystem>.Instance().SendGameEvent(EventID.EID_ARENA_BATTLE_BEGIN, 0);
        }
        else if (m_eBattleType == EBattleType.EBT_Casual_Fight)
        {
            // Event type 1 with the target id as the only int parameter.
            GameEvent kEvent = new GameEvent();
            kEvent.eventtype = 1;
            kEvent.intparam = new List<int>();
            kEvent.intparam.Add((int)m_uiTargetPlayerID);

            Game.Instance().GetNetMsgSender().Send(kEvent, ProtocolType.CS_CASUAL_FIGHT);
        }

        // Hands the wait-for-reply screen state to SYSMsgWaitSystem with fixed arguments. The
        // start sound then plays.
        Singleton<SYSMsgWaitSystem>.Instance().DisableScreenWaitForMsg(803, 0.5f, 5f);

        AudioPlayer.Instance().Play(AUDIO_TYPE.AT_UI_WIDGET, "Common/ceremony");
	}
	                                                   
	/// <summary>
	/// A click on the empty battle area hides the tactic buttons through the same -1 broadcast that
	/// Update uses.
	/// </summary>
	void OnBattlePanelClick(GameObject kGo)
	{
		//强制刷新自己的兵法
		MessageHelper.Broadcast<int, EMiliType>(MessageName.MN_BuZhenObjClick, -1, EMiliType.MT_QiBing);
	}

    /// <summary>
    /// Runs in LateUpdate so that it acts after the frame's drag. It clamps the panel to x in
    /// [-352, 358] and y in [-353, 278]; for example, (400, -400) becomes (358, -353).
    /// </summary>
    void restrictBattlePanelMove()
    {
        Vector3 kPos = m_kBGBtn.transform.localPosition;

        kPos.x = Mathf.Min(kPos.x, 358.0f);
        kPos.y = Mathf.Min(kPos.y, 278.0f);

        kPos.x = Mathf.Max(kPos.x, -352.0f);
        kPos.y = Mathf.Max(kPos.y, -353.0f);

        m_kBGBtn.transform.localPosition = kPos;        
    }

	/// <summary>
	/// Holds the player's five draggable warrior items. Update, SaveTroopsPosition and
	/// IsWarriorsMoved all work on this fixed set.
	/// </summary>
	public class UIMyWarriors
	{
		const int ms_maxWarriors = 5;
		UIBuzhenWarriorItem[] m_kUIWarriors = new UIBuzhenWarriorItem[ms_maxWarriors];

		public Matrix4x4 m_kMatUI2Cell;
		public Matrix4x4 m_kMatUI2CellInv;

		public UIMyWarriors(GameObject kItem)
		{
			cloneWarriors(kItem);
		}

		/// <summary>
		/// Clones the template five times under the template's parent, gives each clone its slot
		/// index and a back-reference to this helper, and then destroys the template.
		/// </summary>
		void cloneWarriors(GameObject kItem)
		{
			for(int i = 0; i < ms_maxWarriors; i++)
			{
				GameObject kGo = NGUITools.AddChild(kItem.transform.parent.gameObject, kItem);
				m_kUIWarriors[i] = kGo.GetComponent<UIBuzhenWarriorItem>();
				m_kUIWarriors[i].Init(i);
				m_kUIWarriors[i].m_kParentScript = this;
			}

			Object.Destroy(kItem);
		}

		/// <summary>
		/// Refreshes every slot and resets its icon depth to 100.
		/// </summary>
		public void RefreshUI()
		{
			foreach(UIBuzhenWarriorItem kItem in m_kUIWarriors)
			{
				kItem.RefreshUI();
				kItem.SetIconDepth(100);
			}
		}

		public void Reset()
		{
			foreach(UIBuzhenWarriorItem kItem in m_kUIWarriors)
			{
                kItem.Reset();
			}
		}

		public void Update()
        {
            
        }

        /// <summary>
        /// Writes each slot's relative position into the array through a ref local, lets the item
        /// store its own position, and sends all five to SYSBuduiSystem. The loop bound 5 must
        /// match ms_maxWarriors.
        /// </summary>
        public void SaveTroopsPosition()
        {
            Vector2[] afTroopPos = new Vector2[5];
            for (int i = 0; i < 5; ++i)
            {
                ref Vector2 fTroopPos = ref afTroopPos[i];
                fTroopPos = m_kUIWarriors[i].GetRelativePos();

                m_kUIWarriors[i].SavePostion();
            }
            SYSBuduiSystem.SaveAndSend_TroopsBuzhenInfo(afTroopPos);
        }

        /// <summary>
        /// True as soon as any slot reports a move; used to decide whether to ask before leaving
        /// and which save message to show.
        /// </summary>
        public bool IsWarriorsMoved()
        {
            foreach (UIBuzhenWarriorItem kItem in m_kUIWarriors)
            {
                if (kItem.IsMoved())
                {
                    return true;
                }
            }
            return false;
        }
	}

	/// <summary>
	/// Holds the five enemy slots, cloned from the template the same way as UIMyWarriors but
	/// without a back-reference.
	/// </summary>
	public class UIOpponents
	{
		const int ms_maxWarriors = 5;
		UIBuzhenOpponentItem[] m_kUIWarriors = new UIBuzhenOpponentItem[ms_maxWarriors];
		Vector3 m_kBuzhenAreaLeftTop;
		Vector3 m_kBuzhenAreaRightBottom;

		public UIOpponents(GameObject kItem)
		{
			cloneWarriors(kItem);
		}

		void cloneWarriors(GameObject kItem)
		{
			for(int i = 0; i < ms_maxWarriors; i++)
			{
				GameObject kGo = NGUITools.AddChild(kItem.transform.parent.gameObject, kItem); 
				m_kUIWarriors[i] = kGo.GetComponent<UIBuzhenOpponentItem>();
				m_kUIWarriors[i].Init(i);
			}

			Object.Destroy(kItem);

		}

		public void ShowPVE(int nLevel)
		{
			foreach(UIBuzhenOpponentItem kItem in m_kUIWarriors)
			{
				kItem.ShowPVE(nLevel);
			}
		}

		/// <summary>
		/// Null slots are skipped when hiding, so Hide still works if a clone lacks the component.
		/// </summary>
		public void Hide()
		{
			foreach(UIBuzhenOpponentItem kItem in m_kUIWarriors)
			{
                if(kItem!= null)
				    kItem.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Shows the tactic buttons that fit the clicked unit's military type and broadcasts the chosen
	/// tactic index. Visibility is driven only by MN_BuZhenObjClick messages.
	/// </summary>
	public class UIZhanfa
	{
		GameObject[] m_kZhanfaBtns;
		UISprite[] m_kSprites = new UISprite[4];
		UILabel[] m_kZhanfaName = new UILabel[4];

		/// <summary>
		/// Each button must have children named "Sprite" and "Label". All buttons start hidden
		/// until a unit is clicked.
		/// </summary>
		public UIZhanfa(GameObject[] kZhanfaBtns)
		{
			m_kZhanfaBtns = kZhanfaBtns;

			for(int i = 0; i < kZhanfaBtns.Length; i++)
			{
				m_kSprites[i] = m_kZhanfaBtns[i].transform.FindChild("Sprite").gameObject.GetComponent<UISprite>();
				m_kZhanfaName[i] = m_kZhanfaBtns[i].transform.FindChild("Label").gameObject.GetComponent<UILabel>();

				UIEventListener.Get(m_kZhanfaBtns[i]).onClick += OnBtnClick;
			}

			AddEvent();

			hideAllBtns();
		}

		public void AddEvent()
		{
			MessageHelper.AddListener<int, EMiliType>(MessageName.MN_BuZhenObjClick, OnMSGBuZhenObjClick);
		}

		public void RemoveEvent()
		{
			MessageHelper.RemoveListener<int, EMiliType>(MessageName.MN_BuZhenObjClick, OnMSGBuZhenObjClick);
		}

		/// <summary>
		/// Any index other than -1 means a unit was clicked and shows its type's buttons; -1 hides
		/// them all.
		/// </summary>
		void OnMSGBuZhenObjClick(int nIndex, EMiliType eType)
		{
			if(-1 != nIndex)
			{
				showZhanfaBtns(eType);
			}
			else
			{
				hideAllBtns();
			}
			
		}

		/// <summary>
		/// Everything is hidden first, so types without a case leave no buttons shown.
		/// </summary>
		void showZhanfaBtns(EMiliType eType)
		{
			for(int i = 0; i < m_kZhanfaBtns.Length; i++)
			{
				m_kZhanfaBtns[i].SetActive(false);
			}

			switch(eType)
			{
				case EMiliType.MT_GongBing:
				{
					showGong();
				}
				break;
				
				case EMiliType.MT_QiangBing:
				{
					showQiang();
				}
				break;
				
				case EMiliType.MT_QiBing:
				{
					showQi();
				}
				break;
			}
		}

		void hideAllBtns()
		{
			for(int i = 0; i < m_kZhanfaBtns.Length; i++)
			{
				m_kZhanfaBtns[i].SetActive(false);
			}
		}

		/// <summary>
		/// Archers use two buttons, both gated by operation 3, with names from CSVZhanfa rows 2 and
		/// 3.
		/// </summary>
		void showGong()
		{
			for(int i = 0; i < 2; i++)
			{
				m_kSprites[i].spriteName = "zhanfa_gong_" + (i + 1).ToString();
			}

			m_kZhanfaBtns[0].SetActive(TechSystem.IsOperationOpen(EMiliType.MT_GongBing, 3));
			m_kZhanfaBtns[1].SetActive(TechSystem.IsOperationOpen(EMiliType.MT_GongBing, 3));

			m_kZhanfaName[0].text = CSVZhanfa.Instance().GetItem(2).strOpName;
			m_kZhanfaName[1].text = CSVZhanfa.Instance().GetItem(3).strOpName;
		}

		/// <summary>
		/// Spearmen use two buttons, both gated by operation 1, with names from rows 0 and 1.
		/// </summary>
		void showQiang()
		{
			for(int i = 0; i < 2; i++)
			{
				m_kSprites[i].spriteName = "zhanfa_qiang_" + (i + 1).ToString();
			}

			m_kZhanfaBtns[0].SetActive(TechSystem.IsOperationOpen(EMiliType.MT_QiangBing, 1));
			m_kZhanfaBtns[1].SetActive(TechSystem.IsOperationOpen(EMiliType.MT_QiangBing, 1));
			
			m_kZhanfaName[0].text = CSVZhanfa.Instance().GetItem(0).strOpName;
			m_kZhanfaName[1].text = CSVZhanfa.Instance().GetItem(1).strOpName;
		}

		/// <summary>
		/// Cavalry uses all four buttons, gated by operations 5, 5, 6 and 7, with names from rows 4
		/// to 7.
		/// </summary>
		void showQi()
		{
			for(int i = 0; i < 4; i++)
			{
				m_kSprites[i].spriteName = "zhanfa_qi_" + (i + 1).ToString();
			}

			m_kZhanfaBtns[0].SetActive(TechSystem.IsOperationOpen(EMiliType.MT_QiBing, 5));
			m_kZhanfaBtns[1].SetActive(TechSystem.IsOperationOpen(EMiliType.MT_QiBing, 5));
			m_kZhanfaBtns[2].SetActive(TechSystem.IsOperationOpen(EMiliType.MT_QiBing, 6));
			m_kZhanfaBtns[3].SetActive(TechSystem.IsOperationOpen(EMiliType.MT_QiBing, 7));

			m_kZhanfaName[0].text = CSVZhanfa.Instance().GetItem(4).strOpName;
			m_kZhanfaName[1].text = CSVZhanfa.Instance().GetItem(5).strOpName;
			m_kZhanfaName[2].text = CSVZhanfa.Instance().GetItem(6).strOpName;
			m_kZhanfaName[3].text = CSVZhanfa.Instance().GetItem(7).strOpName;
		}

		/// <summary>
		/// Finds the clicked button's slot and broadcasts it as the selected tactic. A button not
		/// in the array falls back to index 0.
		/// </summary>
		void OnBtnClick(GameObject kGo)
		{
			int nIndex = 0;

			for(int i = 0; i < 4; i++)
			{
				if(kGo == m_kZhanfaBtns[i])
				{
					nIndex = i;
				}
			}

            AudioPlayer.Instance().Play(AUDIO_TYPE.AT_UI_WIDGET, "battlefield/soldire/spare_move", false);
			
			MessageHelper.Broadcast<int>(MessageName.MN_ZhanfaSelect, nIndex);
		}
	}

    /// <summary>
    /// Writes the player's total power, then the target's. For level-based battles each listed
    /// warrior adds (int)(force + intelligence + troops) * 2: values 10.5, 20.2 and 30.1 sum to
    /// 60.8, which truncates to 60 and becomes 120. Missing warrior rows add nothing.
    /// </summary>
    private void SetZhanliText()
    {
        int troopCombat = 0;
        m_kLabMyZhanli.text = ConstString.UI_BUZHEN_MyZhanli + "[fedc6f]" + SYSBuduiSystem.GetTotalBattleWarriorZhanli().ToString();
        // A missing level row returns after the player's label is set, leaving the target label
        // with its old text.
        if (m_eBattleType == EBattleType.EBT_PVE || m_eBattleType == EBattleType.EBT_Activity || m_eBattleType == EBattleType.EBT_Challenge)
        {
            CSVLevel.Item kLevelData = CSVLevel.Instance().GetItem(m_nLevel);
            if (kLevelData == null)
            {
                return;
            }
            int nWarriorID = kLevelData.nWarrior0;

            CSVLevelWarriors.Item kLWData = CSVLevelWarriors.Instance().GetItem(nWarriorID);
            if (kLWData != null)
            {
                troopCombat += (int)(kLWData.fForce + kLWData.fIntelligence + kLWData.fTroops) * 2;
            }

            nWarriorID = kLevelData.nWarrior1;
            kLWData = CSVLevelWarriors.Instance().GetItem(nWarriorID);
            if (kLWData != null)
            {
                troopCombat += (int)(kLWData.fForce + kLWData.fIntelligence + kLWData.fTroops) * 2;
            }

            nWarriorID = kLevelData.nWarrior2;
            kLWData = CSVLevelWarriors.Instance().GetItem(nWarriorID);
            if (kLWData != null)
            {
                troopCombat += (int)(kLWData.fForce + kLWData.fIntelligence + kLWData.fTroops) * 2;
            }

            nWarriorID = kLevelData.nWarrior3;
            kLWData = CSVLevelWarriors.Instance().GetItem(nWarriorID);
            if (kLWData != null)
            {
                troopCombat += (int)(kLWData.fForce + kLWData.fIntelligence + kLWData.fTroops) * 2;
            }

            nWarriorID = kLevelData.nWarrior4;
            kLWData = CSVLevelWarriors.Instance().GetItem(nWarriorID);
            if (kLWData != null)
            {
                troopCombat += (int)(kLWData.fForce + kLWData.fIntelligence + kLWData.fTroops) * 2;
            }
        }
        else if (m_eBattleType == EBattleType.EBT_Arena_PVP)
        {
            // Arena PVP takes the opponent's power straight from the stored battle info; if that
            // info is missing, 0 is shown.
            ArenaBattleInfo battleInfo = PlayerData.Instance().GetDataObject<ArenaBattleInfo>(DataTypeIndex.DTI_ArenaBattleInfo);
            if (battleInfo != null)
            {
                troopCombat = battleInfo.iZhanli;
            }
           
        }
        else if (m_eBattleType == EBattleType.EBT_Arena_PVE)
        {
            // Arena PVE uses the battle info's parameter as the level id and sums its warriors in
            // the same way as PVE.
            ArenaBattleInfo battleInfo = PlayerData.Instance().GetDataObject<ArenaBattleInfo>(DataTypeIndex.DTI_ArenaBattleInfo);
            if (battleInfo == null)
            {
                return;
            }
            CSVLevel.Item kLevelData = CSVLevel.Instance().GetItem(battleInfo.iParam);
            if (kLevelData == null)
            {
                return;
            }
            int nWarriorID = kLevelData.nWarrior0;

            CSVLevelWarriors.Item kLWData = CSVLevelWarriors.Instance().GetItem(nWarriorID);
            if (kLWData != null)
            {
                troopCombat += (int)(kLWData.fForce + kLWData.fIntelligence + kLWData.fTroops) * 2;
            }

            nWarriorID = kLevelData.nWarrior1;
            kLWData = CSVLevelWarriors.Instance().GetItem(nWarriorID);
            if (kLWData != null)
            {
                troopCombat += (int)(kLWData.fForce + kLWData.fIntelligence + kLWData.fTroops) * 2;
            }

            nWarriorID = kLevelData.nWarrior2;
            kLWData = CSVLevelWarriors.Instance().GetItem(nWarriorID);
            if (kLWData != null)
            {
                troopCombat += (int)(kLWData.fForce + kLWData.fIntelligence + kLWData.fTroops) * 2;
            }

            nWarriorID = kLevelData.nWarrior3;
            kLWData = CSVLevelWarriors.Instance().GetItem(nWarriorID);
            if (kLWData != null)
            {
                troopCombat += (int)(kLWData.fForce + kLWData.fIntelligence + kLWData.fTroops) * 2;
            }

            nWarriorID = kLevelData.nWarrior4;
            kLWData = CSVLevelWarriors.Instance().GetItem(nWarriorID);
            if (kLWData != null)
            {
                troopCombat += (int)(kLWData.fForce + kLWData.fIntelligence + kLWData.fTroops) * 2;
            }
        }
        else if (m_eBattleType == EBattleType.EBT_Casual_Fight)
        {
            // Casual fights read the remote player's cached value and show 0 when no info is
            // cached.
            SYSRemotePlayerSystem.RemotePlayerDetailedInfo info = Singleton<SYSRemotePlayerSystem>.Instance().GetRemotePlayerDetailedInfo(m_uiTargetPlayerID);
            if (info != null)
            {
                troopCombat = (int)info.m_iZhanValue;
            }
            else
            {
                troopCombat = 0;
            }
        }
        else
        {
            // The PVP branch covers every remaining type. It uses the same truncate-then-double
            // rule on the stored opponent totals and returns without setting the label when no PVP
            // info exists.
            SCPvPInfo battleInfo = PlayerData.Instance().GetDataObject<SCPvPInfo>(DataTypeIndex.DTI_PVP);
            if (battleInfo == null)
            {
                return;
            }

            troopCombat = (int)(battleInfo.force + battleInfo.intelligence + battleInfo.troops) * 2;
        }

        m_kLabTargetZhanli.text = ConstString.UI_BUZHEN_TargetZhanli + "[fedc6f]" + troopCombat.ToString();
    }

	//退出之前有弹框
	public void SetExitConfirm(bool bExitConfirm)
	{
		m_bExitConfirm = bExitConfirm;
	}
	/// <summary>
	/// Handles leaving the screen. With exit confirm set, it asks first using a message that
	/// depends on the battle type. Otherwise an open config panel is closed before the screen is.
	/// In config mode, unsaved moves or changes trigger a confirm dialog.
	/// </summary>
	void OnTitleReturn()
	{
		//可能不需要弹框，按返回可以退出界面
		if(m_bExitConfirm)
		{
			// Battle types other than arena and activity leave the confirm text empty.
			string strContent = string.Empty;

			switch(m_eBattleType)
			{
				case EBattleType.EBT_Arena_PVE:
				case EBattleType.EBT_Arena_PVP:
				{
					strContent = ConstString.ArenaExitNotice;
				}
				break;

				case EBattleType.EBT_Activity:
				{
					int nActivityID = Singleton<SYSActivitySystem>.Instance().GetCurrentActivityID();
					SYSAcivityBase pkAct = Singleton<SYSActivitySystem>.Instance().GetAcivity(nActivityID);
					if(pkAct != null && pkAct.m_iAcivityType == (int)EActivityType.EAT_YellowBattle)
					{
						strContent = ConstString.FatigueDeductedAlready;
					}
					else
					{
                        strContent = ConstString.MilitaryOrdersDeductedAlready;
                    }
					
				}
				break;
			}
			
			// Only confirming the dialog runs close(); cancelling keeps the screen open.
			GameObject kConfirm = Singleton<UIManager>.Instance().ShowConfirmAskUI(strContent);
			UIMessageBoxConfirm confirm = kConfirm.GetComponent<UIMessageBoxConfirm>();
			confirm.m_eventOnConfirm += close;
		}
        else if (m_bSkillConfigMode)
        {
            //如果面板开看则关闭，如果没开，且有camp变化则提示下
            if (m_kPanelConfig.IsOpen())
            {
                // In config mode, closing the panel brings back its save and reset buttons; in
                // normal mode (below) they are hidden and the fight button is shown again.
                m_kPanelConfig.close();
                m_kPanelConfig.m_kBtnOpenConfig.SetActive(true);
                m_kPanelConfig.m_kBtnSave.SetActive(true);
                m_kPanelConfig.m_kBtnReset.SetActive(true);
            }
            else if (m_kUI.IsWarriorsMoved() || m_kPanelConfig.IsChanged())
            {
                GameObject kConfirm = Singleton<UIManager>.Instance().ShowConfirmAskUI(ConstString.SkillConfigQuitConfirm);
                UIMessageBoxConfirm confirm = kConfirm.GetComponent<UIMessageBoxConfirm>();
                confirm.m_eventOnConfirm += close;
            }
            else
            {
                close();
            }
        }
        else if (!m_bSkillConfigMode)
        {
            if (m_kPanelConfig.IsOpen())
            {
                m_kPanelConfig.close();
                m_kPanelConfig.m_kBtnOpenConfig.SetActive(true);
                m_kPanelConfig.m_kBtnSave.SetActive(false);
                m_kPanelConfig.m_kBtnReset.SetActive(false);
                m_kFightBtn.SetActive(true);
            }
            else
            {
                close();
            }
        }
        else
        {
            close();
        }
	
	}

	/// <summary>
	/// Closes the screen, then tells the arena that the battle ended, or for the yellow battle
	/// clears its info and sends the drop request.
	/// </summary>
	void close()
	{
        Singleton<UIManager>.Instance().CloseBuzhenUI();

        if (m_eBattleType == EBattleType.EBT_Arena_PVE || m_eBattleType == EBattleType.EBT_Arena_PVP)
        {
            Singleton<SYSEventSystem>.Instance().SendGameEvent(EventID.EID_ARENA_BATTLE_END, 0);
        }
        else if (m_eBattleType == EBattleType.EBT_Activity)
        {
            int nActivityID = Singleton<SYSActivitySystem>.Instance().GetCurrentActivityID();
            SYSAcivityBase pkAct = Singleton<SYSActivitySystem>.Instance().GetAcivity(nActivityID);

            if (pkAct != null && pkAct.m_iAcivityType == (int)EActivityType.EAT_YellowBattle)
            {
                SYSActivityYellowBattle activity = (SYSActivityYellowBattle)pkAct;
                activity.ClearBattleInfo();
                activity.SendDropReq();
            }
        }
	}

    /// <summary>
    /// Must be called before Start so that Start builds the config layout.
    /// </summary>
    public void SetConfigMode()
    {
        m_bSkillConfigMode = true;
    }

    public void SavePosition()
    {
        m_kUI.SaveTroopsPosition();
    }

    public void ResetWarriors()
    {
        m_kUI.Reset();
    }

    void OnHelp(GameObject kGo)
	{
		Singleton<UIManager>.Instance().ShowHelpUI(UIHelp.HelpItem.HI_BuZhen);
	}

    /// <summary>
    /// Decides how to close before saving: with changes, the success message closes the screen when
    /// dismissed; without changes, the screen closes at the end of the frame. Cup team battles also
    /// refresh their own info. Positions and the skill config are then saved and the config flags
    /// are sent.
    /// </summary>
    void OnSaveClick(GameObject go)
    {
        if (m_kPanelConfig.IsChanged() || m_kUI.IsWarriorsMoved())
        {
            Singleton<UIManager>.Instance().ShowMessageUI(ConstString.SaveSuccess, CloseUI);
        }
        else
        {
            StartCoroutine(DelayCloseUI());
        }

        if (m_eBattleType == EBattleType.EBT_CupTeam)
        {
            Singleton<SYSTeamBattleSystem>.Instance().UpdateSelfInfo();
        }

        SavePosition();
        m_kPanelConfig.SaveConfig();

        List<int> infoList = m_kPanelConfig.ConfigFlags();

        SYSBuduiSystem.SaveAndSendSkillConfig(m_eBattleType, infoList);

        m_kUI.SaveTroopsPosition();
    }

    /// <summary>
    /// Saves the same data as OnSaveClick without closing. The success message appears only when
    /// something changed.
    /// </summary>
    void OnBtnInSaveClick(GameObject go)
    {
        if (m_kPanelConfig.IsChanged() || m_kUI.IsWarriorsMoved())
        {
            Singleton<UIManager>.Instance().ShowMessageUI(ConstString.SaveSuccess);
        }

        if (m_eBattleType == EBattleType.EBT_CupTeam)
        {
            Singleton<SYSTeamBattleSystem>.Instance().UpdateSelfInfo();
        }

        SavePosition();
        m_kPanelConfig.SaveConfig();

        List<int> infoList = m_kPanelConfig.ConfigFlags();

        SYSBuduiSystem.SaveAndSendSkillConfig(m_eBattleType, infoList);

        m_kUI.SaveTroopsPosition();

        // Only the in-panel save button collapses the panel and toggles the open button; the save
        // and reset buttons are shown again only in config mode.
        if (go == m_kPanelConfig.m_kBtnInSave)
        {
            m_kPanelConfig.m_kPanelHeads.SetActive(false);
            m_kPanelConfig.m_kPanelBG.SetActive(false);
            m_kPanelConfig.m_kCollider.SetActive(false);
            m_kPanelConfig.m_kBtnOpenConfig.SetActive(!m_kPanelConfig.m_kBtnOpenConfig.activeSelf);
            if (m_bSkillConfigMode)
            {
                m_kPanelConfig.m_kBtnSave.SetActive(true);
                m_kPanelConfig.m_kBtnReset.SetActive(true);
            }
            else
            {
                m_kPanelConfig.m_kBtnSave.SetActive(false);
                m_kPanelConfig.m_kBtnReset.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Resets both the warrior slots and the config panel.
    /// </summary>
    void OnResetClick(GameObject go)
    {
        ResetWarriors();
        m_kPanelConfig.Reset();
    }

    void CloseUI()
    {
        Singleton<UIManager>.Instance().CloseBuzhenUI();
    }

    /// <summary>
    /// Waits for the end of the frame so that the rest of OnSaveClick, including the saves, runs
    /// before the screen closes.
    /// </summary>
    IEnumerator DelayCloseUI()
    {
        yield return new WaitForEndOfFrame();
        CloseUI();
    }
}
