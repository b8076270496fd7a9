/*
 * Each Update reads the monitored warrior's skill targets from the logic layer for two slots, 0
 * and 1. Each slot is turned into a side, a five-bit warrior mask, a center index with its side,
 * and a positive flag. HP-bar flags and target circles are redrawn only when either slot differs
 * from the cached pair. Pause stashes the monitored ID, sets it to -1 and clears the display;
 * Resume restores the stashed ID. While the ID is -1, every Update clears the display and the
 * cache.
 */
using UnityEngine;

public class SkillTargetsUpdater
{
	/// <summary>
	/// -1 means no warrior is monitored, and Update then only clears the display.
	/// </summary>
	private int m_nMornitorWarrior = -1;
	private int m_nPauseWarrior = -1;
	
	private struct _targetFlag
	{
		public int iSide;
		public int iMask;
		public int positive;
		public ESide centerSide;
		public int centerid;
		public void Clear()
		{
			iSide = 0;
			iMask = 0;
			positive = 0;
			centerid = 0;
		}
		public bool Equal(_targetFlag stFlag)
		{
			return (stFlag.iSide == iSide && stFlag.iMask == iMask && stFlag.positive == positive && stFlag.centerid == centerid);
		}
	};
	
	private class _targetState
	{
		public _targetFlag[] m_State = new _targetFlag[2];
		public _targetState()
		{
		}
		
		public void Clear()
		{
			m_State[0].Clear();
			m_State[1].Clear();
		}
	};
	
	/// <summary>
	/// Holds the two slots drawn last, so Update can skip redrawing when nothing changed.
	/// </summary>
	private _targetState m_LastTarget = new _targetState();

	public SkillTargetsUpdater()
	{
	}
	
	public void SetMornitorWarriorID(int nId)
	{
		m_nMornitorWarrior = nId;
	}
	
	public void Pause()
	{
		m_nPauseWarrior = m_nMornitorWarrior;
		m_nMornitorWarrior = -1;
		m_LastTarget.Clear();
		Game.Instance().GetBattlefield().GetUIHPMgr().ClearSkillTargetFlag();
		ClearAll();
	}
	
	public void Resume()
	{
		m_nMornitorWarrior = m_nPauseWarrior;
		m_nPauseWarrior = -1;
	}
	
	public void Update()
	{
		if (m_nMornitorWarrior == -1)
		{
			Game.Instance().GetBattlefield().GetUIHPMgr().ClearSkillTargetFlag();
			ClearAll();
			m_LastTarget.Clear();
			return;
		}
		
		_targetFlag stFlag1, stFlag2;
		int side = 0, mask=0, center=-1, positive=1;
		LogicDllInterface.GetRedSideSkillTagets(m_nMornitorWarrior,0, ref side, ref mask, ref center, ref positive);
		stFlag1.iSide = side;
		stFlag1.iMask = mask;
		// Centers 5 and above belong to Blue and are shifted down by 5. For example, center 7
		// gives centerid 2 on Blue and center 3 gives centerid 3 on Red. A center of -1 gives
		// SIDE_Count, which _setSkillCircle ignores.
		stFlag1.centerid = (center<5)?center:center - 5;
		stFlag1.positive = positive;
		if (center == -1)
			stFlag1.centerSide = ESide.SIDE_Count;
		else
		{
			if (center >= 5)
				stFlag1.centerSide = ESide.SIDE_Blue;
			else
				stFlag1.centerSide = ESide.SIDE_Red;
		}
		
		// The same ref variables are reused for slot 1, so they are fully reassigned before
		// stFlag2 is built.
		LogicDllInterface.GetRedSideSkillTagets(m_nMornitorWarrior,1, ref side, ref mask, ref center, ref positive);
		stFlag2.iSide = side;
		stFlag2.iMask = mask;
		stFlag2.centerid = (center<5)?center:center - 5;
		stFlag2.positive = positive;
		if (center == -1)
			stFlag2.centerSide = ESide.SIDE_Count;
		else
		{
			if (center < 5)
				stFlag2.centerSide = ESide.SIDE_Red;
			else
				stFlag2.centerSide = ESide.SIDE_Blue;
		}
		// The old flags and circles are cleared before both slots are drawn, so marks from earlier
		// targets do not linger. The cache is updated only after drawing.
		if (!m_LastTarget.m_State[0].Equals(stFlag1) || !m_LastTarget.m_State[1].Equals(stFlag2))
		{
			Game.Instance().GetBattlefield().GetUIHPMgr().ClearSkillTargetFlag();
			ClearAll();
			_setSkillFlag((ESide)stFlag1.iSide, stFlag1.iMask, stFlag1.positive);
			_setSkillCircle(stFlag1.centerSide, stFlag1.centerid, stFlag1.positive);
			_setSkillFlag((ESide)stFlag2.iSide, stFlag2.iMask, stFlag2.positive);
			_setSkillCircle(stFlag2.centerSide, stFlag2.centerid, stFlag2.positive);
			
			m_LastTarget.m_State[0] = stFlag1;
			m_LastTarget.m_State[1] = stFlag2;
		}
	}
	
	public void ClearAll()
	{
		// Index -1 is what clears a side's circle. With mask 0, _setSkillFlag shows nothing, so
		// the HP-bar flags are cleared by ClearSkillTargetFlag instead.
		_setSkillCircle(ESide.SIDE_Red, -1, 0);
		_setSkillCircle(ESide.SIDE_Blue, -1, 0);
		_setSkillFlag(ESide.SIDE_Red, 0, 0);
		_setSkillFlag(ESide.SIDE_Blue, 0, 0);
	}
	
	private void _setSkillFlag(ESide side, int idMask, int nPositive)
	{
		// Only the low five bits are read, and bit i marks warrior slot i on that side. For
		// example, mask 5 (binary 101) flags slots 0 and 2. Flags are green when nPositive is
		// greater than 0 and red otherwise.
		for (int i=0; i<5; ++i)
		{
			if (((1<<i) & idMask) != 0)
				Game.Instance().GetBattlefield().GetUIHPMgr().ShowSkillTagetFlag(side, i, true, nPositive > 0?UIHPBarItem.COLOR.GREEN:UIHPBarItem.COLOR.RED);
		}
	}
	
	private void _setSkillCircle(ESide side, int nIndex, int nPositive)
	{
		// SIDE_Count means the slot has no center, so no circle is set.
		if (side == ESide.SIDE_Count)
			return;
		Battlefield bt = Game.Instance().GetBattlefield();
		BattleWarriors warriors = bt.GetWarriors();
		warriors.SetSkillCircle(side, nIndex, nPositive>0?SkillTargetCircle.Color.Green:SkillTargetCircle.Color.Red);
	}
}
