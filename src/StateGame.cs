/*
 * Runs one level session as a small stage machine nested inside the GSM Game state. Awake hooks
 * the GSM Game enter, update and exit events and builds one EventState per GameStage. OnGameEnter
 * subscribes the stage handlers, and the first OnGameUpdate starts a FiniteStateMachine at
 * InitLevel. Stage handlers request changes through PushState, and OnGameUpdate applies them after
 * FSMUpdate by popping the current state and pushing the requested one. Play goes from InitLevel
 * to WithinLevel to EndingLevel, then to the next level, the reward stages, or an animated return
 * to stage select that pops two GSM states.
 */
using UnityEngine;
using System.Collections;

public class StateGame : MonoSingleton<StateGame>
{
    /// <summary>
    /// Chooses where OnInitLevelEnter gets its board: Stage from GSM progression, Generate from
    /// Generation, Daily from OnlineManager.
    /// </summary>
    public enum GameType
    {
        Stage,
        Generate,
        Daily
    }
    /// <summary>
    /// Values index _EventStates; GameStageCount only sizes that array and is never entered.
    /// </summary>
    public enum GameStage
    {
        InitLevel = 0,
        WithinLevel,
        EndingLevel,
        InitRewardTryte,
        WithinRewardTryte,
        EndingRewardTryte,
        GameStageCount
    };

    /// <summary>
    /// Completion threshold for stage and daily sets, and the level count HasNextLevel uses in
    /// Generate mode.
    /// </summary>
    public const int		MAX_STAGE_LEVEL				= 25;
    /// <summary>
    /// Enforced only by the two-argument SetGridSize.
    /// </summary>
    private const int		MIN_GRID					= 3;

    public GameType			gameType;

    private FiniteStateMachine	_FSM;
    /// <summary>
    /// Pending stage change: written by PushState, consumed and cleared in OnGameUpdate after
    /// FSMUpdate.
    /// </summary>
    private bool				_IsChangingState;
    private FSMState			_StateToChange;

    private int					_SelectedStage;
    private int					_SelectedLevel;

    private BoardLayout			_CurrBoard				= null;

    private EventState[]		_EventStates			= null;

	private IntVector2			_GridSize 				= new IntVector2(MIN_GRID, MIN_GRID);
    public int SizeX { get { return _GridSize.x; } }
    public int SizeY { get { return _GridSize.y; } }

	private bool				_FirstGameUpdate 		= true;

	private bool				_IsAnimating			= false;

	/// <summary>
	/// Set when a completion brings a set's completed count to MAX_STAGE_LEVEL; consumed once in
	/// OnEndingLevelUpdate.
	/// </summary>
	private bool				_IsRewardingTryte		= false;
    public bool IsRewardingTryte { get { return _IsRewardingTryte; } }

    private bool                did_exit_game           = false; // in case a level get's exited before loading is complete

    private string              _level_name             = string.Empty;

	public event Delegates.VoidDelegate	EventLevelLoaded;
	public event Delegates.VoidDelegate	EventLevelLoadedRewardTryte;

	public event Delegates.VoidDelegate EventLevelLoaded1;
	public event Delegates.VoidDelegate EventLevelLoaded2;

	public event Delegates.VoidDelegate EventEndingLevelEnter;

    /// <summary>
    /// True from InitRewardTryte entry until EndingRewardTryte finishes; SetPause refuses to pause
    /// while it is set.
    /// </summary>
    private bool _in_reward = false;

	#region Main

    public StateGame()
    {
    }

	/// <summary>
	/// Reads from GSM progression whatever gameType is, so _SelectedStage and _SelectedLevel must
	/// index a valid GSM board.
	/// </summary>
	public override void Init()
	{
        _CurrBoard = MonoSingleton<GSM>.Instance.progression[_SelectedStage][_SelectedLevel];
        _GridSize.x = _CurrBoard.size_x;
        _GridSize.y = _CurrBoard.size_y;
	}

	/// <summary>
	/// Each EventState is named after its GameStage through the enum's ToString.
	/// </summary>
	private void Awake()
	{
        MonoSingleton<GSM>.Instance[GSM.GameState.Game].EventEnter += OnGameEnter;
        MonoSingleton<GSM>.Instance[GSM.GameState.Game].EventUpdate += OnGameUpdate;
        MonoSingleton<GSM>.Instance[GSM.GameState.Game].EventExit  += OnGameExit;

        _EventStates = new EventState[(int)GameStage.GameStageCount];

        for (int i = 0; i < _EventStates.Length; ++i)
        {
            _EventStates[i] = new EventState(((GameStage)i).ToString());
        }
	}
	
