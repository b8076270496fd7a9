/*
 * Attack state for a unit: it plays attack1 on entry and stays put until the unit dies, since
 * death is its only exit.
 */
using UnityEngine;

public class UnitFSMStateAttack : FSMState
{
	public UnitFSMStateAttack(StateID eID, FSMControl kControl) : base(eID, kControl)
	{
       
	}

    public override void Enter()
    {
        Unit kUnit = (Unit)m_kControl;
        kUnit.PlayAnim("attack1");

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
		return m_eID;
	}
	
	public override void Update(float fDelta)
    {
		base.Update(fDelta);
	}
}
