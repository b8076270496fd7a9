/*
 * Stagger state for an NPC: it plays idle1 and holds for 2.3 to 2.45 seconds without changing
 * velocity, then moves to follow unless the NPC has died first.
 */
using System;
using UnityEngine;

public class NPCFSMStateSufferYingji : FSMState
{
    public NPCFSMStateSufferYingji(StateID eID, FSMControl kControl) : base(eID, kControl)
    {

    }

    public override StateID CheckTransitions()
    {
        NPC kNpc = (NPC)m_kControl;
        if (kNpc.GetDeath())
        {
            return StateID.UNIT_SID_DEATH;
        }

        // m_fTick grows in Update by fDelta, and the strict comparison means that exactly reaching
        // the total is not enough.
        if (m_fTick > m_fKickTimeTotal)
        {
            return StateID.UNIT_SID_FOLLOW;
        }
        return m_eID;
    }

    float m_fTick = 0f;
    float m_fKickTimeTotal = 0f;
    public override void Enter()
    {
        NPC kNpc = (NPC)m_kControl;
        kNpc.PlayAnim("idle1");

        m_fTick = 0.0f;
        m_fKickTimeTotal = 2.2f + UnityEngine.Random.Range(0.1f, 0.25f);

        base.Enter();
    }

    public override void Update(float fDelta)
    {
        base.Update(fDelta);

        m_fTick += fDelta;
    }	
}
