/// <summary>A state of an FSMControl's machine: CheckTransitions names the next state, its own ID to stay.</summary>
public class FSMState
{
    public StateID m_eID;
    public FSMControl m_kControl;

    public FSMState(StateID eID, FSMControl kControl)
    {
        m_eID = eID;
        m_kControl = kControl;
    }

    public virtual StateID CheckTransitions()
    {
        return m_eID;
    }

    public virtual void Enter()
    {
    }

    public virtual void Exit()
    {
    }

    public virtual void Update(float fDelta)
    {
    }
}
