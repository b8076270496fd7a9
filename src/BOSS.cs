/*
 * Boss unit whose constructor registers the boss's own idle, move, attack, long-distance attack,
 * death and win states, with idle as the default, and whose UpdateMove steps it straight toward
 * its target.
 */
using UnityEngine;

public class BOSS : Unit
{
    public BOSS(
        GameObject kGo,
        Warrior kGroup,
        int nIndex,
        EMiliType miliType)
        : base(kGo, kGroup, nIndex, miliType)
    {
        BOSSFSMStateIdle kBossIdle = new BOSSFSMStateIdle(StateID.UNIT_SID_IDLE, this);
        m_kMachine.AddState(kBossIdle);
        m_kMachine.SetDefaultState(kBossIdle);
        m_kMachine.AddState(new BOSSFSMStateMove(StateID.UNIT_SID_MOVE, this));
        m_kMachine.AddState(new BOSSFSMStateAttack(StateID.UNIT_SID_ATTACK, this));
        m_kMachine.AddState(new BOSSFSMStateAttackLongDistance(StateID.UNIT_SID_ATTACK_LONGDISTANCE, this));
        m_kMachine.AddState(new BOSSFSMStateDeath(StateID.UNIT_SID_DEATH, this));
        m_kMachine.AddState(new BOSSFSMStateWin(StateID.UNIT_SID_WIN, this));
    }

    public override void UpdateMove(float fDelta)
    {
        Vector3 kVector = GetTargetPos() - GetPos();
        // The step is capped at the remaining distance: a 0.2 gap at speed 5 and delta 0.1 moves
        // 0.2, not 0.5, so the boss never overshoots.
        Vector3 kDeltaVector = Mathf.Min(kVector.magnitude, GetVel().magnitude * fDelta) * kVector.normalized;
        m_kTransform.Translate(kDeltaVector, Space.World);
    }
}