	/// <summary>
	/// These subscriptions run on every game entry; OnGameExit calls CleanUpEvents on each
	/// EventState before the next entry.
	/// </summary>
	void OnGameEnter()
	{
		_FirstGameUpdate = true;

		_IsAnimating = false;

        GetState(GameStage.InitLevel).EventEnter		+= OnInitLevelEnter;
        GetState(GameStage.InitLevel).EventUpdate		+= OnInitLevelUpdate;

        GetState(GameStage.WithinLevel).EventEnter		+= OnWithinLevelEnter;
        GetState(GameStage.WithinLevel).EventUpdate		+= OnWithinLevelUpdate;

        GetState(GameStage.EndingLevel).EventEnter		+= OnEndingLevelEnter;
        GetState(GameStage.EndingLevel).EventUpdate		+= OnEndingLevelUpdate;
        GetState(GameStage.EndingLevel).EventExit		+= OnEndingLevelExit;
		
        GetState(GameStage.InitRewardTryte).EventEnter  += OnInitRewardTryteEnter;
        GetState(GameStage.InitRewardTryte).EventUpdate += OnInitRewardTryteUpdate;

        GetState(GameStage.WithinRewardTryte).EventEnter  += OnWithinRewardEnter;
        GetState(GameStage.WithinRewardTryte).EventUpdate += OnWithinRewardUpdate;

        GetState(GameStage.EndingRewardTryte).EventEnter  += OnEndingRewardEnter;
        GetState(GameStage.EndingRewardTryte).EventUpdate += OnEndingRewardUpdate;
	}

	/// <summary>
	/// The machine is built on the first update after entry, starting at InitLevel.
	/// </summary>
	void OnGameUpdate() 
	{
        if (_FirstGameUpdate)
		{
			_FirstGameUpdate = false;
		
            _FSM = new FiniteStateMachine();
            _FSM.NewState(GetState(GameStage.InitLevel));
		}

        // Handlers run here and may call PushState; the change below is then applied in the same
        // frame, so a handler that requested a change is not run again first.
        _FSM.FSMUpdate();

		if (_IsChangingState) 
		{
			if (_StateToChange != null) 
			{
                // Pop then push replaces the top state instead of stacking stages.
                _FSM.PopState();
                _FSM.PushState(_StateToChange);

				_StateToChange = null;
			}

			_IsChangingState = false;
		}

        // go to pause if the player hits menu or escape
        if (Input.GetKeyDown(KeyCode.Menu) || Input.GetKeyDown(KeyCode.Escape))
        {
            SetPause();
        }
	}
	
	/// <summary>
	/// Setting did_exit_game stops a pending WaitLevelLoadedEvents from raising its later events.
	/// </summary>
	void OnGameExit() 
	{
        did_exit_game = true;
        // A reward not yet begun is dropped with the game, so it cannot follow a later level.
        _IsRewardingTryte = false;

        _FSM.PopState();

        foreach (EventState es in _EventStates)
        {
            es.CleanUpEvents();
        }

        // exiting the level, return to the first level
        _SelectedLevel = 0;
	}

	#endregion

	#region InitLevel

