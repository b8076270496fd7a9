/// <summary>
/// Waits for MN_BattleResultUIClose, then picks the next state from the battle system. Replay mode
/// goes to the exit state, battle type 3 with a win goes to the activity state, types 2 and 7 go to
/// the lottery, and any other case exits. The checks run in that order, so a replay always exits.
/// Exit removes the listener and closes the result UI.
/// </summary>
public class BattleStateResult : FSMState
{
	private bool m_bShowResultFinished;

	public BattleStateResult(StateID eID, FSMControl kControl) : base(eID, kControl)
	{
	}

	public override StateID CheckTransitions()
	{
		if (this.m_bShowResultFinished)
		{
			if (Singleton<SYSBattleSystem>.Instance().GetModeRunning(EDllRunMode.RM_REPLAY))
			{
				return StateID.BT_SID_EXIT;
			}
			if (Singleton<SYSBattleSystem>.Instance().GetBattleType() == 3 && Singleton<SYSBattleSystem>.Instance().m_bWin)
			{
				return StateID.BT_SID_ACTIVITY;
			}
			if (Singleton<SYSBattleSystem>.Instance().GetBattleType() == 2 || Singleton<SYSBattleSystem>.Instance().GetBattleType() == 7)
			{
				return StateID.BT_SID_LOTTERY;
			}
			return StateID.BT_SID_EXIT;
		}
		return base.m_eID;
	}

	public override void Update(float fDelta)
	{
	}

	public override void Enter()
	{
		MessageHelper.AddListener(MessageName.MN_BattleResultUIClose, new MessageHandler(this.OnMsgResultUIClose));
	}

	public override void Exit()
	{
		MessageHelper.RemoveListener(MessageName.MN_BattleResultUIClose, new MessageHandler(this.OnMsgResultUIClose));
		Game.Instance().GetBattlefield().CloseBattleResultUI();
	}

	private void OnMsgResultUIClose()
	{
		this.m_bShowResultFinished = true;
	}
}
