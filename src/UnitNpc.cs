/*
 * NPC soldier unit and its state machine, in which each soldier follows the current state of its
 * Warrior's commander. The constructor registers NPC-specific states plus the generic death and
 * win states, with idle as the default. Most states' CheckTransitions handle death and the
 * one-shot suffer tuji and suffer yingji flags, clearing a flag when they act on it. They then map
 * the commander's state to follow, approach, attack, ranged attack or win. Update methods set the
 * unit's target position and velocity, and UpdateMove steps the transform toward that target.
 */
using System;
using UnityEngine;

public class NPC : Unit
{
    public NPC(
        GameObject kGo, 
        Warrior kGroup, 
        int nIndex,
        EMiliType miliType)
        : base(kGo, kGroup, nIndex, miliType)
    {
        // add npc states
        NPCFSMStateIdle kNPCIdle = new NPCFSMStateIdle(StateID.UNIT_SID_IDLE, this);
        m_kMachine.AddState(kNPCIdle);
        m_kMachine.AddState(new NPCFSMStateFollow(StateID.UNIT_SID_FOLLOW, this));
        m_kMachine.AddState(new NPCFSMStateAttack(StateID.UNIT_SID_ATTACK, this));
        m_kMachine.AddState(new NPCFSMStateAttackApproach(StateID.UNIT_SID_ATTACK_APPROACH, this));
        m_kMachine.AddState(new NPCFSMStateEscape(StateID.UNIT_SID_ESCAPE, this));
        m_kMachine.AddState(new NPCFSMStateAttackIdle(StateID.UNIT_SID_ATTACK_IDLE, this));
        m_kMachine.AddState(new UnitFSMStateDeath(StateID.UNIT_SID_DEATH, this));
        m_kMachine.AddState(new NPCFSMStateAttackLongDistance(StateID.UNIT_SID_ATTACK_LONGDISTANCE, this));
        m_kMachine.AddState(new UnitFSMStateWin(StateID.UNIT_SID_WIN, this));
        m_kMachine.AddState(new NPCFSMStateSufferTuji(StateID.UNIT_SID_SUFFER_TUJI, this));
        m_kMachine.AddState(new NPCFSMStateSufferYingji(StateID.UNIT_SID_SUFFER_YINGJI, this));
        // set default state
        m_kMachine.SetDefaultState(kNPCIdle);
    }

    public override void UpdateMove(float fDelta)
    {
        // Dead NPCs stay where they are.
        if (GetDeath())
        {
            return;
        }

        Vector3 kVector;
        // While suffering tuji, the unit heads for its kick-back target instead of its normal
        // target.
        if (m_kMachine.GetCurrentStateID() == StateID.UNIT_SID_SUFFER_TUJI)
        {
            kVector = GetKickBackTArget() - GetPos();
        }
        else
        {
            kVector = GetTargetPos() - GetPos();
        }

        // The step is capped at the remaining distance: a 0.3 gap at speed 5 and delta 0.1 moves
        // 0.3 and lands on the target.
        Vector3 kDeltaVector = Mathf.Min(kVector.magnitude, GetVel().magnitude * fDelta) * kVector.normalized;
        m_kTransform.Translate(kDeltaVector, Space.World);
    }
}

public class NPCFSMStateAttack : UnitFSMStateAttack
{
    /// <summary>
    /// Seconds spent in this attack state, compared against m_fMaxAttackTime, which Enter rolls
    /// between 2 and 5.
    /// </summary>
    private float m_fAttackTimeTick;
    private float m_fMaxAttackTime;
    /// <summary>
    /// Real time of the last successful escape roll; it starts at 0, so no roll happens in the
    /// first 3 seconds after startup.
    /// </summary>
    private float m_fLastEscapeTime;
    public NPCFSMStateAttack(StateID eID, FSMControl kControl)
        : base(eID, kControl)
    {
    }

