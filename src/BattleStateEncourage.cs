using UnityEngine;

/// <summary>
/// Shows the encourage banner with the morale the formation earned (none when it earned none),
/// then the morale bar and warrior buttons, and moves on to the fighting.
/// </summary>
public class BattleStateEncourage : FSMState
{
    private const float BANNER_TIME = 2f;
    private float m_fTime;

    public BattleStateEncourage(StateID eID, FSMControl kControl) : base(eID, kControl)
    {
    }

    public override StateID CheckTransitions()
    {
        if (m_fTime >= BANNER_TIME || Singleton<SYSBattleSystem>.Instance().m_fEncourageMoral <= 0f)
        {
            return StateID.BT_SID_FIGHTING;
        }
        return m_eID;
    }

    public override void Update(float fDelta)
    {
        m_fTime += fDelta;
    }

    public override void Enter()
    {
        m_fTime = 0f;
        int nMorale = Mathf.RoundToInt(Singleton<SYSBattleSystem>.Instance().m_fEncourageMoral);
        if (nMorale > 0)
        {
            Game.Instance().GetBattlefield().m_kUIBattlefield.ShowEncourageRoot(true, nMorale, false);
        }
    }

    public override void Exit()
    {
        UIBattlefield kUI = Game.Instance().GetBattlefield().m_kUIBattlefield;
        kUI.ShowEncourageRoot(false, 1, true);
        kUI.ShowMoraleBar(true);
        kUI.bFlagFirstShowBtn = true;
        kUI.ShowWarriorsBtnRoot(true);
    }
}
