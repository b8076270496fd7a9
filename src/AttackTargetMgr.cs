using UnityEngine;

/// <summary>A warrior's melee target: the enemy warrior it fights, and for each of its units the enemy unit to strike.</summary>
public class AttackTargetMgr
{
    private int m_nTargetGID = -1;

    public AttackTargetMgr(Warrior kOwner)
    {
    }

    public void SetTargetWarrior(int nTargetGID)
    {
        m_nTargetGID = nTargetGID;
    }

    /// <summary>The unit of the same index on the target, or the nearest living one below it; false with no target or none alive.</summary>
    public bool GetUnitAttackTarget(int nUnitIndex, out Vector3 kPos)
    {
        kPos = Vector3.zero;
        Battlefield kField = Game.Instance().GetBattlefield();
        Warrior kTarget = m_nTargetGID < 0 || kField == null || kField.GetWarriors() == null ? null : kField.GetWarriors().GetWarriorByGlobalID(m_nTargetGID);
        if (kTarget == null || kTarget.m_bWarriorDead || kTarget.GetUnitCount() == 0 || kTarget.GetUnitAt(0) == null)
        {
            return false;
        }
        Unit kUnit = kTarget.FindFirstAliveUnitReverse(nUnitIndex % kTarget.GetUnitCount());
        if (kUnit == null)
        {
            return false;
        }
        kPos = kUnit.GetPos();
        return true;
    }
}
