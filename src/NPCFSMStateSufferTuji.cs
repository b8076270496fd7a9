/*
 * Knock-back state for an NPC: on entry it plays the hit animation and picks a random duration and
 * speed. It then pushes the NPC along its recorded hit direction, turned by up to 35 degrees of
 * random yaw. Once the duration has passed, it hands over to the follow state unless the NPC has
 * died first.
 */
using System;
using UnityEngine;

public class NPCFSMStateSufferTuji : FSMState
{
    public NPCFSMStateSufferTuji(StateID eID, FSMControl kControl) : base(eID, kControl)
    {

    }

    public override StateID CheckTransitions()
    {
        NPC kNpc = (NPC)m_kControl;
        if (kNpc.GetDeath())
        {
            return StateID.UNIT_SID_DEATH;
        }

        if (m_fTick > m_fKickTimeTotal)
        {
            return StateID.UNIT_SID_FOLLOW;
        }
        return m_eID;
    }

    float m_fTick = 0f;
    float m_fKickTimeTotal = 0f;
    float m_fKickVel = 0f;
    public override void Enter()
    {
        NPC kNpc = (NPC)m_kControl;
        kNpc.PlayAnim("hit");

        m_fTick = 0.0f;
        // The duration is 0.2 to 0.35 s and the speed 20 to 41 units per second, so the kick-back
        // target lies about 4 to 14 units away.
        m_fKickTimeTotal = 0.1f + UnityEngine.Random.Range(0.1f, 0.25f);
        m_fKickVel = 5f + UnityEngine.Random.Range(15f, 36f);

       Quaternion randRot = Quaternion.AngleAxis(UnityEngine.Random.Range(-35f, 35f), Vector3.up);
		kNpc.SetKickBackTarget(kNpc.GetPos() + randRot * kNpc.GetSufferTujiDir() * m_fKickVel * m_fKickTimeTotal);
		
		Vector3 velocity = randRot * kNpc.GetSufferTujiDir() * m_fKickVel;
		// SetVel takes the vertical (z) value first, then the horizontal (x) value.
		kNpc.SetVel(velocity.z, velocity.x);

        base.Enter();
    }

    public override void Update(float fDelta)
    {
        base.Update(fDelta);

        m_fTick += fDelta;
    }	
}
