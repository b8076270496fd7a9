/// <summary>After an activity battle is won: shows the activity's screen and waits for MN_BattleActivityFinish, then exits.</summary>
public class BattleStateActivity : FSMState
{
    private bool m_bFinished;

    public BattleStateActivity(StateID eID, FSMControl kControl) : base(eID, kControl)
    {
    }

    public override StateID CheckTransitions()
    {
        return m_bFinished ? StateID.BT_SID_EXIT : m_eID;
    }

    public override void Enter()
    {
        m_bFinished = false;
        MessageHelper.AddListener(MessageName.MN_BattleActivityFinish, OnActivityFinish);
        Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_ACTIVITY_GOLD_CARD);
    }

    public override void Exit()
    {
        MessageHelper.RemoveListener(MessageName.MN_BattleActivityFinish, OnActivityFinish);
    }

    private void OnActivityFinish()
    {
        m_bFinished = true;
    }
}
