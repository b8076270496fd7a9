/*
 * Base for battle units that carry a side and an index within that side, plus a global index: red
 * adds 0, blue adds 5, neutral adds 10, and any other side gives -1. For example, blue index 3
 * becomes 8, which is the ID BattleWarriors.GetWarriorByGlobalID resolves.
 */
using UnityEngine;
/// <summary>
/// 所有兵种的基类
/// </summary>
public class MiliBase
{
    public MiliBase(ESide eMySide, int nIndex)
    {
        m_eMySide = eMySide;
        m_nIndex = nIndex;
        if (ESide.SIDE_Blue == eMySide)
            m_nGlobalIndex = m_nIndex + 5;
        else if (ESide.SIDE_Red == eMySide)
            m_nGlobalIndex = m_nIndex;
        else if (ESide.SIDE_Neutral == eMySide)
            m_nGlobalIndex = m_nIndex + 10;
        else
            m_nGlobalIndex = -1;
    }

    public ESide GetSide()
    {
        return m_eMySide;
    }

    public int GetIndex()
    {
        return m_nIndex;
    }

    public int GetGlobalIndex()
    {
        return m_nGlobalIndex;
    }

    protected int m_nIndex;
    protected int m_nGlobalIndex;
    protected ESide m_eMySide;
}
