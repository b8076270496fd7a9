/*
 * Drives the battle HUD. It builds one portrait button per red-side warrior, up to five, from a
 * template item and tracks which warrior is selected. It shows a skill-cast button whose look
 * depends on whether that warrior has enough morale. Clicks on the own and friend cast buttons
 * broadcast skill requests through MessageHelper, while each warrior item calls back into
 * WarriorBtnClick. It also owns a separately loaded encouragement popup, a pause button that
 * freezes Time.timeScale behind a confirm dialog, auto and speed toggles stored in the player's
 * battle setting, and debug labels that appear only on a LAN connection and refresh once a second.
 */
using UnityEngine;
using System.Collections;
using sanguoprotocol;

public class UIBattlefield : MonoBehaviour 
{
	public GameObject m_kMoraleBarRoot = null;
	public GameObject m_kWarriorsBtnRoot = null;
	private GameObject m_kEncourageRoot = null;
	private UITexture m_kTextureEncourageWarrior;
	private UISprite m_kAddMoraleNum;

	public GameObject m_kSkillCastBtn = null;
	public GameObject m_kSkillFriendCastBtn;
	
	public UISprite m_kSkillCastBtnBG;
	public GameObject m_kSkillCastBtnFx = null;
	public const int Max_Success = 3;
	
	/// <summary>
	/// Slots are filled by _cloneAndInitItems; slots beyond the red side's warrior count stay null,
	/// and each slot's index equals the index passed to that item's SetGlobalIndex.
	/// </summary>
	private UIBattlefieldBtnItem[] m_kUIBtn = new UIBattlefieldBtnItem[MAX_BUTTONS];
	/// <summary>
	/// Template button, cloned once per warrior and then destroyed in _cloneAndInitItems, so it
	/// cannot be used after Start.
	/// </summary>
	public GameObject m_kItem = null;
	public UIPortraitById m_kFriendHead;
	
	/// <summary>
	/// Index of the warrior whose cast button is shown, or -1 when none is selected; every warrior
	/// item reads it each frame to expand or collapse its skill panel.
	/// </summary>
	public int m_nSelectedWarrior = -1;
	private const int MAX_BUTTONS = 5;
	
	// debug
	private bool m_bRecordSkillBtnStatus = false;
	/// <summary>
	/// Visibility saved by the first hide in ShowSkillCastBtnRoot and restored on the next show;
	/// m_bRecordSkillBtnStatus keeps repeated hides from overwriting these values with false.
	/// </summary>
	private bool m_bOldSkillCastBtnStatus = false;
	private bool m_bOldFriendSkillCastBtnStatus = false;
	public UILabel m_kLabelDebugBuffTimes = null;
	public UILabel m_kLabelDebugWarriors = null;
	/// <summary>
	/// Seconds accumulated since the last debug-label refresh in Update.
	/// </summary>
	private float m_fDelta = 0f;
	/// <summary>
	/// Global index of the neutral-side friend warrior, or -1 when there is none.
	/// </summary>
	private int m_nFriendWarrior = -1;

	/// <summary>
	/// When true, showing the warrior buttons is delayed by half a second through the
	/// ShowWarriorsBtn coroutine.
	/// </summary>
	public bool bFlagFirstShowBtn = false;
	/// <summary>
	/// Set once in Awake. Together with one channel type, it decides whether the pause button can
	/// appear and whether a change in the pause flag pauses the game.
	/// </summary>
	private bool m_bHarmonized = false;

