/*
 * Running state for units: it plays run on entry and drops to idle once speed falls below 0.01,
 * checking death first. Two helpers report whether the unit's Warrior group action is
 * GA_HAND2HAND_ATTACK or GA_GONGBING_SHEJI.
 */
using System;
using UnityEngine;

public class UnitFSMStateMove : FSMState
{
	public UnitFSMStateMove(StateID eID, FSMControl kControl) : base(eID, kControl)
	{
        
	}

    public override void Enter()
    {
        Unit kUnit = (Unit)m_kControl;
        kUnit.PlayAnim("run");

        base.Enter();
    }
	
	public override void Exit()
    {
		base.Exit();
	}
	
	public override StateID CheckTransitions()
    {
		Unit kUnit = (Unit)m_kControl;
		if (kUnit.GetDeath()) {
			return StateID.UNIT_SID_DEATH;
		}
		
		// Speed is the full 3D velocity magnitude; Unit.Idle zeroes it, which ends this state.
		if (kUnit.GetVel().magnitude < 0.01f) {
			return StateID.UNIT_SID_IDLE;
		}
		return m_eID;
	}

	protected Boolean IsHand2HandAttacking()
	{
		Unit kUnit = (Unit)m_kControl;
		if (kUnit.GetWarrior().GetAction() == Warrior.eGroupAction.GA_HAND2HAND_ATTACK) {
			return true;
		}
		return false;
	}
	
	protected Boolean IsLongDistanceSheji()
	{
		Unit kUnit = (Unit)m_kControl;
		if (kUnit.GetWarrior().GetAction() == Warrior.eGroupAction.GA_GONGBING_SHEJI) {
			return true;
		}
		return false;
	}
}
