/*
 * Holds the registered states by ID and runs one of them at a time. The current state's Enter is
 * put off until the first UpdateMachine. After that, each update asks the current state for its
 * next ID, switches (Exit, then Enter) when that ID names a different registered state, and then
 * updates whichever state is current.
 */
using System.Collections.Generic;

/// <summary>Runs one FSMState at a time: enters the default first, then follows CheckTransitions each update.</summary>
public class FSMMachine
{
    private Dictionary<StateID, FSMState> m_kStates = new Dictionary<StateID, FSMState>();
    private FSMState m_kCurState;
    private bool m_bEntered;

    public void AddState(FSMState kState)
    {
        // Adding a second state with the same ID replaces the first.
        m_kStates[kState.m_eID] = kState;
    }

    public void SetDefaultState(FSMState kState)
    {
        m_kCurState = kState;
        // Entry waits for the next UpdateMachine, so Enter runs there rather than during setup.
        m_bEntered = false;
    }

    public StateID GetCurrentStateID()
    {
        // Throws NullReferenceException if no default state has been set.
        return m_kCurState.m_eID;
    }

    public void UpdateMachine(float fDelta)
    {
        if (m_kCurState == null)
        {
            return;
        }
        if (!m_bEntered)
        {
            m_bEntered = true;
            m_kCurState.Enter();
        }
        StateID eNext = m_kCurState.CheckTransitions();
        FSMState kNext;
        // An ID equal to the current one, or one never added, leaves the machine in its current
        // state without calling Exit.
        if (eNext != m_kCurState.m_eID && m_kStates.TryGetValue(eNext, out kNext))
        {
            m_kCurState.Exit();
            m_kCurState = kNext;
            kNext.Enter();
        }
        m_kCurState.Update(fDelta);
    }
}
