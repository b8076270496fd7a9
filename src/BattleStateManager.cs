/// <summary>
/// Builds the battle state machine, registering the show-around, start conversation, encourage,
/// fighting, end conversation, result, lottery, activity and exit states, with show-around as the
/// default. No transitions are set up here: each state's CheckTransitions returns the next state
/// ID, and Update passes the frame delta to UpdateMachine.
/// </summary>
public class BattleStateManager : FSMControl
{
	public BattleStateManager()
	{
		BattleStateShowAround battleStateShowAround = new BattleStateShowAround(StateID.BT_SID_SHOW_AROUND, this);
		this.m_kMachine.AddState(battleStateShowAround);
		this.m_kMachine.SetDefaultState(battleStateShowAround);
		this.m_kMachine.AddState(new BattleStateStartConversation(StateID.BT_SID_BATTLE_START_CONVERSATION, this));
		this.m_kMachine.AddState(new BattleStateEncourage(StateID.BT_SID_ENCOURAGE, this));
		this.m_kMachine.AddState(new BattleStateFighting(StateID.BT_SID_FIGHTING, this));
		this.m_kMachine.AddState(new BattleStateEndConversation(StateID.BT_SID_BATTLE_END_CONVERSATION, this));
		this.m_kMachine.AddState(new BattleStateResult(StateID.BT_SID_RESULT, this));
		this.m_kMachine.AddState(new BattleStateLottery(StateID.BT_SID_LOTTERY, this));
		this.m_kMachine.AddState(new BattleStateActivity(StateID.BT_SID_ACTIVITY, this));
		this.m_kMachine.AddState(new BattleStateExit(StateID.BT_SID_EXIT, this));
	}

	public void Update(float fDelta)
	{
		this.m_kMachine.UpdateMachine(fDelta);
	}
}
