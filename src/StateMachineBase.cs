/// <summary>
/// Tracks a list of registered states, an optional default and the active state, switching by
/// exiting the old state before entering the new one.
/// </summary>
internal abstract class StateMachineBase<STATE_ID_T>
{
	private System.Collections.Generic.List<StateMachineStateBase<STATE_ID_T>> _states;

	private StateMachineStateBase<STATE_ID_T> _defaultState;

	private StateMachineStateBase<STATE_ID_T> _currentState;

	public StateMachineBase()
	{
		this._states = new System.Collections.Generic.List<StateMachineStateBase<STATE_ID_T>>();
	}

	public void AddState(StateMachineStateBase<STATE_ID_T> state, bool asDefault)
	{
		this._states.Add(state);
		if (asDefault)
		{
			this._defaultState = state;
		}
	}

	public StateMachineStateBase<STATE_ID_T> GetCurrentState()
	{
		return this._currentState;
	}

	private void _GoToState(StateMachineStateBase<STATE_ID_T> targetState)
	{
		// A null target changes nothing, and neither Exit nor Enter runs.
		if (targetState == null)
		{
			return;
		}
		if (this._currentState != null)
		{
			this._currentState.Exit();
		}
		targetState.Enter();
		// Set after Enter, so GetCurrentState still returns the exited state while Enter runs.
		this._currentState = targetState;
	}
}
