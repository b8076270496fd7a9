/*
 * Builds one Warrior per group definition, in definition order, then forwards per-frame updates,
 * pause, resume, skill-circle display and resource release to each of them. Readiness is tracked
 * by a coroutine that polls the warriors in list order and sets IsInitialized only when every one
 * reports ready.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>One side's warriors, built from its MilitaryDesc in order (index = position on the side).</summary>
public class WarriorList
{
    public float m_fMorale;
    private List<Warrior> m_lsWarriors = new List<Warrior>();

    public WarriorList(MilitaryDesc kDef, ESide eSide)
    {
        IsInitialized = false;
        for (int i = 0; i < kDef.GetGroupDefCount(); ++i)
        {
            // The bool argument is true only for the red side, and i is the same index that
            // GetWarriorAt later uses.
            m_lsWarriors.Add(new Warrior(kDef.GetGroupDefAt(i), eSide == ESide.SIDE_Red, this, eSide, i));
        }
        // IsInitialized stays false until this coroutine finishes; with no group definitions it
        // finishes without waiting on anything.
        Game.Instance().StartCoroutine(_WaitWarriors());
    }

    public bool IsInitialized { get; private set; }

    private IEnumerator _WaitWarriors()
    {
        foreach (Warrior kWarrior in m_lsWarriors)
        {
            while (!kWarrior.IsInitialized)
            {
                yield return null;
            }
        }
        IsInitialized = true;
    }

    public int GetWarriorCount()
    {
        return m_lsWarriors.Count;
    }

    public Warrior GetWarriorAt(int nIndex)
    {
        // Out-of-range indexes, negative or at least Count, give null instead of throwing.
        return nIndex >= 0 && nIndex < m_lsWarriors.Count ? m_lsWarriors[nIndex] : null;
    }

    public void Update(float fDelta)
    {
        foreach (Warrior kWarrior in m_lsWarriors)
        {
            kWarrior.Update(fDelta);
        }
    }

    public void Pause()
    {
        foreach (Warrior kWarrior in m_lsWarriors)
        {
            kWarrior.Pause();
        }
    }

    public void Resume()
    {
        foreach (Warrior kWarrior in m_lsWarriors)
        {
            kWarrior.Resume();
        }
    }

    public void SetSkillCircle(int nIndex, SkillTargetCircle.Color eClr)
    {
        Warrior kWarrior = GetWarriorAt(nIndex);
        // A negative index such as -1 clears every circle, while an index past the end does
        // nothing.
        if (nIndex < 0)
        {
            ClearAllSkillCircle();
        }
        else if (kWarrior != null)
        {
            kWarrior.SetSkillRangeCircle(true, eClr);
        }
    }

    public void ClearAllSkillCircle()
    {
        foreach (Warrior kWarrior in m_lsWarriors)
        {
            kWarrior.SetSkillRangeCircle(false);
        }
    }

    public void ReleaseResource()
    {
        foreach (Warrior kWarrior in m_lsWarriors)
        {
            kWarrior.ReleaseResource();
        }
        m_lsWarriors.Clear();
    }
}
