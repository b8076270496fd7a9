/*
 * Moves the local player's avatar around a city scene. Clicks, a held mouse button, joystick drags
 * and MN_PlayerGoto messages become NavMeshAgent destinations, picked by ray-casting against NPCs,
 * then walkable ground, then a flat plane. Each frame Update runs in a fixed order: arrival and
 * input, position triggers, the pending NPC conversation, a throttled CS_MOVE send, then
 * publishing the position and refreshing the name bar. Cross-map travel is shared with
 * SYSAreaPathSystem through m_kGotoDestMapID and m_iGotoDestNpcId, which _setInitPlayerPos reads
 * after a scene load to resume walking.
 */
using UnityEngine;
using System.Collections.Generic;

public class CityPlayer : MonoBehaviour
{
    /// <summary>
    /// Map id of the current walking target, set whenever a new destination is chosen; Goto
    /// compares it with the requested NPC's map to decide whether to re-arm the triggers.
    /// </summary>
    int m_kDestMapID;
    /// <summary>
    /// Seconds accumulated since the last throttled CS_MOVE send; it is reset only when a send
    /// actually happens.
    /// </summary>
    float m_fSendMoveTick;

    /// <summary>
    /// Time the left button has been held since the last repeat of ProcessPlayerControl.
    /// </summary>
    float m_fMouseInputTick;

    bool m_bMouseDown;
    /// <summary>
    /// Set by SetDestination and cleared by sendMyMovement, so the periodic send only fires after
    /// the destination has changed.
    /// </summary>
    bool m_bMoved;

    /// <summary>
    /// Last seen user-data dirty flag from PlayerData; a different value tells UpdateName to
    /// rebuild the name bar.
    /// </summary>
    int m_iDirtyFlag;

    NavMeshAgent m_kNavAgent;
    BoxCollider m_kCollider;
    Rigidbody m_kRigidbody;

    GameObject m_kPickEffectObj;
    UIPlayerNameBarItem m_kNameItem;

    List<SimpleTriger> m_kTrigerList = new List<SimpleTriger>();

    /// <summary>
    /// NPC to face on arrival; 0 means none.
    /// </summary>
    int m_iTargetNpcId;

    bool m_bMoving = false;
    /// <summary>
    /// Pending request to show the Tuitu UI, kept until no UI is on the stack.
    /// </summary>
    bool m_bTuituOpen = false;

    /// <summary>
    /// Starts at -1 so the first UpdateName call rebuilds the name bar unless the level itself is
    /// -1.
    /// </summary>
    int m_iOldZhanliLevel = -1;

    /// <summary>
    /// Static so SetCurConvNPCID can set it from outside; -1 means no conversation is pending.
    /// </summary>
    static int m_nCurConvNpcId = -1;
    Vector3 m_kPickNpcPos = Vector3.zero;