    #region FSMState Members
    public override StateID CheckTransitions()
    { 
        // The timeout is tested before everything else, including death, so an attack that has
        // outlasted its limit always leaves for escape.
        if(m_fAttackTimeTick > m_fMaxAttackTime)
        {
            return StateID.UNIT_SID_ESCAPE;
        }

        Unit kUnit = (Unit)m_kControl;
        if (kUnit.GetDeath())
        {
            return StateID.UNIT_SID_DEATH;
        }


        if (kUnit.GetSufferTuji())
        {
            // Clearing the flag makes each tuji hit trigger the suffer state once.
            kUnit.SetSufferTuji(false);
            return StateID.UNIT_SID_SUFFER_TUJI;
        }

        if (kUnit.GetSufferYingji())
        {
            kUnit.SetSufferYingji(false);
            return StateID.UNIT_SID_SUFFER_YINGJI;
        }

        StateID eWarriorID = kUnit.GetWarrior().GetCommander().GetCurrentStateID();
        // A commander that is moving or idle pulls the soldier back into follow; a commander in
        // melee attack falls through to the checks below.
        if(eWarriorID == StateID.UNIT_SID_MOVE || eWarriorID == StateID.UNIT_SID_IDLE)
        {
            return StateID.UNIT_SID_FOLLOW;
        }
        else if (eWarriorID == StateID.UNIT_SID_ATTACK_LONGDISTANCE)
        {
            return StateID.UNIT_SID_ATTACK_LONGDISTANCE;
        }
        else if (eWarriorID == StateID.UNIT_SID_WIN)
        {
            return StateID.UNIT_SID_WIN;
        }

        // At most once every 3 seconds, a check has a 10% chance to break off; 70% of those go to
        // escape and 30% to attack-idle, about 7% and 3% per eligible check.
        if (UnityEngine.Random.value < 0.1f && Time.realtimeSinceStartup - m_fLastEscapeTime > 3f)
        {
            m_fLastEscapeTime = Time.realtimeSinceStartup;
            if (UnityEngine.Random.value < 0.7f)
            {
                return StateID.UNIT_SID_ESCAPE;
            }
            else
            {
                return StateID.UNIT_SID_ATTACK_IDLE;
            }
        }

        float fDist = 0f;
        if (kUnit.GetDistToAttackTarget(out fDist))
        {
            // Being more than 0.01 beyond the minimum attack distance sends the soldier to close
            // in, and having no attack target drops it to idle.
            if (fDist - SanguoDef.ms_fMinAttackDist > 0.01f)
            {
                return StateID.UNIT_SID_ATTACK_APPROACH;
            }
        }
        else
        {
            return StateID.UNIT_SID_IDLE;
        }

        return m_eID;
    }

    public override void Enter()
    {
        m_fAttackTimeTick = 0f;
        // Each entry picks a fresh time limit and one of the two attack clips with even odds.
        m_fMaxAttackTime = UnityEngine.Random.Range(2f, 5f);
        Unit kUnit = (Unit)m_kControl;
        if (UnityEngine.Random.value < 0.5)
        {
            kUnit.PlayAnim("attack2");
        }
        else
        {
            kUnit.PlayAnim("attack1");
        }
    }

    public override void Update(float fDelta)
    {
        // Accumulates time toward the timeout tested in CheckTransitions.
        m_fAttackTimeTick += fDelta;
        base.Update(fDelta);
    }
    #endregion
}

/// <summary>
/// Inherits follow but overrides its transitions, entry and update, moving the soldier toward the
/// enemy until it is within the minimum attack distance.
/// </summary>
public class NPCFSMStateAttackApproach : NPCFSMStateFollow
{
    public NPCFSMStateAttackApproach(StateID eID, FSMControl kControl) : base(eID, kControl)
    {
    }