    /// <summary>
    /// Builds the display name: stage_id "A" with level index 4 gives level_id 5, padded to "05",
    /// so the name is "A 05"; in Generate mode stage_id is empty, giving " 05".
    /// </summary>
    void OnInitLevelEnter()
	{
        _level_name = string.Empty;
        string stage_id = gameType == GameType.Generate ? string.Empty : MonoSingleton<GSM>.Instance.progression[MonoSingleton<StateGame>.Instance.GetCurrentStage()].stage_id;
        int level_id = GetCurrentLevel()+1;
        string sLevelId = level_id.ToString();

        if (level_id < 10)
            sLevelId = "0" + sLevelId;

        _level_name = stage_id + " " + sLevelId;

        _CurrBoard = null;
        switch (gameType)
        {
            case GameType.Stage:
			    _CurrBoard = MonoSingleton<GSM>.Instance.progression[_SelectedStage][_SelectedLevel];
			    break;
            case GameType.Generate:
                // The seed is advanced before generating, so each Generate level entry uses a new
                // seed value.
                MonoSingleton<Generation>.Instance._Seed++;
                bool made = false;
                _CurrBoard = MonoSingleton<Generation>.Instance.GenerateGameBoard(out made);
                break;
            case GameType.Daily:
                _CurrBoard = MonoSingleton<OnlineManager>.Instance.progression[_SelectedStage][_SelectedLevel];
                break;
        }

		_GridSize.x = _CurrBoard.size_x;
		_GridSize.y = _CurrBoard.size_y;

		// Grid is resized from the _GridSize just set, before the board is initialised.
		MonoSingleton<Grid>.Instance.SetSizes( true );

		MonoSingleton<GameBoard>.Instance.InitLevel(_CurrBoard);

		if (EventLevelLoaded != null)
		{
			EventLevelLoaded();
		}

        // The later load events are spread over the following frames.
        StartCoroutine(WaitLevelLoadedEvents());
	}

    /// <summary>
    /// Raises EventLevelLoaded1 after two end-of-frame waits and EventLevelLoaded2 after two more.
    /// The flag is cleared in the coroutine's first step, which runs during StartCoroutine, and
    /// each wait is followed by a check so events stop if the game was exited meanwhile.
    /// </summary>
    IEnumerator WaitLevelLoadedEvents()
    {
        did_exit_game = false;

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        if (did_exit_game)
            yield break;

		if (EventLevelLoaded1 != null)
		{
			EventLevelLoaded1();
		}

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        if (did_exit_game)
            yield break;

		if (EventLevelLoaded2 != null)
		{
			EventLevelLoaded2();
		}
    }
    
	/// <summary>
	/// Moves to play once GameView reports its intro animation finished.
	/// </summary>
	void OnInitLevelUpdate() 
	{
        if (MonoSingleton<GameView>.Instance.IsInitAnimationFinished())
		{
            PushState(GameStage.WithinLevel);
		}
	}

	#endregion

	#region WithinLevel

	void OnWithinLevelEnter()
	{
        MonoSingleton<PlayerPrefsManager>.Instance.SetNotFirstBoot();

        StartCoroutine(CollectGarbage());
	}

    /// <summary>
    /// Waits 0.35 seconds and then three end-of-frame points before forcing a collection.
    /// </summary>
    System.Collections.IEnumerator CollectGarbage()
    {
        yield return new WaitForSeconds(0.35f);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        System.GC.Collect();
    }

    /// <summary>
    /// Runs once per completion, because the requested EndingLevel is applied later in this same
    /// frame. Already-completed sets record nothing. Otherwise the level is marked, and if the
    /// completed count then reaches MAX_STAGE_LEVEL, for example 24 done plus this one gives 25,
    /// the set is marked complete, a reward is flagged and an analytics event is sent. Generate
    /// mode records nothing.
    /// </summary>
    void OnWithinLevelUpdate()
    {
        if (MonoSingleton<GameBoard>.Instance.GridComplete())
        {
            PushState(GameStage.EndingLevel);

            switch(gameType)
            {
                case GameType.Stage:

                    if (!MonoSingleton<PlayerPrefsManager>.Instance.IsStageComplete(_SelectedStage))
			        {
				        MonoSingleton<PlayerPrefsManager>.Instance.SetLevelComplete(_SelectedStage, _SelectedLevel);

				        int levelsComplete = MonoSingleton<PlayerPrefsManager>.Instance.CountLevelsCompleteInStage(_SelectedStage);
				        if (levelsComplete >= MAX_STAGE_LEVEL)
				        {
					        MonoSingleton<PlayerPrefsManager>.Instance.SetStageComplete(_SelectedStage);
					        _IsRewardingTryte = true;

                            OnlineManager.MixpanelEvent set_complete = new OnlineManager.MixpanelEvent();
                            set_complete.name = "set_complete_stage";
                            set_complete.properties = new System.Collections.Generic.Dictionary<string, object>();
                            set_complete.properties.Add("set", _SelectedStage.ToString());
                            MonoSingleton<OnlineManager>.Instance.SendEvent(set_complete);
				        }
			        }

                    break;

                case GameType.Daily:

                    if (!MonoSingleton<PlayerPrefsManager>.Instance.IsDailyStageComplete(_SelectedStage ))
                    {
                        MonoSingleton<PlayerPrefsManager>.Instance.SetDailyLevelComplete(_SelectedStage, _SelectedLevel, true);

                        int levelsCompleteInDaily = MonoSingleton<PlayerPrefsManager>.Instance.CountLevelsCompleteInDailyStage(_SelectedStage);

                        if (levelsCompleteInDaily >= MAX_STAGE_LEVEL)
                        {
                            MonoSingleton<PlayerPrefsManager>.Instance.SetDailyStageComplete(_SelectedStage, true);

                            _IsRewardingTryte = true;

                            OnlineManager.MixpanelEvent set_complete = new OnlineManager.MixpanelEvent();
                            set_complete.name = "set_complete_daily";
                            set_complete.properties = new System.Collections.Generic.Dictionary<string, object>();
                            set_complete.properties.Add("set", _SelectedStage.ToString());
                            MonoSingleton<OnlineManager>.Instance.SendEvent(set_complete);
                        }
                    }

                    break;

            }
        }
    }

