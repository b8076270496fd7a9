using UnityEngine;

/// <summary>
/// After the fighting: holds while the story's end dialog shows, then opens the result screen
/// (win or loss and the stars) and moves on to the result.
/// </summary>
public class BattleStateEndConversation : FSMState
{
    public BattleStateEndConversation(StateID eID, FSMControl kControl) : base(eID, kControl)
    {
    }

    public override StateID CheckTransitions()
    {
        if (!Singleton<SYSTaskSystem>.Instance().GetDialogShow())
        {
            return StateID.BT_SID_RESULT;
        }
        return m_eID;
    }

    public override void Enter()
    {
        Singleton<SYSBattleSystem>.Instance().SetCurBattleDialogState(SYSBattleSystem.BATTLE_CONVERSATION.BC_BATTLE_END_CONVERSATION);
    }

    /// <summary>The stars past the win's first are shown as troop stars (up to 2), then military ones.</summary>
    public override void Exit()
    {
        SYSBattleSystem kSys = Singleton<SYSBattleSystem>.Instance();
        kSys.SetCurBattleDialogState(SYSBattleSystem.BATTLE_CONVERSATION.BC_NONE);
        int nExtra = Mathf.Max(0, kSys.m_iGetStars - 1);
        int nTroop = Mathf.Min(2, nExtra);
        Game.Instance().GetBattlefield().ShowBattleResultUI(kSys.m_bWin, kSys.m_iGetStars, nTroop, nExtra - nTroop);
    }
}
