/// <summary>Leaves the battle: back to the scene the battle was started from.</summary>
public class BattleStateExit : FSMState
{
    public BattleStateExit(StateID eID, FSMControl kControl) : base(eID, kControl)
    {
    }

    public override void Enter()
    {
        SYSBattleSystem kSys = Singleton<SYSBattleSystem>.Instance();
        if (!kSys.GetModeRunning(EDllRunMode.RM_REPLAY))
        {
            Singleton<SYSDefeatGuideSystem>.Instance().OnBattleEnd(kSys.m_bWin, kSys.GetBattleType());
        }
        Game.Instance().LoadScene(SYSInfoSystem.Instance().GetLastScene(), true, true, 0);
    }
}