	#endregion

	#region EndingLevel

	void OnEndingLevelEnter()
	{
        if (EventEndingLevelEnter != null)
        {
            EventEndingLevelEnter();
        }
	}

	/// <summary>
	/// Waits for the ending animation, then picks in order: reward, next level, or return to stage
	/// select.
	/// </summary>
	void OnEndingLevelUpdate()
	{
		if (! MonoSingleton<GameView>.Instance.IsLevelEndingAnimationFinished() )
		{
			return;
		}

		// Once AnimateToStageSelect has started, later frames stop here until OnEndingLevelExit
		// clears the flag.
		if (_IsAnimating) 
		{
			return;
		}

		if (_IsRewardingTryte)
		{
			_IsRewardingTryte = false;

            PushState(GameStage.InitRewardTryte);
		}
		else if (HasNextLevel())
		{
            // The level is advanced before InitLevel is requested, so OnInitLevelEnter loads the
            // next board.
            _SelectedLevel++;

            PushState(GameStage.InitLevel);
		}
        else
        {
            Debug.Log("No levels left in stage!");

		    AnimateToStageSelect();
        }
	}

	/// <summary>
	/// Restores this object's position and clears the animation guard so the next ending can
	/// animate again.
	/// </summary>
	void OnEndingLevelExit()
	{
        transform.position = Vector3.zero;
		_IsAnimating = false;
	}

	#endregion

	#region InitRewardTryte

	void OnInitRewardTryteEnter()
	{
        _in_reward = true;
		// No board is loaded while the reward stages run.
		_CurrBoard = null;

		if (EventLevelLoadedRewardTryte != null)
		{
			EventLevelLoadedRewardTryte();
		}
	}

	void OnInitRewardTryteUpdate()
	{
		if (MonoSingleton<GameView>.Instance.IsInitAnimationFinished())
		{
			PushState(GameStage.WithinRewardTryte);
		}
	}

	#endregion

	#region WithinReward

	void OnWithinRewardEnter()
	{
	}

	void OnWithinRewardUpdate()
	{
        if (MonoSingleton<GameView>.Instance.IsRewardAnimationComplete())
        {
			PushState(GameStage.EndingRewardTryte);
        }
	}
	
	#endregion

	#region EndingReward

	void OnEndingRewardEnter()
	{
	}

	/// <summary>
	/// The first pass starts AnimateToStageSelect, which sets _IsAnimating, so later frames return
	/// early until EnterStageSelect pops the GSM states.
	/// </summary>
	void OnEndingRewardUpdate()
	{
		if (_IsAnimating) 
		{
			return;
		}

        _in_reward = false;
        AnimateToStageSelect();
	}

	#endregion

	#region HelperFunctions

	/// <summary>
	/// Sets the size without the MIN_GRID clamp and always resizes with animation.
	/// </summary>
	public void SetGridSize(IntVector2 size) 
	{ 
		_GridSize = size; 
        MonoSingleton<Grid>.Instance.SetSizes( true ); 
	}

