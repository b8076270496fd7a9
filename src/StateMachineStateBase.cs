/*
 * Abstract base for states identified by a generic ID fixed at construction; subclasses supply
 * Enter, Exit and an Update that yields a state ID.
 */
using UnityEngine;

abstract internal class StateMachineStateBase<STATE_ID_T> {
	public STATE_ID_T ID { get; private set; }
	
	public StateMachineStateBase(STATE_ID_T id) {
		ID = id;
	}
	
	public abstract void Enter();
	public abstract void Exit();
	public abstract STATE_ID_T Update();
}
