/// <summary>
/// Default state of the battle machine. Enter subscribes to the battlefield's opening-show
/// completed event and starts the opening show, and that event sets a flag that makes
/// CheckTransitions move to the start conversation. Exit unsubscribes, and Update does nothing.
/// </summary>
public class BattleStateShowAround : FSMState
{
	private bool m_bGoToNextState;

	public BattleStateShowAround(StateID eID, FSMControl kControl) : base(eID, kControl)
	{
	}

	public override StateID CheckTransitions()
	{
		if (this.m_bGoToNextState)
		{
			return StateID.BT_SID_BATTLE_START_CONVERSATION;
		}
		return base.m_eID;
	}

	public override void Update(float fDelta)
	{
	}

	public override void Enter()
	{
		EventCenter.Battlefield.OpeningShowCompletedEvent += new EventCenter.Battlefield.OpeningShowCompletedHandler(this.OnBattlefieldOpeningShowCompleted);
		Game.Instance().GetBattlefield().BattleEffectCtlr.ActivateOpeningShow();
	}

	public override void Exit()
	{
		EventCenter.Battlefield.OpeningShowCompletedEvent -= new EventCenter.Battlefield.OpeningShowCompletedHandler(this.OnBattlefieldOpeningShowCompleted);
	}

	private void OnBattlefieldOpeningShowCompleted()
	{
		this.m_bGoToNextState = true;
	}
}
