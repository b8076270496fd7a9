/*
 * Ordered list of WarriorDesc entries for one side, filled by BattleWarriors._LoadWarriors and
 * read back by index.
 */
using UnityEngine;
using System.Collections.Generic;
public class MilitaryDesc
{
    public MilitaryDesc()
    {
        m_lsGroupDefs = new List<WarriorDesc>();
    }

    public void AddGroupDef(WarriorDesc kGroupDef)
    {
        m_lsGroupDefs.Add(kGroupDef);
    }

    public int GetGroupDefCount()
    {
        return m_lsGroupDefs.Count;
    }

    public WarriorDesc GetGroupDefAt(int nIndex)
    {
        return m_lsGroupDefs[nIndex];
    }

    List<WarriorDesc> m_lsGroupDefs;
}