    void Start()
    {
        // With NGUI's UICamera, input that no widget handles goes to the fallThrough object, which
        // is how OnClick below receives clicks on the scene.
        UICamera.fallThrough = gameObject;
        initTrigers();

        // The agent must exist before _setInitPlayerPos runs, because that method may call
        // SetDestination, which reads m_kNavAgent.destination.
        m_kNavAgent = gameObject.AddComponent<NavMeshAgent>();
        m_kNavAgent.angularSpeed = 360.0f;
        m_kNavAgent.radius = 0.01f;
        m_kNavAgent.autoRepath = true;
        m_kNavAgent.acceleration = 20.0f;
        m_kNavAgent.speed = 4.5f;
        m_kNavAgent.baseOffset = 0.0041f;

        MessageHelper.AddListener<FULLSCREENUI>(MessageName.MN_CurrentFullscreenUIChanged, OnUIChange);
		MessageHelper.AddListener<CSVNPC.Item>(MessageName.MN_PlayerGoto, Goto);

        m_kCollider = gameObject.AddComponent<BoxCollider>();
        // A kinematic rigidbody plus a trigger collider lets the avatar raise trigger events
        // without being pushed by physics.
        m_kRigidbody = gameObject.AddComponent<Rigidbody>();
        m_kCollider.collider.isTrigger = true;
        m_kCollider.collider.enabled = true;
        m_kRigidbody.isKinematic = true;


        FakeShadow fake = gameObject.AddComponent<FakeShadow>();
        fake.m_eShadowType = ShadowPool.SHADOWTYPE.ST_ATTACH_FEET;

		_setInitPlayerPos();

        m_kNameItem = UIPlayerNameBarMgr.Instance.GetFreeNameBar();
        if(m_kNameItem != null)
        {
			m_kNameItem.SetName(PlayerData.Instance().GetPlayerName(), transform, SYSInfoSystem.Instance().GetZhanliLevel());
        }

        m_kPickEffectObj = ResourceMgr.SyncLoadResource("pickTerrainEffect_prefab", true);

        // Snapshot of the dirty flag that matches the name just set above.
        m_iDirtyFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_User);
    }

    void OnDestroy()
    {
        MessageHelper.RemoveListener<FULLSCREENUI>(MessageName.MN_CurrentFullscreenUIChanged, OnUIChange);
        MessageHelper.RemoveListener<CSVNPC.Item>(MessageName.MN_PlayerGoto, Goto);
    }

    void Update()
    {
        UpdatePlayer();
        updateTrigers();
		// UpdateConversation reads the position stored by SetPlayerPos on the previous frame,
		// since SetPlayerPos runs after it below.
		UpdateConversation();
		// Throttled: sends at most once per three seconds, and only after a destination change.
		sendMyMovement(Time.deltaTime, true);

		Singleton<GameGlobalData>.Instance().SetPlayerPos(transform.position);

        UpdateName();
    }

    void SetDestination(Vector3 dest, int npcId = 0)
    {
        // Set destination
        // minor change destination position will not trigger calculating a new path
        float testDistance = CityHelper.GetHorizontalDistance(dest, m_kNavAgent.destination);
		// A target within the threshold of the current destination is ignored, so repeated clicks
		// on one spot keep the current path, animation and network flag untouched.
		if (testDistance > CityHelper.m_fValidDestinaionDistance)
        {
            m_kNavAgent.destination = dest;
            m_bMoved = true;
            m_bMoving = true;
            m_iTargetNpcId = npcId;
            transform.animation.CrossFade("run");
        }
    }

    /// <summary>
    /// Also clears the find-path state in GameGlobalData, so any arrival ends the state that
    /// _setInitPlayerPos sets for cross-map walks.
    /// </summary>
    void StopNavigation()
    {
        transform.animation.CrossFade("idle0");
        m_bMoving = false;
        Singleton<GameGlobalData>.Instance().SetFindPathState(false);
        m_kNavAgent.Stop();
    }

    /// <summary>
    /// 储存城镇界面NPC对话对象
    /// </summary>
    public static void SetCurConvNPCID(int iNPCID)
    {
        m_nCurConvNpcId = iNPCID;
    }

    void UpdateName()
    {
        int flag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_User);
        if (m_iOldZhanliLevel != SYSInfoSystem.Instance().GetZhanliLevel() || m_iDirtyFlag != flag)
        {
            if (m_kNameItem != null)
            {
				m_kNameItem.SetName(PlayerData.Instance().GetPlayerName(), transform, SYSInfoSystem.Instance().GetZhanliLevel());
            }

            m_iOldZhanliLevel = SYSInfoSystem.Instance().GetZhanliLevel();
            m_iDirtyFlag = flag;
        }
    }

    void UpdatePlayer()
    {
		// The agent is paused every frame while a scene loads and resumed every frame otherwise,
		// so a destination set during loading takes effect once loading ends.
		bool isLoading = Game.Instance().IsLoadingScene();
		if(isLoading)
		{
			m_kNavAgent.Stop ();
		}
		else
		{
			m_kNavAgent.Resume ();
		}

        if (m_bMoving)
        {
			float distance = CityHelper.GetHorizontalDistance(transform.position, m_kNavAgent.destination);
			// Arrival uses the same horizontal threshold as SetDestination and ignores height.
			if(distance < CityHelper.m_fValidDestinaionDistance)
            {
                StopNavigation();

                if (m_iTargetNpcId != 0)
                {
                    CityHelper.AdjustPlayerOrientationToNpc(gameObject.transform, m_iTargetNpcId);
                    m_iTargetNpcId = 0;
                }
            }
        }

		bool pressed = Input.GetMouseButtonDown(0);
		if(pressed)
        {
            m_bMouseDown = true;
        }

		// Holding the button re-runs ProcessPlayerControl every 0.2 s so the destination follows
		// the cursor; at 60 fps the tick passes 0.2 on about the 13th frame. A press released
		// sooner never reaches it from here; that click arrives through OnClick instead.
		if(m_bMouseDown)
		{
			m_fMouseInputTick += Time.deltaTime;
			if(m_fMouseInputTick > 0.2f)
			{
				ProcessPlayerControl ();
				m_fMouseInputTick = 0;
			}
		}

		bool up = Input.GetMouseButtonUp(0);
		if(up)
        {
            m_bMouseDown = false;
            m_fMouseInputTick = 0;
        }
    }

    /// <summary>
    /// Builds three TT_TUITU triggers: one at a fixed position and two whose positions depend on
    /// whether the region language is CAH_America.
    /// </summary>
    void initTrigers()
    {
        SimpleTriger kTriger = new SimpleTriger(3, new Vector3(-17.10652f, -1.200076f, 76.04991f), SimpleTriger.eTrigerType.TT_TUITU, this);
        m_kTrigerList.Add(kTriger);

        if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
        {
            kTriger = new SimpleTriger(2, new Vector3(-15.5f, -0.3f, 20.5f), SimpleTriger.eTrigerType.TT_TUITU, this);
            m_kTrigerList.Add(kTriger);

            kTriger = new SimpleTriger(4, new Vector3(5.6f, 1.6f, 25.1f), SimpleTriger.eTrigerType.TT_TUITU, this);
            m_kTrigerList.Add(kTriger);
        }
        else
        {
            kTriger = new SimpleTriger(2, new Vector3(26.16307f, 0.01306486f, 3.222747f), SimpleTriger.eTrigerType.TT_TUITU, this);
            m_kTrigerList.Add(kTriger);

            kTriger = new SimpleTriger(4, new Vector3(26.39655f, 0.5004077f, 5.257499f), SimpleTriger.eTrigerType.TT_TUITU, this);
            m_kTrigerList.Add(kTriger);  
        }   
    }

    void updateTrigers()
    {
        // Triggers are only polled once SYSCardSystem reports a collect count above zero.
        if (Singleton<SYSCardSystem>.Instance().CollectCount() > 0)
        {
            foreach (SimpleTriger kTriger in m_kTrigerList)
            {
                kTriger.Update(gameObject.transform.position);
            }
        }
    }

    /// <summary>
    /// Resets m_bPreInTriger on every trigger; Goto calls this when the requested NPC is on the map
    /// already being targeted.
    /// </summary>
    void refreshTrigers()
    {
        foreach (SimpleTriger kTriger in m_kTrigerList)
        {
            kTriger.m_bPreInTriger = false;
        }
    }

	public void Goto(CSVNPC.Item kNPC)
	{
		if (kNPC == null)return;

        if (kNPC.iMapID == m_kDestMapID)
        {
            refreshTrigers();
        }
            
		// Updates the shared target map in SYSAreaPathSystem and the local copy together, so later
		// comparisons and scene loads see the same value.
		SYSAreaPathSystem.Instance().m_kGotoDestMapID = m_kDestMapID = kNPC.iMapID;
        int iMapID = (int)Game.Instance().GetCurScene();
        Vector3 kDestination = Vector3.zero;        

		// On another map, the player walks to this map's entry point toward the target map, and
		// the NPC id is stored for _setInitPlayerPos to use after the scene change. On the same
		// map, the player walks straight to a spot near the NPC.
		if(iMapID != m_kDestMapID)
        {
            kDestination = SYSAreaPathSystem.Instance().GetEnterPos(iMapID, m_kDestMapID);
            SYSAreaPathSystem.Instance().m_iGotoDestNpcId = kNPC.id;
            SetDestination(kDestination);
        }
		else
        {
            CityHelper.GetRandomPositionAroundNpc(kNPC.id, out kDestination);
            SetDestination(kDestination, kNPC.id);
        }
	}


    /// <summary>
    /// Opens the pending conversation once the player is within the interaction distance of that
    /// NPC; until then it is checked again each frame.
    /// </summary>
    void UpdateConversation()
    {
        if (m_nCurConvNpcId == -1)
        {
            return;
        } 

        GameObject kNPCGo = CityHelper.GetNpcGo(m_nCurConvNpcId);
        if (kNPCGo == null)
        {
            //玩家已经走出此件,UIController控制关闭UI
            return;
        }
        m_kPickNpcPos = kNPCGo.transform.position;
        float dis = CityHelper.GetHorizontalDistance(Singleton<GameGlobalData>.Instance().GetPlayerPos(), m_kPickNpcPos);

        if(dis < CityHelper.m_fValidNpcInteractDistance)
        {            
            // If the shown conversation UI has no UIScript it is closed again; either way the
            // pending id is cleared, so the UI opens once per pick.
            UIScript kUIScript = Singleton<UIManager>.Instance().ShowConversationUI().GetComponent<UIScript>();
            if (kUIScript!=null)
            {
                kUIScript.CallMethod("SetParam", new object[] { m_nCurConvNpcId });
            }
            else
            {
                Singleton<UIManager>.Instance().CloseConversationUI();
            }
            
            m_nCurConvNpcId = -1;
            m_kPickNpcPos = Vector3.zero;
        }
    }

    /// <summary>
    /// Turns the cursor position into a move, trying the NPC layer first, then the walkable layer,
    /// then the horizontal plane at the player's height. Nothing happens while a full-screen UI,
    /// the dialog UI or chat is open.
    /// </summary>
    void ProcessPlayerControl()
    {
        if (Singleton<UIManager>.Instance().AnyFullSceenUIOpen())
        {
            return;
        }

        if (Singleton<UIManager>.Instance().IsUIOpen(FULLSCREENUI.UI_Dialog))
        {
            return;
        }

        if (Singleton<UIManager>.Instance().GetChatUIOpenFlag())
        {
            return;
        }

        // Any manual move ends the automatic find-path state.
        Singleton<GameGlobalData>.Instance().SetFindPathState(false);

        GameObject kNpcObj = null;
        Vector3 kPick;
        if(getPickByNpc(out kPick, out kNpcObj))
        {
            int iNextTaskId = Singleton<SYSTaskSystem>.Instance().GetNextNPCID();
            // Assumes every collider on the NPC layer carries a CP_ConversationNpc component.
            int kCurSelectedNpcId = kNpcObj.GetComponent<CP_ConversationNpc>().m_nNpcId;

            Vector3 kNpcPos = Vector3.zero;
            // The NPC that SYSTaskSystem names as next is walked to without queuing a
            // conversation; any other NPC has its conversation opened on arrival by
            // UpdateConversation.
            if(iNextTaskId != kCurSelectedNpcId)
            {
                m_nCurConvNpcId = kCurSelectedNpcId;
                m_kPickNpcPos = kPick;
            }
            else
            {
                m_nCurConvNpcId = -1;
            }

            m_kDestMapID = (int)Game.Instance().GetCurScene();
            // Zero cancels any cross-map path in SYSAreaPathSystem, because the player chose a
            // local target.
            SYSAreaPathSystem.Instance().m_kGotoDestMapID = 0;
            CityHelper.GetRandomPositionAroundNpc(kCurSelectedNpcId, out kNpcPos);
            SetDestination(kNpcPos, kCurSelectedNpcId);
        }
        else if (getPickByNavMesh(out kPick) || getPickByPlane(out kPick))
        {
            m_nCurConvNpcId = -1;
            SetDestination(kPick);
            int iMapID = (int)Game.Instance().GetCurScene();
            m_kDestMapID = iMapID;
            SYSAreaPathSystem.Instance().m_kGotoDestMapID = 0;        
						
			_showPickEffect(kPick);
        }
    }

	void _showPickEffect(Vector3 kPos)
	{
		m_kPickEffectObj.SetActive (true);
		kPos.y += 0.1f;
		m_kPickEffectObj.transform.position = kPos;
		ResourceMgr.ReplayAnimation (m_kPickEffectObj);
	}

    bool getPickByNpc(out Vector3 kPick, out GameObject kNpc)
    {       
        if (Camera.main == null)
        {
            kPick = Vector3.zero;
            kNpc = null;
            return false;
        }

		Ray kRay = Camera.main.ScreenPointToRay(Input.mousePosition);
        // Only layer 12 is hit, up to 100 units from the camera.
        int npcLayerMask = 1 << 12;
		RaycastHit hit;
        if (Physics.Raycast(kRay, out hit, 100.0f, npcLayerMask))
        {
	        kPick = hit.point;
            kNpc = hit.collider.gameObject;
            return true;
        }
        else
        {
            kPick = Vector3.zero;
            kNpc = null;
            return false;
        }
    }

	bool getPickByNavMesh(out Vector3 kPick)
	{
		if (Camera.main == null)
		{
			kPick = Vector3.zero;
			return false;
		}
		
		Ray kRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		// Same cast as getPickByNpc but against layer 9, so ground is only picked when no NPC was
		// hit.
		int walkableLayerMask = 1 << 9;
		RaycastHit hit;
		if (Physics.Raycast(kRay, out hit, 100.0f, walkableLayerMask))
		{
			kPick = hit.point;
			return true;
		}
		else
		{
			kPick = Vector3.zero;
			return false;
		}
	}

	bool getPickByPlane(out Vector3 kPick)
	{
		if (Camera.main == null)
		{
			kPick = Vector3.zero;
			return false;
		}
		
		Ray kRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		float enter = 0;

		// Fallback when the ray misses layer 9: intersect a horizontal plane at the player's
		// current height, which fails only when the ray is parallel to the plane or points away
		// from it.
		Plane plane = new Plane(Vector3.up, new Vector3(0, transform.position.y ,0));
		if(plane.Raycast(kRay, out enter))
		{
			kPick = kRay.origin + kRay.direction * enter;
			return true;
		}
		else
		{
			kPick = Vector3.zero;
			return false;
		}
	}

	/// <summary>
	/// The triggers are built with this instance. A TT_TUITU hit is held in m_bTuituOpen so it can
	/// still be shown later if some UI is open now.
	/// </summary>
	public void PositionTriger(SimpleTriger.eTrigerType eType)
    {
		if(eType == SimpleTriger.eTrigerType.TT_TUITU)
		{
			m_bTuituOpen = true;
            CheckTuituUIOpen();
		}
    }

    void CheckTuituUIOpen()
    {
        // Shows the Tuitu UI only when the UI stack is empty; otherwise OnUIChange retries on each
        // MN_CurrentFullscreenUIChanged message.
        if (Singleton<UIManager>.Instance().GetStackTopUIType() == FULLSCREENUI.No_UI && m_bTuituOpen)
        {
			Singleton<UIManager>.Instance().ShowTuituUI();

			m_bTuituOpen = false;
        }
    }

    void OnUIChange(FULLSCREENUI eUI)
    {
        CheckTuituUIOpen();
    }

    void OnClick()
    {
        ProcessPlayerControl();
    }	

	#region Movement
	void sendMyMovement(float fDelta, bool bCheckTime)
	{
		// Only city scenes report movement.
		int iMapID = (int)Game.Instance().GetCurScene();
		SceneType eSceneType = Singleton<SYSSceneHelp> .Instance().GetPlayerSceneType(iMapID);
		if (eSceneType != SceneType.ST_CITY)
		{
			return;
		}

		if (bCheckTime)
		{
			m_fSendMoveTick += fDelta;
			// The tick keeps growing while no new destination is set, so after 10 s idle the next
			// destination is sent on the very next frame; with destinations changing constantly, a
			// send happens about every 3 s. Passing bCheckTime false skips this throttle.
			if (m_fSendMoveTick < 3.0f || !m_bMoved)
			{
				return;
			}

			m_fSendMoveTick = 0.0f;
		}

		m_bMoved = false;
		sanguoprotocol.CSMove kMsg = new sanguoprotocol.CSMove();

        kMsg.prototype = 4;
        kMsg.posx = transform.position.x;
        kMsg.posz = transform.position.z;
        // Only x and z of the current position and of the agent destination are sent.
        kMsg.destposx = m_kNavAgent.destination.x;
        kMsg.destposz = m_kNavAgent.destination.z;
        kMsg.mapid = (int)Game.Instance().GetCurScene();
        Game.Instance().GetNetMsgSender().Send(kMsg, ProtocolType.CS_MOVE);
	}

    void OnMSGJoystickDrag(Vector2 kPos)
    {
        // Example: a drag of (1,0) at speed 4.5 aims 2.25 units along +x from the current
        // position; drags of magnitude 0.01 or less are ignored.
        if (kPos.magnitude > 0.01f)
        {
            Vector3 kWorldPos = new Vector3(kPos.x, 0, kPos.y);
            kWorldPos *= m_kNavAgent.speed;
            SetDestination(transform.position + kWorldPos * 0.5f);
            int iMapID = (int)Game.Instance().GetCurScene();
            m_kDestMapID = iMapID;
            SYSAreaPathSystem.Instance().m_kGotoDestMapID = 0;
        }
    }
	#endregion

    private void _setInitPlayerPos()
    {
        int iCurrentMapId = (int)Game.Instance().GetCurScene();
        SceneType eCurSceneType = Singleton<SYSSceneHelp>.Instance().GetPlayerSceneType(iCurrentMapId);

        // Outside cities, any saved cross-map target is discarded.
        if (eCurSceneType != SceneType.ST_CITY)
        {
            SYSAreaPathSystem.Instance().m_iGotoDestNpcId = 0;
            SYSAreaPathSystem.Instance().m_kGotoDestMapID = 0;
            return;
        }

        Singleton<GameGlobalData>.Instance().SetLastCityMapID(iCurrentMapId);

        // The previous map is read before being overwritten with the current one, so it still
        // names the scene the player came from.
        int iLastSceneId = Singleton<GameGlobalData>.Instance().GetLastMapID();
        Singleton<GameGlobalData>.Instance().SetLastMapID(iCurrentMapId);
        // The spawn point depends on both the previous scene type and the current map id; a map
        // not listed leaves pos at zero and the transform unchanged.
        SceneType eLastSceneType = Singleton<SYSSceneHelp>.Instance().GetPlayerSceneType(iLastSceneId);

        // 非PVP过来的初始化玩家位置
        Vector3 pos = Vector3.zero;
        // SYSAreaPathSystem.Instance().m_kGotoDestMapID == 0 有客户端进入游戏调用可能会出现iLastSceneId==0，需校验
        if (eLastSceneType == SceneType.ST_CITY || eLastSceneType == SceneType.ST_OTHER)
        {
            switch (iCurrentMapId)
            {
                case 3:
                    pos = new Vector3(0, 0, 2);
                    break;
                case 2:
					if(Singleton<SdkInterface>.Instance().Data.Language != RegionLanguage.CAH_America)
					{
                    	pos = new Vector3(-10.99676f, 0.1040978f, -21.36185f);
					}
					else
					{
						pos = new Vector3(-5.1f, 0, -28);
					}
                    break;
                case 4:
                    pos = new Vector3(1.668088f, 0.5970812f, -16.43353f);
                    break;
				
            }
        }
        else if(eLastSceneType == SceneType.ST_BATTLEFIELD  || eLastSceneType == SceneType.ST_Guild)
        {
            switch (iCurrentMapId)
            {
                case 3:
                    pos = new Vector3(-2.615967f, 0.2348689f, 59.85204f); 
                    break;
                case 2:
					if(Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
					{
	                    pos = new Vector3(-9.3f, 0, 11.7f);
					}
					else
					{
						pos = new Vector3(13.75452f, 0.1040978f, 4.241956f);
					}
                    break;
                case 4:
					if(Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
					{
						pos = new Vector3(1.412904f, 1.809736f, 13.96216f);
					}
					else
					{
						pos = new Vector3(12.48252f, 0.5970812f, -3.663398f);
					}
                    break;
            }
        }
        else
        {
            Debug.LogError("The last level type error!");
        }

        if (pos != Vector3.zero)
        {
            transform.localPosition = pos;
        }



        // Resumes a cross-map walk on first entry (no previous map) or when arriving from a
        // different map that is not a battlefield.
        if (iLastSceneId <= 0 || (iCurrentMapId != iLastSceneId && eLastSceneType != SceneType.ST_BATTLEFIELD))
        {
            int iDestSceneId = SYSAreaPathSystem.Instance().m_kGotoDestMapID;
            // With no saved target map there is no walk, and no immediate movement send either.
            if (iDestSceneId <= 0)
            {
                return;
            }
            // If this is not yet the target map, walk on to the next entry point; on the target
            // city map, walk to a spot near the saved NPC.
            if (iDestSceneId != iCurrentMapId)
            {
                Vector3 kDestination = SYSAreaPathSystem.Instance().GetEnterPos((int)Game.Instance().GetCurScene(), iDestSceneId);              
                SetDestination(kDestination);
                Singleton<GameGlobalData>.Instance().SetFindPathState(true);
            }
            else
            {
                SceneType eDestSceneType = Singleton<SYSSceneHelp>.Instance().GetPlayerSceneType(iDestSceneId);
                if (eDestSceneType == SceneType.ST_CITY)
                {
                    Vector3 kDestination = Vector3.zero;
                    CityHelper.GetRandomPositionAroundNpc(SYSAreaPathSystem.Instance().m_iGotoDestNpcId, out kDestination);
                    SetDestination(kDestination, SYSAreaPathSystem.Instance().m_iGotoDestNpcId);
                    Singleton<GameGlobalData>.Instance().SetFindPathState(true);
                }

            }

            
            // Sent at once, bypassing the three-second throttle, so the new destination goes out
            // right after the scene loads.
            sendMyMovement(Time.deltaTime, false);                        
        }
    }
}