    #region FSMState Members
    public override StateID CheckTransitions()
    {
        NPC kNpc = (NPC)m_kControl;
        if (kNpc.GetDeath())
        {
            return StateID.UNIT_SID_DEATH;
        }

        if (kNpc.GetSufferTuji())
        {
            kNpc.SetSufferTuji(false);
            return StateID.UNIT_SID_SUFFER_TUJI;
        }

        if (kNpc.GetSufferYingji())
        {
            kNpc.SetSufferYingji(false);
            return StateID.UNIT_SID_SUFFER_YINGJI;
        }

        StateID eWarriorID = kNpc.GetWarrior().GetCommander().GetCurrentStateID();
        if (eWarriorID == StateID.UNIT_SID_MOVE || eWarriorID == StateID.UNIT_SID_IDLE)
        {
            return StateID.UNIT_SID_FOLLOW;
        }
        else if (eWarriorID == StateID.UNIT_SID_ATTACK)
        {
            float fDist = 0f;
            if (kNpc.GetDistToAttackTarget(out fDist))
            {
                // Within 0.01 beyond the minimum attack distance the soldier starts its melee
                // attack; the attack state uses the same margin to send it back here.
                if (fDist - SanguoDef.ms_fMinAttackDist < 0.01f)
                {
                    return StateID.UNIT_SID_ATTACK;
                }
            }
            else
            {
                return StateID.UNIT_SID_IDLE;
            }
        }
        else if (eWarriorID == StateID.UNIT_SID_ATTACK_LONGDISTANCE)
        {
            return StateID.UNIT_SID_ATTACK_LONGDISTANCE;
        }
        else if (eWarriorID == StateID.UNIT_SID_WIN)
        {
            return StateID.UNIT_SID_WIN;
        }

        return m_eID;
    }

    public override void Update(float fDelta)
    {
        NPC kNpc = (NPC)m_kControl;
        Vector3 kTargetPos;
        // With no enemy position, the previous target and velocity stay in force.
        if (!kNpc.GetEnemyPos(out kTargetPos))
        {
            return;
        }

        Vector3 kDir = kTargetPos - kNpc.GetPos();
        // The target stops short of the enemy by ms_fMinAttackDist along the line to it, so an
        // enemy 10 units away with a minimum of d gives a point 10 - d from the soldier.
        kNpc.SetTargetPos(kNpc.GetPos() + kDir - kDir.normalized * SanguoDef.ms_fMinAttackDist);
        // Velocity aims at the enemy itself at a fixed speed of 5.
        Vector3 kVel = (kTargetPos - kNpc.GetPos()).normalized * 5f;
        kNpc.SetVel(kVel);
    }

    public override void Enter()
    {
        NPC kNPC = (NPC)m_kControl;
        kNPC.PlayAnim("run");
    }
    #endregion
}

/// <summary>
/// A pause during melee: the soldier plays idle2 for just over 3 seconds, then returns to approach
/// if the commander is still attacking.
/// </summary>
public class NPCFSMStateAttackIdle : FSMState
{
    private bool m_bIdleEnd;
    private float m_fTimeTick;
    public NPCFSMStateAttackIdle(StateID eID, FSMControl kControl)
        : base(eID, kControl)
    {

    }

    #region FSMState Members
    public override StateID CheckTransitions()
    {
        NPC kNpc = (NPC)m_kControl;
        if (kNpc.GetDeath())
        {
            return StateID.UNIT_SID_DEATH;
        }

        if (kNpc.GetSufferTuji())
        {
            kNpc.SetSufferTuji(false);
            return StateID.UNIT_SID_SUFFER_TUJI;
        }

        if (kNpc.GetSufferYingji())
        {
            kNpc.SetSufferYingji(false);
            return StateID.UNIT_SID_SUFFER_YINGJI;
        }

        StateID eWarriorID = kNpc.GetWarrior().GetCommander().GetCurrentStateID();
        if (eWarriorID == StateID.UNIT_SID_MOVE || eWarriorID == StateID.UNIT_SID_IDLE)
        {
            return StateID.UNIT_SID_FOLLOW;
        }
        else if (eWarriorID == StateID.UNIT_SID_ATTACK)
        {
            // Until the pause ends, the soldier stays here even while the commander attacks.
            if (m_bIdleEnd)
            {
                return StateID.UNIT_SID_ATTACK_APPROACH;
            }
        }
        else if (eWarriorID == StateID.UNIT_SID_ATTACK_LONGDISTANCE)
        {
            return StateID.UNIT_SID_ATTACK_LONGDISTANCE;
        }
        else if (eWarriorID == StateID.UNIT_SID_WIN)
        {
            return StateID.UNIT_SID_WIN;
        }

        return m_eID;
    }

