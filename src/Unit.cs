/*
 * Wraps one battle unit's GameObject as an FSM controller, caching its transform and its
 * animation, model, event, fade and shadow components at construction. Each Update runs the state
 * machine first, then moves the unit by its velocity and turns it to face that velocity. It then
 * refreshes the fake shadow quad when the shadow pool uses the atlas material. States change
 * velocity, targets and flags through the setters, which Update reads in the same frame. Pause
 * halts all of this until Resume, and playing diefly stops movement and turning from then on.
 */
using System;
using UnityEngine;

public class Unit : FSMControl
{
	protected GameObject m_kGameObject;
	protected Transform m_kTransform;
	protected Warrior m_kWarrior;
	protected Int32 m_nIndex;
	
	public MeshAnimation m_kMeshAnimation;
	public BattleWarriorModel m_kBattleWarriorModel;
	public GongAnimEvent m_kAE;
	public FadeBlackCtrl m_kFadeBlackCtrl;
    private FakeShadow m_kFakeShadow;
	
	private Boolean m_bDeath;
	private Boolean m_bPlayingDieAnim;
	private Vector3 m_kVel;
	protected Vector3 m_kTargetPos;
	protected Vector3 m_kTargetDir;	
	protected Vector3 m_kKickBackPos;
    private Boolean m_bPaused;
	private Boolean m_bSufferTuji;
	private Boolean m_bSufferYingji;
    private Vector3 m_kBeTujiDir;

    private Quaternion m_kQtRotation = new Quaternion();
    public Unit(GameObject kGo, Warrior kGroup, int nIndex, EMiliType miliType)
	{
		m_kGameObject = kGo;
		m_kTransform = m_kGameObject.transform;
		m_kWarrior = kGroup;
		m_nIndex = nIndex;
		
		m_kVel = Vector3.zero;
		
		m_kMeshAnimation = m_kGameObject.GetComponent<MeshAnimation>();
		m_kBattleWarriorModel = m_kGameObject.GetComponent<BattleWarriorModel>();
        m_kAE = m_kGameObject.GetComponentInChildren<GongAnimEvent>();
        m_kFadeBlackCtrl = m_kGameObject.GetComponent<FadeBlackCtrl>();
        m_kFakeShadow = m_kGameObject.GetComponent<FakeShadow>();
        // The GameObject must carry a FakeShadow, as it is used here without a check.
        m_kFakeShadow.SetMiliType(miliType);
    }
	
	public GameObject GetGameObject()
	{
		return m_kGameObject;
	}
	
	public Boolean GetEnemyPos(out Vector3 kPos)
	{
		if (m_kWarrior.GetAttackTargetMgr().GetUnitAttackTarget(m_nIndex, out kPos)) {
			return true;
		}
		return false;
	}	
	
	public Transform GetTransform()
	{
		return m_kTransform;
	}

    public virtual void Update(float fDelta)
	{
        // While paused, neither the state machine nor movement runs, so states see no time pass.
        if (m_bPaused)
        {
            return;
        }

        // The machine runs first, so movement and rotation use the velocity the current state just
        // set.
        if (m_kMachine != null)
		{
			m_kMachine.UpdateMachine(fDelta);
		}
		
		UpdateMove(fDelta);
		UpdateRotation(fDelta);

        if (Game.Instance().GetShadowPool().m_eMtlType == ShadowPool.ShadowMaterial.SM_ATLAS)
        {
            UpdateFakeShadow(false);
        }
    }

    private void UpdateFakeShadow(bool useRotation = true)
    {
        // Width is twice the bounds x and depth is the bounds z. The quad spans from -width to 0
        // on local x and from -depth to +depth on z, e.g. bounds of 1 x 1 give x from -2 to 0 and
        // z from -1 to 1.
        Vector2 unitSize = new Vector2(2.0f * m_kMeshAnimation.m_kBounds.size.x, m_kMeshAnimation.m_kBounds.size.z);

        Vector3 A = new Vector3(-unitSize.x, 0f, -unitSize.y);
        Vector3 B = new Vector3(0f, 0f, -unitSize.y);
        Vector3 C = new Vector3(0f, 0f, unitSize.y);
        Vector3 D = new Vector3(-unitSize.x, 0f, unitSize.y);

        Quaternion localRotation = m_kTransform.localRotation;
        if(!useRotation)
        {
            // With useRotation false, the world rotation is cleared only for the four
            // TransformPoint calls. The quad then stays axis-aligned while still following
            // position and scale, and the saved local rotation is put back afterwards.
            m_kTransform.rotation = Quaternion.identity;
        }
        A = m_kTransform.TransformPoint(A);
        B = m_kTransform.TransformPoint(B);
        C = m_kTransform.TransformPoint(C);
        D = m_kTransform.TransformPoint(D);
        if (!useRotation)
        {
            m_kTransform.localRotation = localRotation;
        }

        m_kFakeShadow.SetPositions(A, B, C, D);
    }
   
    public virtual void UpdateMove(float fDelta)
	{
		if (m_bPlayingDieAnim) {
			return;
		}
        if(!m_kGameObject.activeSelf) {
            return;
        }

        Vector3 position = m_kTransform.position;
        // Motion is on the ground plane only; y is left unchanged here.
        position.z += GetVel().z * fDelta;
        position.x += GetVel().x * fDelta;
		
		m_kTransform.position = position;                                                                              
	}

