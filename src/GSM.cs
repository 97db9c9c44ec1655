/*
 * Keeps the game's screens on a stack-based state machine, with one EventState per GameState
 * value, built in Init and started on Menu in Start. PushState and PopState only record a pending
 * change. Update runs the machine's own update first, then applies the recorded pops and then the
 * push, so at most one change takes effect per frame. GoFromMenuToLevelOne skips that queue and
 * pushes straight onto the machine.
 */
using UnityEngine;
using System;

public class GSM : MonoSingleton<GSM>
{
	// Version update every time after the moving the base.
	public const string VERSION = "1.0.6";

	public enum GameState
	{
		Menu,
		Settings,
		About,
		DailySelect,
		StageSelect,
		LevelSelect,
		Game,
		Pause,
		PaletteSelect,
		DailyQuestion,
		TryteView,
		
		GameStateCount,
	}
	
	public GameProgression	normal_progression;					// Set this in the inspector
	/// <summary>
	/// Picks the progression from StateGame's game type; for any type other than Stage or Daily it
	/// returns null.
	/// </summary>
	public GameProgression	progression								// Get the current progression of the player.
	{
		get
		{
			GameProgression	current	= null;

			switch( MonoSingleton<StateGame>.Instance.gameType )
			{
				case StateGame.GameType.Stage:	current	= normal_progression;								break;
				case StateGame.GameType.Daily:	current	= MonoSingleton<OnlineManager>.Instance.progression;break;
			}

			return current;
		}
	}
	
	private FiniteStateMachine	_FSM;
	private bool				_IsChangingState;
	private FSMState			_StateToChange;
	private bool				_PopCurrState;
	private int					_NumToPop = 1;
	
	private EventState[]		_GameStates;
	
	public override void Init()
	{
		Application.targetFrameRate = 60;
		QualitySettings.vSyncCount = 1;

		// Sized by the GameStateCount sentinel so that (int)state indexes every real state; new
		// states must be declared before GameStateCount.
		_GameStates = new EventState[(int)GameState.GameStateCount];
		
		for( int i = 0; i < _GameStates.Length; ++i )
		{
			_GameStates[i] = new EventState( ((GameState)i).ToString() );
		}
	}

	// Use this for initialization
	void Start()
	{
		_FSM = new FiniteStateMachine();
		
		_FSM.NewState( GetState( GameState.Menu ) );
	}
	
	// Update is called once per frame
	void Update()
	{
		_FSM.FSMUpdate();
		
		if( _IsChangingState )
		{
			if( _PopCurrState )
			{
				// Pops _NumToPop states, for example two after PopState(2).
				for( int i = _NumToPop; i > 0; --i )
				{
					_FSM.PopState();
				}
				_PopCurrState = false;
					
			}
			// The push runs after the pops, so PushState(x, true) replaces the top state with x.
			if( _StateToChange != null )
			{
				_FSM.PushState( _StateToChange );
				_StateToChange = null;
			}
			
			_IsChangingState = false;
		}
	}
	
	public	EventState this[GameState gs]
	{
		get { return GetState( gs ); }
	}

	public	EventState GetState( GameState state )
	{
		return _GameStates[(int)state];
	}
	
	public	EventState	CurrentState()
	{
		// The cast holds because every state pushed in this class is an EventState.
		return (EventState)_FSM.Peek();
	}
	
	public bool IsPaused()
	{
		return _FSM.HasState( this[GameState.Pause] );
	}

	public	void		PopState()
	{
		PopState(1);
	}

	public	void		PopState(int numToPop)
	{
		// A second request in the same frame is logged and dropped, so the first request wins.
		if( _IsChangingState )
		{
			Debug.Log("Tried to push/pop multiple states in one frame.");
			return;
		}

		_IsChangingState = true;
		_StateToChange = null;
		_PopCurrState = true;
		_NumToPop = numToPop;
	}
	
	public	void		PushState( GameState toChange )
	{
		PushState(toChange, false);
	}
	
	public	void		PushState( GameState toChange, bool popCurrState )
	{
		if( _IsChangingState )
		{
			Debug.Log("Tried to push/pop multiple states in one frame." );
			return;
		}
		
		_IsChangingState = true;
		_StateToChange = GetState( toChange );
		_PopCurrState = popCurrState;
		_NumToPop = 1;
	}
	
	public	void		GoFromMenuToLevelOne()
	{
		// StageSelect and LevelSelect are pushed beneath Game so that popping out of Game steps
		// back through the select screens.
		_FSM.PushState( this[GameState.StageSelect] );
		_FSM.PushState( this[GameState.LevelSelect] );
		
		MonoSingleton<StateGame>.Instance.SetStage(0);
		MonoSingleton<StateGame>.Instance.SetLevel(0);
		
		_FSM.PushState( this[GameState.Game] );
	}
}