	public void SetGridSize(IntVector2 size, bool animate) 
	{ 
		_GridSize = size; 

		// If either axis is too small, both become MIN_GRID: (2, 5) becomes (3, 3).
		if (_GridSize.x < MIN_GRID || _GridSize.y < MIN_GRID)
		{
			_GridSize = new IntVector2(MIN_GRID, MIN_GRID);

			Debug.Log("Seting min grid");
		}

		MonoSingleton<Grid>.Instance.SetSizes( animate ); 
	}

	public void SetStage(int a_Stage)
	{
		_SelectedStage = a_Stage;
	}

	/// <summary>
	/// For Stage or Daily, an index at or past the set's level count is logged and reset to 0; with
	/// 25 levels, 25 becomes 0. In Generate mode levelCount stays 0, so every non-negative level
	/// becomes 0. Negative values pass unchanged.
	/// </summary>
	public void SetLevel(int level) 
	{
        int levelCount = 0;
        switch (MonoSingleton<StateGame>.Instance.gameType)
        {
            case GameType.Stage:
                levelCount = MonoSingleton<GSM>.Instance.progression[_SelectedStage]._Levels.Length;
                break;
            case GameType.Daily:
                levelCount = MonoSingleton<OnlineManager>.Instance.progression[_SelectedStage]._Levels.Length;
                break;
        }
		if (level >= levelCount)
		{
			Debug.LogError("Tried to set level out of range.");

			level = 0;
		}

		_SelectedLevel = level; 
	}

	public int GetCurrentStage() { return _SelectedStage; }

	public int GetCurrentLevel() { return _SelectedLevel; }

    public string GetLevelName() { return _level_name; }

    public bool InReward() { return _in_reward; }

    /// <summary>
    /// Pauses only when not already paused, the GSM top state is Game, and no reward is running.
    /// </summary>
    public void SetPause()
    {
        if (!MonoSingleton<GSM>.Instance.IsPaused() && MonoSingleton<GSM>.Instance.CurrentState() == MonoSingleton<GSM>.Instance[GSM.GameState.Game] && !InReward())
        {
            MonoSingleton<GSM>.Instance.PushState(GSM.GameState.Pause);
        }
    }

	/// <summary>
	/// Counts from GSM progression unless in Generate mode. With 25 levels and _SelectedLevel 24,
	/// 25 &lt; 25 is false, so no next level.
	/// </summary>
	public bool HasNextLevel() 
	{
		int levelCount = 0;
        if (gameType == GameType.Generate)
        {
            levelCount = StateGame.MAX_STAGE_LEVEL;
        }
        else
        {
            levelCount = MonoSingleton<GSM>.Instance.progression[_SelectedStage]._Levels.Length;
        }

	    return (_SelectedLevel + 1) < levelCount; 
	}

	public EventState GetState(GameStage a_State) 
	{ 
		return _EventStates[(int)a_State]; 
	}

	public EventState CurrentState() { return (EventState)_FSM.Peek(); }

    /// <summary>
    /// Only records the request; the switch happens in OnGameUpdate. A second request in the same
    /// frame is logged and dropped.
    /// </summary>
    private void PushState(GameStage a_State)
	{
		if (_IsChangingState)
		{
			Debug.Log("Tried to push/pop multiple states in one frame.");

			return;
		}

		_IsChangingState = true;
        _StateToChange = GetState(a_State);
	}

	/// <summary>
	/// Guarded by _IsAnimating so repeated calls start one animation; GameView moves toward the
	/// grid's right-most position and calls EnterStageSelect when done.
	/// </summary>
	private void AnimateToStageSelect()
	{
		if (_IsAnimating)
		{
			return;
		}

		_IsAnimating = true;

        Vector3 pos = MonoSingleton<Grid>.Instance.RightMostPosition;
		MonoSingleton<GameView>.Instance.Animate(pos, true, EnterStageSelect);
	}

	/// <summary>
	/// Moves the view to the left-most position, has StateLevelSelect skip its intro animation,
	/// then pops two GSM states.
	/// </summary>
	private void EnterStageSelect()
	{
		MonoSingleton<GameView>.Instance.SetPosition(MonoSingleton<Grid>.Instance.LeftMostPosition);
		MonoSingleton<StateLevelSelect>.Instance.skip_init_animation = true;
		MonoSingleton<GSM>.Instance.PopState(2);
	}

	#endregion
}