    public override void Enter()
    {
        m_bIdleEnd = false;
        m_fTimeTick = 0f;
        NPC kNpc = (NPC)m_kControl;
        kNpc.PlayAnim("idle2");
        base.Enter();
    }

    public override void Update(float fDelta)
    {
        if (m_bIdleEnd)
        {
            return;
        }

        m_fTimeTick += fDelta;
        // Once the flag is set the timer stops, and Enter resets both for the next pause.
        if (m_fTimeTick > 3f)
        {
            m_bIdleEnd = true;
        }
    }
    #endregion
}

public class NPCFSMStateAttackLongDistance : FSMState
{
    public NPCFSMStateAttackLongDistance(StateID eID, FSMControl kControl)
        : base(eID, kControl)
    {

    }
    public override StateID CheckTransitions()
    {
        NPC kNpc = (NPC)m_kControl;
        if (kNpc.GetDeath())
        {
            return StateID.UNIT_SID_DEATH;
        }

        if (kNpc.GetSufferTuji())
        {
            kNpc.SetSufferTuji(false);
            return StateID.UNIT_SID_SUFFER_TUJI;
        }

        if (kNpc.GetSufferYingji())
        {
            kNpc.SetSufferYingji(false);
            return StateID.UNIT_SID_SUFFER_YINGJI;
        }

        StateID eWarriorID = kNpc.GetWarrior().GetCommander().GetCurrentStateID();
        // While the commander idles, moves or chases, a soldier that has arrived at its target
        // keeps its ranged attack, and one that has not goes back to follow.
        if (eWarriorID == StateID.UNIT_SID_IDLE || eWarriorID == StateID.UNIT_SID_MOVE || eWarriorID == StateID.UNIT_SID_CHASE)
        {
            if(!kNpc.ArriveTarget())
            {
                return StateID.UNIT_SID_FOLLOW;
            }
        }
        else if (eWarriorID == StateID.UNIT_SID_ATTACK)
        {
            // A melee commander sends the soldier straight to attack, skipping the approach state.
            return StateID.UNIT_SID_ATTACK;
        }
        else if (eWarriorID == StateID.UNIT_SID_WIN)
        {
            return StateID.UNIT_SID_WIN;
        }
        return m_eID;
    }

    public override void Enter()
    {
        Unit kUnit = (Unit)m_kControl;
        kUnit.PlayAnim("longdist-attack");
    }
}

public class NPCFSMStateEscape : FSMState
{
    private bool m_bEscapeEnd;
    private Vector3 m_kEscapeTarget;
    public NPCFSMStateEscape(StateID eID, FSMControl kControl)
        : base(eID, kControl)
    {
    }

    public override StateID CheckTransitions()
    {
        NPC kNpc = (NPC)m_kControl;
        if (kNpc.GetDeath())
        {
            return StateID.UNIT_SID_DEATH;
        }

        if (kNpc.GetSufferTuji())
        {
            kNpc.SetSufferTuji(false);
            return StateID.UNIT_SID_SUFFER_TUJI;
        }

        if (kNpc.GetSufferYingji())
        {
            kNpc.SetSufferYingji(false);
            return StateID.UNIT_SID_SUFFER_YINGJI;
        }

        StateID eWarriorID = kNpc.GetWarrior().GetCommander().GetCurrentStateID();
        if (eWarriorID == StateID.UNIT_SID_MOVE || eWarriorID == StateID.UNIT_SID_IDLE)
        {
            return StateID.UNIT_SID_FOLLOW;
        }
        else if (eWarriorID == StateID.UNIT_SID_ATTACK)
        {
            if (m_bEscapeEnd)
            {
                return StateID.UNIT_SID_ATTACK_APPROACH;
            }
        }
        else if (eWarriorID == StateID.UNIT_SID_ATTACK_LONGDISTANCE)
        {
            return StateID.UNIT_SID_ATTACK_LONGDISTANCE;
        }
        else if (eWarriorID == StateID.UNIT_SID_WIN)
        {
            return StateID.UNIT_SID_WIN;
        }

        return m_eID;
    }