    public virtual void UpdateRotation(float fDelta)
	{
		if (m_bPlayingDieAnim) {
			return;
		}
        if(!m_kGameObject.activeSelf) {
            return;
        }

        Vector3 kDir = Vector3.zero;
		Vector3 kVel = GetVel();
		kDir.x = kVel.x;
		kDir.z = GetVel().z;
		kDir.Normalize();		
		// A zero velocity normalises to zero, so a unit that stops keeps its last facing.
		if (kDir.magnitude > 0.01) {
			m_kQtRotation.SetLookRotation(kDir);
			m_kTransform.rotation = m_kQtRotation; ;
		}
	}
    #region
	public void SetDeath()
	{
		m_bDeath = true;
	}
	
	public Boolean GetDeath()
	{
		return m_bDeath;
	}

    public Vector3 GetPos()
    {
        return m_kTransform.position;
    }
	public Vector3 GetDir()
    {
		return m_kTransform.forward;
	}
	
	public Boolean GetDistToAttackTarget(out float fDist)
	{
		Vector3 kPos;
		if (m_kWarrior.GetAttackTargetMgr().GetUnitAttackTarget(m_nIndex, out kPos)) {
			fDist = (kPos-m_kTransform.position).magnitude;
			return true;
		}
		fDist = 0f;
		return false;
	}
	
	public void Hide()
	{
		m_kGameObject.SetActive(false);
		if(m_kFakeShadow != null) {
			m_kFakeShadow.HideShadow();
		}
	}
	
	public void SetTargetPos(Vector3 kPos)
	{
		m_kTargetPos = kPos;
	}
	
	public Vector3 GetTargetPos()
	{
		return m_kTargetPos;
	}

    public void SetKickBackTarget(Vector3 kPos)
    {
        m_kKickBackPos = kPos;
    }

    public Vector3 GetKickBackTArget()
    {
        return m_kKickBackPos;
    }

    public Vector3 GetTargetDir()
    {
        return m_kTargetDir;
    }

	public void SetTargetDir(Vector3 kDir)
	{
		m_kTargetDir = kDir;
	}

    public Vector3 GetVel()
    {
		return m_kVel;
	}
	
	public virtual void SetVel(float fVert, float fHori)
	{
		// Argument order is vertical (z) then horizontal (x), and y is always set to 0.
		m_kVel.Set(fHori, 0, fVert);
	}
	
	public virtual void SetVel(Vector3 kVel)
	{
		m_kVel = kVel;
	}
	
	public void PlayAnim(String strAnim)
	{
		// Any name containing diefly spins the unit by a random yaw of 1 to 360 degrees and sets
		// the flag that stops UpdateMove and UpdateRotation; nothing in this class clears it.
		if (strAnim.Contains("diefly")) {
			float fRandom = UnityEngine.Random.Range(1f, 360f);
			Quaternion kRot = Quaternion.Euler(0, fRandom, 0f);
			m_kTransform.rotation *= kRot;
			m_bPlayingDieAnim = true;
		}

        if (m_kMeshAnimation != null)
        {
            m_kMeshAnimation.PlayAnimation(strAnim);
        }
    }
	
	public Warrior GetWarrior()
	{
		return m_kWarrior;
	}
	
	public Boolean ArriveTarget()
	{
		Vector3 kPos = m_kTransform.position;
		// Arrival means within 0.2 units in 3D, so height differences count too.
		if ((kPos - m_kTargetPos).magnitude < 0.2f) {
			return true;
		}
		return false;
	}	

	public StateID GetCurrentStateID()
    {
		return m_kMachine.GetCurrentStateID();
	}
	
	private void SetAnimSpeed(GameObject kGo, float fSpeed)
	{
		if (kGo.animation == null) {
			return;
		}
		
		foreach (AnimationState animState in kGo.animation)
		{   
			// Each legacy Animation state gets the speed times a random 0.75 to 1 factor, so
			// Resume gives speeds below or at 1, while a pause speed of 0 stays 0.
			animState.speed = fSpeed * UnityEngine.Random.Range(0.75f, 1.0f);
		}  		
	}
	
	public void Pause()
	{
        m_bPaused = true;
        SetAnimSpeed(m_kGameObject, 0.0f);
		// Pause and Resume both need a MeshAnimation component on the unit.
		m_kMeshAnimation.Stop();
    }
	
	public void Resume()
	{
        m_bPaused = false;
        if (m_kGameObject != null)
		    SetAnimSpeed(m_kGameObject, 1.0f);
		m_kMeshAnimation.Resume();
    }

	public void Idle()
	{
		// Only velocity is cleared; UnitFSMStateMove reacts to the resulting zero speed by
		// switching to idle.
		m_kVel = Vector3.zero;
	}

    public void SetSufferTuji(bool bTure)
    {
        m_bSufferTuji = bTure;
    }

    public void SetSufferTujiDir(Vector3 kDir)
    {
        m_kBeTujiDir = kDir;
    }

    public Vector3 GetSufferTujiDir()
    {
        return m_kBeTujiDir;
    }

    public bool GetSufferTuji()
    {
        return m_bSufferTuji;
    }

    public void SetSufferYingji(bool bTrue)
    {
        m_bSufferYingji = bTrue;
    }

    public bool GetSufferYingji()
    {
        return m_bSufferYingji;
    }
    #endregion
}
