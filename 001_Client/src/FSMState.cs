/// <summary>
/// One state of a FiniteStateMachine: its id, what runs on entering, each frame and on leaving,
/// and the handling of an input code (true when the input was used).
/// </summary>
public abstract class FSMState<E, S>
{
    /// <summary>
    /// The owner of the machine; set by FiniteStateMachine.RegisterState.
    /// </summary>
    public E entity;

    public abstract S StateID { get; }

    public virtual void Enter()
    {
    }

    public virtual void Execute()
    {
    }

    public virtual void Exit()
    {
    }

    public virtual bool EventHandler(int param)
    {
        return false;
    }
}
