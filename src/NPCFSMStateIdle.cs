/*
 * Idle state for NPC units that mirrors the commander's state. Death wins first, and an attacking
 * commander pulls the NPC into attack. An idle, moving or chasing commander sends the NPC to
 * follow whenever it has not arrived within 0.2 units of its target position.
 */
using UnityEngine;

public class NPCFSMStateIdle : UnitFSMStateIdle
{
    public NPCFSMStateIdle(StateID eID, FSMControl kControl) : base(eID, kControl)
    {
        
    }

    public override StateID CheckTransitions()
    {
        NPC kNpc = (NPC)m_kControl;
        if (kNpc.GetDeath())
        {
            return StateID.UNIT_SID_DEATH;
        }

        StateID commanderID =  kNpc.GetWarrior().GetCommander().GetCurrentStateID();
        // Any other commander state leaves the NPC in idle.
        if (commanderID == StateID.UNIT_SID_IDLE || commanderID == StateID.UNIT_SID_MOVE || commanderID == StateID.UNIT_SID_CHASE)
        {
            //follow commander
            if (kNpc.ArriveTarget() == false)
            {
                return StateID.UNIT_SID_FOLLOW;
            }
        }
        else if (commanderID == StateID.UNIT_SID_ATTACK)
        {
            return StateID.UNIT_SID_ATTACK;
        }

        return m_eID;
    }
}
