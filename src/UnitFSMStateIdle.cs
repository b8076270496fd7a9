/*
 * Base idle state for units: it plays idle1 on entry and leaves only on death. IsFarFromTarget
 * reports the inverse of arriving within 0.2 units of the target position.
 */
using System;
using UnityEngine;

public class UnitFSMStateIdle : FSMState
{
	public UnitFSMStateIdle(StateID eID, FSMControl kControl) : base(eID, kControl)
	{
        
	}
	
    public override StateID CheckTransitions()
    {
        Unit kUnit = (Unit)m_kControl;
        if (kUnit.GetDeath())
        {
            return StateID.UNIT_SID_DEATH;
        }

        return m_eID;
    }

    public override void Enter()
    {
        Unit kUnit = (Unit)m_kControl;
        kUnit.PlayAnim("idle1");

		base.Enter();
		
	}

    public override void Exit()
    {
		base.Exit();
	}
	
	public Boolean IsFarFromTarget()
    {
		Unit kUnit = (Unit)m_kControl;
		if (kUnit.ArriveTarget()) {
			return false;
		}
		return true;	
	}
}
