/// <summary>
/// On Enter, sets the battle dialog state to the start conversation, broadcasts a pause and
/// activates the backstage effect. It moves to the encourage state as soon as the task system
/// reports no dialog showing. Exit clears the dialog state and broadcasts the unpause.
/// </summary>
public class BattleStateStartConversation : FSMState
{
	public BattleStateStartConversation(StateID eID, FSMControl kControl) : base(eID, kControl)
	{
	}

	public override StateID CheckTransitions()
	{
		if (!Singleton<SYSTaskSystem>.Instance().GetDialogShow())
		{
			return StateID.BT_SID_ENCOURAGE;
		}
		return base.m_eID;
	}

	public override void Update(float fDelta)
	{
	}

	public override void Enter()
	{
		Singleton<SYSBattleSystem>.Instance().SetCurBattleDialogState(SYSBattleSystem.BATTLE_CONVERSATION.BC_BATTLE_START_CONVERSATION);
		MessageHelper.Broadcast<bool>(MessageName.MN_BattlePause, true);
		Game.Instance().GetBattlefield().BattleEffectCtlr.ActivateBackstage();
	}

	public override void Exit()
	{
		Singleton<SYSBattleSystem>.Instance().SetCurBattleDialogState(SYSBattleSystem.BATTLE_CONVERSATION.BC_NONE);
		MessageHelper.Broadcast<bool>(MessageName.MN_BattlePause, false);
	}
}
