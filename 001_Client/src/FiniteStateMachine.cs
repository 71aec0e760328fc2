using System.Collections.Generic;

/// <summary>
/// States registered by id for one owner. ChangeState exits the current state, records it as the
/// previous state and then enters the new one, so Enter can already read GetPreviousState.
/// </summary>
public class FiniteStateMachine<E, S>
{
    private E _entity;
    private Dictionary<S, FSMState<E, S>> _states = new Dictionary<S, FSMState<E, S>>();
    private FSMState<E, S> _currentState;
    private FSMState<E, S> _previousState;

    public FiniteStateMachine(E entity)
    {
        _entity = entity;
    }

    public void RegisterState(FSMState<E, S> state)
    {
        state.entity = _entity;
        _states[state.StateID] = state;
    }

    public void ChangeState(S stateId)
    {
        FSMState<E, S> state = _states[stateId];
        if (_currentState != null)
        {
            _currentState.Exit();
        }
        _previousState = _currentState;
        _currentState = state;
        _currentState.Enter();
    }

    public void Update()
    {
        if (_currentState != null)
        {
            _currentState.Execute();
        }
    }

    public FSMState<E, S> GetCurrentState()
    {
        return _currentState;
    }

    public FSMState<E, S> GetPreviousState()
    {
        return _previousState;
    }
}
