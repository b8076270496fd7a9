/// <summary>After an activity battle is won: shows the gold card's screen waiting for the battle's result (the yellow battle goes back to the city) and waits for MN_BattleActivityFinish, then exits.</summary>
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
        // The yellow battle's screen comes back by itself in the city.
        int nActivityID = Singleton<SYSActivitySystem>.Instance().GetCurrentActivityID();
        m_bFinished = Singleton<SYSActivitySystem>.Instance().GetAcivity(nActivityID) is SYSActivityYellowBattle;
        UnityEngine.GameObject go = m_bFinished ? null : Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_ACTIVITY_GOLD_CARD);
        if (go != null)
        {
            go.SendMessage("SetActivityID", nActivityID);
            go.SendMessage("SetResult");
        }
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