	public GameObject m_kPauseBtn;
	public GameObject m_kPauseCollider;
	public UITexture m_kTexPause;
	public UITexture m_kTexResume;
	public UILabel m_kPauseNotice;
	public GameObject m_kFaster;
	public GameObject m_kLogBtn;
	/// <summary>
	/// Snapshot of the pause-game dirty flag taken when the component is created; Update pauses
	/// when the stored flag differs from this value, then adopts the new value.
	/// </summary>
	int m_nPauseFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_PauseGame);

	public CP_ButtonControl m_kAutoBtn;
	public CP_ButtonControl m_kSpeedBtn;

	/// <summary>
	/// Static, so the value outlives this screen; within this code only the LAN debug button
	/// changes it.
	/// </summary>
	public static float Speed = 2.0f;

	/// <summary>
	/// Copies the morale sprite and warrior texture references out of the loaded popup. It then
	/// reparents the popup under the first UIPanel below the first UIAnchor child and resets its
	/// local transform, so the popup sits at the panel origin at unit scale. If either lookup
	/// fails, it logs an error and leaves the popup unparented.
	/// </summary>
	void SetDependenceWithUIEncourage()
	{
        UIBattlefieldEncourage uiTemp = m_kEncourageRoot.GetComponent<UIBattlefieldEncourage>();
        m_kAddMoraleNum = uiTemp.m_kAddMoraleNum;
        m_kTextureEncourageWarrior = uiTemp.m_kTextureEncourageWarrior;

		bool bErrorHappen = true;
		UIAnchor kAnchor = gameObject.GetComponentInChildren<UIAnchor>();
		if(kAnchor != null)
		{
			UIPanel uiPanel = kAnchor.gameObject.GetComponentInChildren<UIPanel>();
			if(uiPanel != null)
			{
				m_kEncourageRoot.transform.parent = uiPanel.gameObject.transform;
				m_kEncourageRoot.transform.localRotation = Quaternion.identity;
				m_kEncourageRoot.transform.localPosition = Vector3.zero;
				m_kEncourageRoot.transform.localScale = new Vector3(1,1,1);
				
				bErrorHappen = false;
			}
		}
		if(bErrorHappen)
		{
			Debug.LogError("UIEncourage doesn't find the parent");
		}
	}
	
	/// <summary>
	/// Undoes SetDependenceWithUIEncourage before the popup is destroyed, dropping the copied
	/// references to its children.
	/// </summary>
	void ClearDependenceWithUIEncourage()
	{
		m_kAddMoraleNum = null;
		m_kTextureEncourageWarrior = null;
		m_kEncourageRoot.transform.parent = null;
	}
	
	void Awake()
	{
		m_kPauseBtn.SetActive(false);
		m_kFaster.SetActive(false);
		m_kLogBtn.SetActive(false);
		m_kPauseCollider.SetActive(false);
		// The popup is a separate prefab loaded here and kept hidden until ShowEncourageRoot turns
		// it on; it must exist before SetDependenceWithUIEncourage reads its components.
		m_kEncourageRoot = ResourceMgr.LoadUIResources("UI/UI_BattlefieldEncourage_Prefab");
		m_kEncourageRoot.SetActive(false);
		SetDependenceWithUIEncourage();

		// The debug speed and log buttons are wired only on a LAN connection; the debug labels
		// start hidden in both branches, and OnDebug toggles them.
		if(SYSServerSystem.Instance().BeConnectLan)
		{
			m_kLabelDebugBuffTimes.text = string.Empty;
			m_kLabelDebugWarriors.text = string.Empty;
			m_kLabelDebugBuffTimes.gameObject.SetActive(false);
			m_kLabelDebugWarriors.gameObject.SetActive(false);

			m_kFaster.SetActive(true);
			UIEventListener.Get(m_kFaster).onClick += OnDebug;
			m_kLogBtn.SetActive(true);
			UIEventListener.Get(m_kLogBtn).onClick += OnDebug;
		}
		else
		{
			m_kLabelDebugBuffTimes.gameObject.SetActive(false);
			m_kLabelDebugWarriors.gameObject.SetActive(false);
			m_kFaster.SetActive(false);
			m_kLogBtn.SetActive(false);
		}

		if (Singleton<SYSBattleSystem>.Instance().GetModeRunning(EDllRunMode.RM_REPLAY))
		{
			NGUITools.SetActive(m_kAutoBtn.gameObject, false);
		}
		else
		{
			NGUITools.SetActive(m_kAutoBtn.gameObject, true);
			// Restores the stored choices: the auto highlight mirrors autoBattle, the logic layer
			// receives the same flag for player 0, and the speed highlight is on only when
			// battleSpeed is 2.
			SCAckBattleSetting setting = PlayerData.Instance().GetDataObject<SCAckBattleSetting>(DataTypeIndex.DTI_BattleSetting);
			m_kAutoBtn.SetBgActive(setting.autoBattle);
			LogicDllInterface.SetPlayerManual(0, (setting.autoBattle ? 1 : 0));
			m_kSpeedBtn.SetBgActive(setting.battleSpeed == 2);
		}

		// In replay or auto mode the player cannot act. The cast button is hidden, and the
		// colliders of both cast buttons and of the template item are disabled, so items cloned
		// from the template later also start with their collider disabled.
		if (Singleton<SYSBattleSystem>.Instance().GetModeRunning(EDllRunMode.RM_REPLAY) ||
			Singleton<SYSBattleSystem>.Instance().GetModeRunning(EDllRunMode.RM_AUTO))
		{
			m_kSkillCastBtn.SetActive(false);
			m_kSkillCastBtn.GetComponent<Collider>().enabled = false;
			m_kItem.GetComponent<Collider>().enabled = false;
			m_kSkillFriendCastBtn.GetComponent<Collider>().enabled = false;
		}
		
		m_bHarmonized = SYSInfoSystem.Instance().IsOpened(1005);
	}
	/// <summary>
	/// Shows or hides the encouragement popup and sets its morale number and success banner; in
	/// demon mode the popup is always hidden. With bDestroy, the popup is destroyed, unused assets
	/// are unloaded and a garbage collection is forced. The method then returns early, and every
	/// later call does nothing because the root stays null.
	/// </summary>
	public void ShowEncourageRoot(bool bShow, int iAddMoraleValue, bool bDestroy = false)
	{
		if(Singleton<SYSBattleSystem>.Instance().m_bDemon)
		{
			bShow = false;
		}
		
		if(m_kEncourageRoot != null)
		{
			m_kEncourageRoot.SetActive(bShow);
            if (bDestroy)
            {
                ClearDependenceWithUIEncourage();
                GameObject.Destroy(m_kEncourageRoot);
                m_kEncourageRoot = null;
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
            }
		}
		if(m_kEncourageRoot == null)
        {
            return;
        }
		// The morale value doubles as the sprite name, so a value of 2 shows the sprite named "2".
		m_kAddMoraleNum.spriteName = iAddMoraleValue.ToString();
		UIBattlefieldEncourage kUIEncourage = m_kEncourageRoot.GetComponent<UIBattlefieldEncourage>();

        string bg = null;
        // A value of 1 picks the small success banner, 2 the normal one, and 3 or 4 the big one;
        // any other value leaves the banner as it was.
        switch (iAddMoraleValue)
        {
            case 1:
                bg = "UI/Battlefield/BattleSmallSuccess_Tex";
                break;
            case 2:
                bg = "UI/Battlefield/BattleSuccess_Tex";
                break;
            case 3:
            case 4:
                bg = "UI/Battlefield/BattleBigSuccess_Tex";
                break;
        }
        if (bg != null)
        {
            RenderUtility.LoadUITexture(kUIEncourage.m_kSuccess, bg);
            kUIEncourage.m_kSuccess.gameObject.SetActive(bShow);
            kUIEncourage.m_kSuccess.MakePixelPerfect();
        }
	}
	
	public void ShowMoraleBar(bool bShow)
	{
		if(Singleton<SYSBattleSystem>.Instance().m_bDemon)
		{
		}
		
		m_kMoraleBarRoot.SetActive(bShow);
	}
	
	public void ShowWarriorsBtnRoot(bool bShow)
	{
		if(Singleton<SYSBattleSystem>.Instance().m_bDemon)
		{
		}
		
		// Any running coroutine is stopped first, so repeated shows leave only one pending
		// activation, and a hide cancels a pending show so the buttons do not reappear half a
		// second later.
		if(bShow && bFlagFirstShowBtn)
		{
			StopCoroutine("ShowWarriorsBtn");
			StartCoroutine("ShowWarriorsBtn");
		}
		else
		{
			StopCoroutine("ShowWarriorsBtn");
			m_kWarriorsBtnRoot.SetActive(bShow);
		}

		int iBattleType = Singleton<SYSBattleSystem>.Instance().GetBattleType();
		// The pause button can appear only in story, popup and privilege battles, and only when
		// harmonized or on one specific channel; there it follows bShow. Every other battle type
		// hides it.
		switch (iBattleType)
		{
		case (int)ECSVFightType.ECSVFightType_Story:
		case (int)ECSVFightType.ECSVFightType_Popup:
		case (int)ECSVFightType.ECSVFightType_Privilege:
			if (m_bHarmonized || Singleton<SdkInterface>.Instance().Data.ChannelType == SdkSource.SelteNor_Japan_GooglePlay)
			{
				m_kPauseBtn.SetActive(bShow);
			}
			else
			{
				m_kPauseBtn.SetActive(false);
			}
			break;
		case (int)ECSVFightType.ECSVFightType_PVPMore:
		case (int)ECSVFightType.ECSVFightType_Arena:
		default:
			m_kPauseBtn.SetActive(false);
			break;
		}
	}

	IEnumerator ShowWarriorsBtn()
	{
		yield return new WaitForSeconds(0.5f);
		m_kWarriorsBtnRoot.SetActive(true);
	}
	
	/// <summary>
	/// Hides both cast buttons while remembering their earlier visibility, and restores that
	/// visibility on the next show. For example, if the own button was visible and the friend
	/// button hidden, two hides followed by a show bring back exactly that pair, because only the
	/// first hide records.
	/// </summary>
	public void ShowSkillCastBtnRoot(bool bShow)
	{
		if(Singleton<SYSBattleSystem>.Instance().m_bDemon)
		{
		}
		
		if(!bShow)
		{
			// if the button is not activated, remember the last status of it.
			if(!m_bRecordSkillBtnStatus)
			{
				m_bOldSkillCastBtnStatus = m_kSkillCastBtn.activeSelf;
				m_bOldFriendSkillCastBtnStatus = m_kSkillFriendCastBtn.activeSelf;
				m_bRecordSkillBtnStatus = true;
			}
			
			if(m_kSkillCastBtn.activeSelf)
			{
				m_kSkillCastBtn.SetActive(false);
			}
			if (m_kSkillFriendCastBtn.activeSelf)
			{
				m_kSkillFriendCastBtn.SetActive(false);
			}
		}else{
			// if the the button is activated, need the last status that stored before.
			if(m_kSkillCastBtn.activeSelf != m_bOldSkillCastBtnStatus)
			{
				m_kSkillCastBtn.SetActive(m_bOldSkillCastBtnStatus);
			}
			if (m_kSkillFriendCastBtn.activeSelf != m_bOldFriendSkillCastBtnStatus)
			{
				m_kSkillFriendCastBtn.SetActive(m_bOldFriendSkillCastBtnStatus);
			}
			m_bRecordSkillBtnStatus = false;
		}
	}

	// Use this for initialization
	void Start () 
	{
		// Builds the warrior buttons and positions the cast buttons before any click handler can
		// reach m_kUIBtn.
		_cloneAndInitItems();
		UIEventListener.Get(m_kPauseBtn).onClick += OnPauseGame;
		UIEventListener.Get(m_kSkillCastBtn).onClick += OnSkillBtnClick;
		UIEventListener.Get(m_kSkillFriendCastBtn).onClick += OnSkillFriendClick;
		UIEventListener.Get(m_kAutoBtn.gameObject).onClick += OnAutoClick;
		UIEventListener.Get(m_kSpeedBtn.gameObject).onClick += OnSpeedClick;
		
		m_kSkillCastBtn.SetActive(false);
		// Resets the battle system's stored result when this screen starts.
		Singleton<SYSBattleSystem>.Instance().m_kBattleResult = null;

		if (!Singleton<SYSBattleSystem>.Instance().m_bDemon)
		{
			_loadEncourageWarrior();
		}
		// The story listener is added only while guide step 0 is unfinished; OnDestroy removes it
		// unconditionally.
		if(!PlayerData.Instance().IsGuideFinish(0))
		{
			MessageHelper.AddListener<int>(MessageName.MN_StoryIDChanged,OnStroyChanged);
		}

		InitFriendSkillButton();

		// For one region language, the morale bar is moved 14 units up.
		if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
		{
			m_kMoraleBarRoot.transform.localPosition = m_kMoraleBarRoot.transform.localPosition + new Vector3(0,14,0);
		}
	}
	
	/// <summary>
	/// When the story id reaches 11, Guide_Cam is scheduled by name through Invoke, 1.5 seconds
	/// later.
	/// </summary>
	void OnStroyChanged(int nCurId)
	{
		if(nCurId == 11)
		{
			Invoke("Guide_Cam",1.5f);
		}
	}
	
	void Guide_Cam()
	{
	}
	
	void OnDestroy()
	{
		MessageHelper.RemoveListener<int>(MessageName.MN_StoryIDChanged,OnStroyChanged);
	}

	/// <summary>
	/// Takes the first neutral-side warrior as the friend. If there is one, the friend cast button
	/// is shown and marked castable, and its saved visibility is set to true, so a hide and show
	/// cycle through ShowSkillCastBtnRoot keeps it visible. Without a friend warrior, the button is
	/// hidden.
	/// </summary>
	void InitFriendSkillButton()
	{
		WarriorList list = Game.Instance().GetBattlefield().GetWarriors().GetMilitary(ESide.SIDE_Neutral);
		m_nFriendWarrior = -1;
		if (list != null)
		{
			Warrior warrior = list.GetWarriorAt(0);
			if (warrior != null)
			{
				m_nFriendWarrior = warrior.GetGlobalIndex();
			}
		}
		if (m_nFriendWarrior == -1)
		{
			m_kSkillFriendCastBtn.SetActive(false);
		}
		else
		{
			m_bCanCastFriendSkill = true;
			m_bOldFriendSkillCastBtnStatus = true;
			m_kSkillFriendCastBtn.SetActive(true);
			m_kFriendHead.SetId(Singleton<SYSFriendSystem>.Instance().GettLastBattleFriendCardID());
		}
	}

	/// <summary>
	/// Clones the template once per red-side warrior, capped at MAX_BUTTONS, in a column 110 units
	/// apart that starts at x = -425 minus the dock offset and y = 245; the third item (i = 2)
	/// lands at y = 245 - 220 = 25. The template is then destroyed. Both cast buttons move to x =
	/// 370 plus the dock offset: the own button at y = -220 and the friend button level with the
	/// first item.
	/// </summary>
	void _cloneAndInitItems()
	{
		// get the amount of buttons, based on the number of living warrior (MAX = MAX_BUTTONS).
		int nWarriorCount = Game.Instance().GetBattlefield().GetWarriors().GetMilitary(ESide.SIDE_Red).GetWarriorCount();
		nWarriorCount = Mathf.Min(nWarriorCount,MAX_BUTTONS);
		
		float fOffsetX = UIUtility.GetDockOffsetX();
		Vector3 kInitialPos = new Vector3(-425 - fOffsetX, 245, 0.0f);
		
		float fDelta = 110;
		
		for (int i = 0; i < nWarriorCount; ++i)
		{
			GameObject cloneObject = NGUITools.AddChild(m_kItem.transform.parent.gameObject, m_kItem);
			m_kUIBtn[i] = cloneObject.GetComponent<UIBattlefieldBtnItem>();
			m_kUIBtn[i].m_kUIParent = this;
			// The item uses this index both to look up its red-side warrior and to compare itself
			// with m_nSelectedWarrior.
			m_kUIBtn[i].SetGlobalIndex(i);
			//it's in the local space, so we need to ...
			m_kUIBtn[i].SetLocalPosition(kInitialPos + Vector3.down * fDelta * i);
		}
		
		Destroy(m_kItem);
		// Cast Skill Button -- modify the position
		Vector3 kPostion = m_kSkillCastBtn.transform.localPosition;
		kPostion.x = 370f + fOffsetX;
		kPostion.y = -220f;
		m_kSkillCastBtn.transform.localPosition = kPostion;
		
		kPostion = m_kSkillFriendCastBtn.transform.localPosition;
		kPostion.x = 370f + fOffsetX;
		kPostion.y = kInitialPos.y;
		m_kSkillFriendCastBtn.transform.localPosition = kPostion;
	}
	
	/// <summary>
	/// Castability of the selected warrior as last reported by its item; combined with
	/// m_nSelectedWarrior, it detects a repeat click.
	/// </summary>
	bool m_bCanCastSkill = false;
	/// <summary>
	/// Set only when a friend warrior exists and cleared after the request, so the friend skill can
	/// be requested once per screen.
	/// </summary>
	bool m_bCanCastFriendSkill = false;
	/// <summary>
	/// Called by items on click and when their warrior becomes castable. A click on the selected
	/// warrior with unchanged castability deselects it. Otherwise the warrior is selected, the cast
	/// button shows its ready or not-ready look, the bar previews the morale cost only when
	/// castable, and the target updater follows this warrior. Because castability is part of the
	/// repeat test, an item reporting newly reached morale refreshes the button instead of closing
	/// it.
	/// </summary>
	public void WarriorBtnClick(int nIndex,bool bCanCastSkill,int fNeedMorale)
	{
		//if the user clicked on the same warrior, hide the cast skill button
		if(m_nSelectedWarrior == nIndex && m_bCanCastSkill == bCanCastSkill)
		{
			m_kSkillCastBtn.SetActive(false);
			m_nSelectedWarrior = -1;
			Game.Instance().GetBattlefield().m_kSkillTargetsUpdater.SetMornitorWarriorID(-1);
			return;
		}
		
		m_kSkillCastBtn.SetActive(true);
		if(bCanCastSkill)
		{
			m_kSkillCastBtnBG.spriteName = "button_0";
			m_kSkillCastBtnFx.SetActive(true);
		}
		else
		{
			m_kSkillCastBtnBG.spriteName = "button_1";
			m_kSkillCastBtnFx.SetActive(false);
		}
		
		m_nSelectedWarrior = nIndex;
		m_bCanCastSkill = bCanCastSkill;
		UIBattleFieldMoralBar kUIBar = m_kMoraleBarRoot.GetComponent<UIBattleFieldMoralBar>();
		if(kUIBar != null)
		{
			kUIBar.SetConsum(bCanCastSkill ? fNeedMorale : 0);
		}
		
		Game.Instance().GetBattlefield().m_kSkillTargetsUpdater.SetMornitorWarriorID(nIndex);

		//send event to guide
		if (bCanCastSkill)
		{
			// Tells the guide that a castable warrior is selected; OnSkillBtnClick broadcasts
			// false after casting.
			MessageHelper.Broadcast(MessageName.MN_SelectWarrior, true);
		}
	}
	
	/// <summary>
	/// Does nothing once the logic layer reports the battle finished, or when the selected warrior
	/// cannot cast. Otherwise it broadcasts the cast request and resets all selection state: the
	/// cast button is hidden, the item panel collapsed, the morale preview and target highlights
	/// cleared, and the selection set to -1.
	/// </summary>
	public void OnSkillBtnClick(GameObject kGo)
	{
		if(LogicDllInterface.GetBattleFinished() != 0)
		{
			return;
		}
		
		//send the player's request to game
		if(m_bCanCastSkill)
		{
			MessageHelper.Broadcast(MessageName.MN_RequestSkillCast,m_nSelectedWarrior);
			m_kSkillCastBtn.SetActive(false);
			m_kUIBtn[m_nSelectedWarrior].setSkillPanelIn();

			UIBattleFieldMoralBar kUIBar = m_kMoraleBarRoot.GetComponent<UIBattleFieldMoralBar>();
			if(kUIBar != null)
			{
				kUIBar.SetConsum(0);
			}
			
			Game.Instance().GetBattlefield().m_kSkillTargetsUpdater.SetMornitorWarriorID(-1);
			Game.Instance().GetBattlefield().m_kSkillTargetsUpdater.ClearAll();
			m_nSelectedWarrior = -1;
			m_bCanCastSkill = false;
			MessageHelper.Broadcast(MessageName.MN_SelectWarrior, false);
		}
	}

	/// <summary>
	/// After the request, the friend button is hidden and its flag cleared, so later clicks return
	/// early.
	/// </summary>
	void OnSkillFriendClick(GameObject kGo)
	{
		if (LogicDllInterface.GetBattleFinished() != 0)
		{
			return;
		}

		if (!m_bCanCastFriendSkill)
		{
			return;
		}
		MessageHelper.Broadcast(MessageName.MN_RequestSkillCast, m_nFriendWarrior);
		m_kSkillFriendCastBtn.SetActive(false);
		m_bCanCastFriendSkill = false;
	}

	//******************************* encourageRoot
	void _loadEncourageWarrior()
	{
		// Loads the player's avatar big texture into the popup's warrior texture; Start skips this
		// in demon mode, where the popup is always hidden.
		int iCurrentCharID = PlayerData.Instance().GetCharAvatarID();
		string charTex = SYSInfoSystem.Instance().GetCharBigTexName(iCurrentCharID);

        RenderUtility.LoadUITexture(m_kTextureEncourageWarrior, charTex);
	}
	//******************************* encourageRoot

	// Update is called once per frame
	void Update () 
	{
		// Polls the pause dirty flag every frame. A change pauses the game only if the pause
		// button is visible, and the new flag is stored either way, so each change acts at most
		// once.
		int nPauseDataDittyFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_PauseGame);
		if (m_nPauseFlag != nPauseDataDittyFlag)
		{
			if (m_bHarmonized || Singleton<SdkInterface>.Instance().Data.ChannelType == SdkSource.SelteNor_Japan_GooglePlay)
			{
				if (m_kPauseBtn.activeSelf)
				{
					Time.timeScale = 0.0f;
					m_kPauseCollider.SetActive(true);
					m_kPauseNotice.gameObject.SetActive(true);
					m_kTexPause.gameObject.SetActive(false);
					m_kTexResume.gameObject.SetActive(true);
				}
			}
			m_nPauseFlag = nPauseDataDittyFlag;
		}

		if(!SYSServerSystem.Instance().BeConnectLan)
		{
		    // debug only when connected over LAN
		    return;
		}
		
		// The debug labels refresh at most once per second: time accumulates until it reaches 1
		// and is then reset to 0.
		m_fDelta += Time.deltaTime;
		if(m_fDelta < 1)
		{
		    return;
		}
		m_fDelta = 0;
		
		string clDebug = Game.Instance().GetBattlefield().GetWarrirorsBuffStateDebug();
		m_kLabelDebugBuffTimes.text = clDebug;

		string dWarrior = "[FF0000]Warrios:[-]\n";
		// Lists every existing warrior with a global id from 0 to 9, each with its m_fForce,
		// m_fIntel and m_fHP values truncated to integers, in coloured label markup.
		for (int i = 0; i < 10; i++)
		{
			Warrior warrior = Game.Instance().GetBattlefield().GetWarriors().GetWarriorByGlobalID(i);
			if (warrior != null)
			{
				WarriorData data = warrior.GetData();
				dWarrior += "ID:[00FF00]" + i.ToString() + "[-] Õ”£∫[00FF00]" + ((int)data.m_fForce).ToString() + "[-] ÷«£∫[00FF00]" + ((int)data.m_fIntel).ToString() + "[-] µ§£∫[00FF00]" + ((int)data.m_fHP).ToString() + "[-]\n";
			}
		}

		string passive = Singleton<SYSBattleSystem>.Instance().GetPassiveLog();
		m_kLabelDebugWarriors.text = dWarrior + passive;
	}

	/// <summary>
	/// Returns the first warrior button's position in the space of its nearest ancestor carrying a
	/// UIPanel, or zero when that button does not exist. The walk adds each local position and then
	/// scales the sum by the parent's scale. A button at local x 10 under a parent at x 5 with
	/// scale 2 gives (10 × 2) + 5 = 25 before the panel's own scale applies. Such an ancestor must
	/// exist.
	/// </summary>
	public Vector3 GetSkillGuideButton1()
	{
		if (m_kUIBtn[0] == null)
		{
			return Vector3.zero;
		}

		Vector3 vPos = Vector3.zero;
		Transform tCurrTrans = m_kUIBtn[0].transform;
		while(tCurrTrans.GetComponent<UIPanel>() == null)
		{
			vPos += tCurrTrans.localPosition;
			tCurrTrans = tCurrTrans.parent;
			vPos = Vector3.Scale(vPos, tCurrTrans.localScale);
		}
		return vPos;
	}

	/// <summary>
	/// Same hierarchy walk as GetSkillGuideButton1, applied to the own cast button and without the
	/// null check.
	/// </summary>
	public Vector3 GetSkillGuideButton2()
	{
		Vector3 vPos = Vector3.zero;
		Transform tCurrTrans = m_kSkillCastBtn.transform;
		while(tCurrTrans.GetComponent<UIPanel>() == null)
		{
			vPos += tCurrTrans.localPosition;
			tCurrTrans = tCurrTrans.parent;
			vPos = Vector3.Scale(vPos, tCurrTrans.localScale);
		}
		return vPos;
	}
	/// <summary>
	/// Opens a confirm dialog whose text depends on whether the game is paused (time scale 0) or
	/// running (time scale 1). Confirm toggles through OnChangeTimeScale, and cancel closes the
	/// dialog. At any other time scale, no dialog opens.
	/// </summary>
	private void OnPauseGame(GameObject kGo)
	{
		GameObject go = null;
		if (Time.timeScale == 0.0f)
		{
			go = Singleton<UIManager>.Instance().ShowConfirmAskUI(ConstString.UI_Battle_ResumeConfirm);
			go.GetComponent<UIMessageBoxConfirm>().m_eventOnConfirm += OnChangeTimeScale;
			go.GetComponent<UIMessageBoxConfirm>().m_eventOnCancel += OnCloseAskUI;
		}
		else if (Time.timeScale == 1.0f)
		{
			go = Singleton<UIManager>.Instance().ShowConfirmAskUI(ConstString.UI_Battle_PauseConfirm);
			go.GetComponent<UIMessageBoxConfirm>().m_eventOnConfirm += OnChangeTimeScale;
			go.GetComponent<UIMessageBoxConfirm>().m_eventOnCancel += OnCloseAskUI;
		}
	}

	/// <summary>
	/// The faster button adds 2 to Speed and wraps to 1 above 5, so starting from 2 it cycles 4, 1,
	/// 3, 5, 1, 3, 5. The log button flips each debug label's visibility independently.
	/// </summary>
	private void OnDebug(GameObject kGo)
	{
		if (kGo == m_kFaster)
		{
			Speed += 2.0f;
			if (Speed > 5.0f)
			{
				Speed = 1.0f;
			}
		}
		else if (kGo == m_kLogBtn)
		{
			if (m_kLabelDebugBuffTimes.gameObject.activeSelf)
			{
				m_kLabelDebugBuffTimes.gameObject.SetActive(false);
			}
			else
			{
				m_kLabelDebugBuffTimes.gameObject.SetActive(true);
			}
			if (m_kLabelDebugWarriors.gameObject.activeSelf)
			{
				m_kLabelDebugWarriors.gameObject.SetActive(false);
			}
			else
			{
				m_kLabelDebugWarriors.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Ignored while the pause button is hidden. Otherwise it flips between time scale 0 and 1.
	/// While paused it shows the blocking collider, the notice and the resume icon; while running
	/// it shows the pause icon. Other time scales are left alone.
	/// </summary>
	private void OnChangeTimeScale()
	{
		if (!m_kPauseBtn.activeSelf)
		{
			return;
		}

		if (Time.timeScale == 0.0f)
		{
			Time.timeScale = 1.0f;
			m_kPauseCollider.SetActive(false);
			m_kPauseNotice.gameObject.SetActive(false);
			m_kTexPause.gameObject.SetActive(true);
			m_kTexResume.gameObject.SetActive(false);
		}
		else if (Time.timeScale == 1.0f)
		{
			Time.timeScale = 0.0f;
			m_kPauseCollider.SetActive(true);
			m_kPauseNotice.gameObject.SetActive(true);
			m_kTexPause.gameObject.SetActive(false);
			m_kTexResume.gameObject.SetActive(true);
		}
	}

	private void OnCloseAskUI()
	{
		Singleton<UIManager>.Instance().OnCloseConfirmAskUI();
	}

	/// <summary>
	/// Flips the stored autoBattle flag, pushes both setting values through UpdateBattleSetting and
	/// updates the button highlight.
	/// </summary>
	private void OnAutoClick(GameObject go)
	{
		SCAckBattleSetting setting = PlayerData.Instance().GetDataObject<SCAckBattleSetting>(DataTypeIndex.DTI_BattleSetting);
		setting.autoBattle = !setting.autoBattle;
		PlayerData.Instance().UpdateBattleSetting(setting.autoBattle, setting.battleSpeed);
		m_kAutoBtn.SetBgActive(setting.autoBattle);
	}

	/// <summary>
	/// Toggles battleSpeed between 1 and 2, and any other stored value becomes 1; the highlight is
	/// on only at speed 2.
	/// </summary>
	private void OnSpeedClick(GameObject go)
	{
		SCAckBattleSetting setting = PlayerData.Instance().GetDataObject<SCAckBattleSetting>(DataTypeIndex.DTI_BattleSetting);
		setting.battleSpeed = (setting.battleSpeed == 1 ? 2 : 1);
		PlayerData.Instance().UpdateBattleSetting(setting.autoBattle, setting.battleSpeed);
		m_kSpeedBtn.SetBgActive(2 == setting.battleSpeed);
	}
}
