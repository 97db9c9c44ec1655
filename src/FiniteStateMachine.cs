using System.Collections.Generic;

/// <summary>
/// A stack of states: only the top one has focus.
/// </summary>
public class FiniteStateMachine
{
	private Stack<FSMState> _States = new Stack<FSMState>();

	public void NewState(FSMState a_State)
	{
		while( _States.Count > 0 )
			_States.Pop().Exit();
		PushState(a_State);
	}

	public void PushState(FSMState a_State)
	{
		if( _States.Count > 0 )
			_States.Peek().LostFocus();
		_States.Push(a_State);
		a_State.Enter();
	}

	public void PopState()
	{
		if( _States.Count > 0 )
			_States.Pop().Exit();
		if( _States.Count > 0 )
			_States.Peek().GainedFocus();
	}

	public FSMState Peek()
	{
		return _States.Count > 0 ? _States.Peek() : null;
	}

	public bool HasState(FSMState a_State)
	{
		return _States.Contains(a_State);
	}

	// Works on a copy, top first, so a handler may change the stack.
	public void FSMUpdate()
	{
		FSMState[] states = _States.ToArray();
		for( int i = 0; i < states.Length; ++i )
		{
			if( i == 0 )
				states[i].Update();
			else
				states[i].UnfocusedUpdate();
		}
	}
}
