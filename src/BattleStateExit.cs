/// <summary>Leaves the battle: back to the scene the battle was started from.</summary>
public class BattleStateExit : FSMState
{
    public BattleStateExit(StateID eID, FSMControl kControl) : base(eID, kControl)
    {
    }

    public override void Enter()
    {
        Singleton<SYSBattleSystem>.Instance().m_eCurBattleConversation = SYSBattleSystem.BATTLE_CONVERSATION.BC_NONE;
        Game.Instance().LoadScene(SYSInfoSystem.Instance().GetLastScene(), true, true, 0);
    }
}
