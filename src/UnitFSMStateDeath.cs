/*
 * Terminal death state: it plays diefly, which freezes the unit's movement and turning, and hides
 * the GameObject after five seconds; CheckTransitions never leaves it.
 */
using System;
using UnityEngine;


public class UnitFSMStateDeath : FSMState
{
	private Single m_fTime;
	
	public UnitFSMStateDeath(StateID eID, FSMControl kControl) : base(eID, kControl)
	{
        
	}
	
	public override StateID CheckTransitions()
    { 
		return m_eID;
	}
	
	public override void Enter()
    {
		Unit kUnit = (Unit)m_kControl;
		kUnit.PlayAnim("diefly");       

        base.Enter();
    }
	
	public override void Exit()
    {
		base.Exit();
	}
	
	public override void Update(float fDelta)
    {
		m_fTime += fDelta;
		// Once more than 5 s have accumulated in m_fTime, Hide is called again on every update.
		if (m_fTime > 5.0f) {
			Unit kUnit = (Unit)m_kControl;
			kUnit.Hide();
		}
		
		base.Update(fDelta);
	}
}
