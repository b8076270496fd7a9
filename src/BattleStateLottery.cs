/// <summary>
/// Shows the battle lottery UI on Enter and waits for the MN_BattleLotteryUIClose message, which
/// sets m_bLotteryFinish so that CheckTransitions moves to the exit state. Update does nothing, so
/// only that message ends the state, and Exit removes the listener and closes the UI.
/// </summary>
public class BattleStateLottery : FSMState
{
	private bool m_bLotteryFinish;

	public BattleStateLottery(StateID eID, FSMControl kControl) : base(eID, kControl)
	{
	}

	public override StateID CheckTransitions()
	{
		if (this.m_bLotteryFinish)
		{
			return StateID.BT_SID_EXIT;
		}
		return base.m_eID;
	}

	public override void Update(float fDelta)
	{
	}

	public override void Enter()
	{
		MessageHelper.AddListener(MessageName.MN_BattleLotteryUIClose, new MessageHandler(this.OnLotteryFinished));
		Game.Instance().GetBattlefield().ShowBattleLotteryUI();
	}

	public override void Exit()
	{
		MessageHelper.RemoveListener(MessageName.MN_BattleLotteryUIClose, new MessageHandler(this.OnLotteryFinished));
		Game.Instance().GetBattlefield().CloseBattleLotteryUI();
	}

	public void OnLotteryFinished()
	{
		this.m_bLotteryFinish = true;
	}
}
