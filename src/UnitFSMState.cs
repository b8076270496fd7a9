/*
 * State classes for the boss's finite state machine, each a subclass of a generic unit state that
 * overrides transition checks or entry actions. Each overridden CheckTransitions tests death
 * first, then the unit's position or the owning Warrior's group action, and returns its own state
 * when nothing applies. The idle and move states also refresh the group's formation positions on
 * every update.
 */
using UnityEngine;

public class BOSSFSMStateAttack : UnitFSMStateAttack
{
    public BOSSFSMStateAttack(StateID eID, FSMControl kControl)
        : base(eID, kControl)
    {

    }
    /// <summary>
    /// Leaving the target sends the boss back to the move state before a win is considered, so this
    /// state only takes win while the boss is at its target.
    /// </summary>
    public override StateID CheckTransitions()
    {
        Unit kUnit = (Unit)m_kControl;
        if (kUnit.GetDeath())
        {
            return StateID.UNIT_SID_DEATH;
        }

        if (IsFarFromTarget())
        {
            return StateID.UNIT_SID_MOVE;
        }


        if (IsWin())
        {
            return StateID.UNIT_SID_WIN;
        }

        return m_eID;
    }

    /// <summary>
    /// True whenever the unit has not yet arrived at its target position.
    /// </summary>
    public bool IsFarFromTarget()
    {
        Unit kUnit = (Unit)m_kControl;
        if (kUnit.ArriveTarget())
        {
            return false;
        }
        return true;
    }

    private bool IsWin()
    {
        Unit kUnit = (Unit)m_kControl;
        return kUnit.GetWarrior().GetAction() == Warrior.eGroupAction.GA_WIN;
    }
}

public class BOSSFSMStateAttackLongDistance : FSMState
{
    public BOSSFSMStateAttackLongDistance(StateID eID, FSMControl kControl)
        : base(eID, kControl)
    {

    }
    public override StateID CheckTransitions()
    {
        // Casts to BOSS, so this state only works on a boss controller.
        BOSS kBOSS = (BOSS)m_kControl;
        if (kBOSS.GetDeath())
        {
            return StateID.UNIT_SID_DEATH;
        }

        if (IsFarFromTarget())
        {
            return StateID.UNIT_SID_MOVE;
        }

        // A hand-to-hand group action switches the boss from ranged to melee attack while it stays
        // at its target.
        if (IsHand2HandAttacking())
        {
            return StateID.UNIT_SID_ATTACK;
        }

        if (IsWin())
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
    public bool IsFarFromTarget()
    {
        Unit kUnit = (Unit)m_kControl;
        if (kUnit.ArriveTarget())
        {
            return false;
        }
        return true;
    }

    protected bool IsHand2HandAttacking()
    {
        Unit kUnit = (Unit)m_kControl;
        return kUnit.GetWarrior().GetAction() == Warrior.eGroupAction.GA_HAND2HAND_ATTACK;
    }

    private bool IsWin()
    {
        Unit kUnit = (Unit)m_kControl;
        return kUnit.GetWarrior().GetAction() == Warrior.eGroupAction.GA_WIN;
    }
}

public class BOSSFSMStateDeath : UnitFSMStateDeath
{
    public BOSSFSMStateDeath(StateID eID, FSMControl kControl)
        : base(eID, kControl)
    {
    }
    public override void Enter()
    {
        base.Enter(); // just use unit's
    }

    public override void Update(float fDelta)
    {
        base.Update(fDelta); // just use unit's
    }
}

public class BOSSFSMStateIdle : UnitFSMStateIdle
{
    public BOSSFSMStateIdle(StateID eID, FSMControl kControl)
        : base(eID, kControl)
    {
    }

    #region FSMState Members
    public override StateID CheckTransitions()
    {
        BOSS kBoss = (BOSS)m_kControl;
        if (kBoss.GetDeath())
        {
            return StateID.UNIT_SID_DEATH;
        }

        // Idle leaves for move as soon as the boss is no longer at its target.
        if (IsFarFromTarget())
        {
            return StateID.UNIT_SID_MOVE;
        }

        if (IsWin())
        {
            return StateID.UNIT_SID_WIN;
        }

        return StateID.UNIT_SID_IDLE;
    }

    public override void Update(float fDelta)
    {
        base.Update(fDelta);
        BOSS kBoss = (BOSS)m_kControl;
        // Keeps the group's formation positions in step with the boss while it stands still; the
        // move state does the same while it moves.
        kBoss.GetWarrior().UpdateFormationPosition();
    }
    #endregion

    private bool IsWin()
    {
        Unit kUnit = (Unit)m_kControl;
        return kUnit.GetWarrior().GetAction() == Warrior.eGroupAction.GA_WIN;
    }
}

public class BOSSFSMStateMove : UnitFSMStateMove
{
    public BOSSFSMStateMove(StateID eID, FSMControl kControl)
        : base(eID, kControl)
    {
    }

    public override StateID CheckTransitions()
    {
        Unit kUnit = (Unit)m_kControl;
        if (kUnit.GetDeath())
        {
            return StateID.UNIT_SID_DEATH;
        }

        // Order matters here: death wins over every other check, and the melee check wins over the
        // ranged one.
        if (IsHand2HandAttacking())
        {
            return StateID.UNIT_SID_ATTACK;
        }

        if (IsLongDistanceSheji())
        {
            return StateID.UNIT_SID_ATTACK_LONGDISTANCE;
        }

        // A near-zero speed counts as stopped and returns to idle, after the attack checks: the
        // boss's idle state has no way into an attack.
        if (kUnit.GetVel().magnitude < 0.01f)
        {
            return StateID.UNIT_SID_IDLE;
        }

        // Win is checked last, so a moving boss with near-zero speed goes idle first and reaches
        // win from there.
        if (IsWin())
        {
            return StateID.UNIT_SID_WIN;
        }

        return m_eID;
    }

    public override void Update(float fDelta)
    {
        base.Update(fDelta);

        BOSS kBoss = (BOSS)m_kControl;
        kBoss.GetWarrior().UpdateFormationPosition();
    }

    private bool IsWin()
    {
        Unit kUnit = (Unit)m_kControl;
        return kUnit.GetWarrior().GetAction() == Warrior.eGroupAction.GA_WIN;
    }
}

public class BOSSFSMStateWin : UnitFSMStateWin
{
    public BOSSFSMStateWin(StateID eID, FSMControl kControl)
        : base(eID, kControl)
    {
    }

    public override void Enter()
    {
        Unit kUnit = (Unit)m_kControl;
        // Plays idle1 as the win pose, then runs the generic win entry.
        kUnit.PlayAnim("idle1");
        Debug.Log("-----------------boss enter win------------");
        base.Enter();
    }
}
