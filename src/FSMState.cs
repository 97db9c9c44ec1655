/// <summary>
/// A state of a FiniteStateMachine; the machine calls these as the stack changes.
/// </summary>
public abstract class FSMState
{
	public abstract void Enter();
	public abstract void Exit();
	public abstract void Update();
	public abstract void GainedFocus();
	public abstract void LostFocus();
	public abstract void UnfocusedUpdate();
}