    public override void Enter()
    {
        m_bEscapeEnd = false;
        NPC kNpc = (NPC)m_kControl;
        // The escape target is a random point within 4 units on the XZ plane, keeping the current
        // height.
        Vector2 kOffset = UnityEngine.Random.insideUnitCircle * 4f;
        m_kEscapeTarget = kNpc.GetPos();
        m_kEscapeTarget.x += kOffset.x;
        m_kEscapeTarget.z += kOffset.y;
        kNpc.PlayAnim("run");
        base.Enter();
    }

    public override void Update(float fDelta)
    {
        if (m_bEscapeEnd)
        {
            return;
        }

        NPC kNpc = (NPC)m_kControl;
        Vector3 kDistVector = m_kEscapeTarget - kNpc.GetPos();
        // Within 0.1 of the escape point the run ends, and the soldier waits here until the
        // commander's state moves it on.
        if (kDistVector.magnitude < 0.1f)
        {
            m_bEscapeEnd = true;
            return;
        }

        kNpc.SetTargetPos(m_kEscapeTarget);
        // Target and a fixed speed of 3 are set again on each update toward the same escape point.
        Vector3 kVel = (m_kEscapeTarget - kNpc.GetPos()).normalized * 3f;
        kNpc.SetVel(kVel);
    }
}

public class NPCFSMStateFollow : FSMState
{
    public NPCFSMStateFollow(StateID eID, FSMControl kControl)
    : base(eID, kControl)
    {
    }

    #region FSMState Members
    public override StateID CheckTransitions()
    {
        NPC kNpc = (NPC)m_kControl;
        if (kNpc.GetDeath())
        {
            return StateID.UNIT_SID_DEATH;
        }

        if (kNpc.GetSufferTuji())
        {
            kNpc.SetSufferTuji(false);
            return StateID.UNIT_SID_SUFFER_TUJI;
        }

        if (kNpc.GetSufferYingji())
        {
            kNpc.SetSufferYingji(false);
            return StateID.UNIT_SID_SUFFER_YINGJI;
        }

        StateID eWarriorID = kNpc.GetWarrior().GetCommander().GetCurrentStateID();
        // A commander at idle ends the follow only once this soldier has reached its own target;
        // otherwise the base transitions decide.
        if (eWarriorID == StateID.UNIT_SID_IDLE)
        {
            if (kNpc.ArriveTarget()) 
            {
                return StateID.UNIT_SID_IDLE;
            }
        }
        else if (eWarriorID == StateID.UNIT_SID_ATTACK)
        {
            return StateID.UNIT_SID_ATTACK_APPROACH;
        }
        else if (eWarriorID == StateID.UNIT_SID_ATTACK_LONGDISTANCE)
        {
            return StateID.UNIT_SID_ATTACK_LONGDISTANCE;
        }
        else if (eWarriorID == StateID.UNIT_SID_WIN)
        {
            return StateID.UNIT_SID_WIN;
        }

        return base.CheckTransitions();
    }

    public override void Enter()
    {
        NPC kNpc = (NPC)m_kControl;
        kNpc.PlayAnim("run");
        base.Enter();
    }

    public override void Update(float fDelta)
    {
        base.Update(fDelta);
        // v0 is rolled on each update between 1.6 and 2.3 and acts as a time divisor: distance /
        // v0 is the speed that would cover the gap in v0 seconds.
        float v0 = 1.5f + UnityEngine.Random.Range(0.1f, 0.8f);

        NPC kNpc = (NPC)m_kControl;
        Vector3 kVel = kNpc.GetWarrior().GetCommander().GetVel();
        float v1 = kVel.magnitude;
        Vector3 distanceVector = kNpc.GetTargetPos() - kNpc.GetPos();
        // Speed is the largest of 1, the commander's speed and distance / v0, times a random 0.5
        // to 2.5; a gap of 4 with v0 2 and commander speed 0.5 gives max(1, 0.5, 2) = 2, scaled to
        // between 1 and 5.
        float v2 = Mathf.Max(
                            Mathf.Max(1f, v1),
                            distanceVector.magnitude / v0
                            ) * UnityEngine.Random.Range(0.5f, 2.5f);
        Vector3 vel = distanceVector.normalized * v2;
        kNpc.SetVel(vel.z, vel.x);
    }
    #endregion
}
