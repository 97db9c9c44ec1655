/*
 * Runs the level-select screen as the LevelSelect state of the GSM state machine. Awake hooks its
 * handlers to that state's events and to level button presses. Entering lays out a 4-by-8
 * background grid with 29 cells excluded, then animates the view in. Keys and buttons slide the
 * view left and push Game, or slide it right and pop the state. The _InState flag gates every
 * transition so only one can start per entry.
 */
using UnityEngine;

public class StateLevelSelect : MonoSingleton<StateLevelSelect> {
    public GameObject _btn_back;
    public LevelButtons _LevelButtons;

    [HideInInspector]
    public bool skip_init_animation;

    /// <summary>
    /// Set on entry (except first boot) and cleared when a transition starts, so presses during an
    /// animation are ignored.
    /// </summary>
    bool _InState = false;

    /// <summary>
    /// Columns in x, rows in y.
    /// </summary>
    IntVector2 _GridSize = new IntVector2(4, 8);

    System.Collections.Generic.HashSet<IntVector2> _IgnoreList;

    void Awake() {
        // Register GSM delegates
        MonoSingleton<GSM>.Instance[GSM.GameState.LevelSelect].EventEnter += OnLevelSelectEnter;
        // Regaining focus reuses the enter handler, so input is re-armed after a pushed state
        // returns.
        MonoSingleton<GSM>.Instance[GSM.GameState.LevelSelect].EventGainedFocus += OnLevelSelectEnter;
        MonoSingleton<GSM>.Instance[GSM.GameState.LevelSelect].EventUpdate += OnLevelSelectUpdate;
        MonoSingleton<GSM>.Instance[GSM.GameState.LevelSelect].EventExit += OnLevelSelectExit;
        MonoSingleton<GSM>.Instance[GSM.GameState.LevelSelect].EventLostFocus += OnLevelSelectExit;

        _LevelButtons.EventLevelButtonPressed += OnLevelButtonPressed;

        _IgnoreList = new System.Collections.Generic.HashSet<IntVector2>();
        IgnoreRow(0);
        IgnoreRow(1);
        IgnoreRow(2);
        IgnoreRow(3);
        IgnoreRow(4);
        IgnoreRow(5);
        IgnoreRow(6);
        // With rows 0 to 6 (28 cells) plus this cell ignored, only cells (1,7), (2,7) and (3,7) of
        // the 32 remain.
        _IgnoreList.Add(new IntVector2(0, _GridSize.y - 1));
    }

    void IgnoreRow(int row) {
        for (int i = 0; i < _GridSize.x; ++i)
            _IgnoreList.Add(new IntVector2(i, row));
    }

    void OnLevelSelectEnter() {
        // _InState stays false here, so only the first-boot branch of the update handler runs.
        if (MonoSingleton<PlayerPrefsManager>.Instance.IsFirstBoot())
            return;

        _InState = true;

        // Input is armed, but the background and view animation are skipped; the skip flag lasts
        // for one entry only.
        if (MonoSingleton<StateGame>.Instance.gameType == StateGame.GameType.Generate || skip_init_animation) {
            skip_init_animation = false;
            return;
        }

        // Animate Background
        MonoSingleton<StateGame>.Instance.SetGridSize(_GridSize);
        MonoSingleton<BackgroundView>.Instance.PlaceCells(_IgnoreList, BackgroundView.CellPadding.Horizontal);

        // Animate GameView
        MonoSingleton<GameView>.Instance.Animate(GameView.AnimateDir.None, false);
    }

    void OnLevelSelectUpdate() {
        if (MonoSingleton<PlayerPrefsManager>.Instance.IsFirstBoot()) {
            MonoSingleton<GSM>.Instance.PushState(GSM.GameState.Game);
            return;
        }

        if (!_InState)
            return;

        if (MonoSingleton<StateGame>.Instance.gameType == StateGame.GameType.Generate) {
            MonoSingleton<GSM>.Instance.PushState(GSM.GameState.Game);
            return;
        }

        // Buttons
        KeyCode buttonA = KeyCode.RightArrow;
        KeyCode buttonB = KeyCode.LeftArrow;

        // Pressing Enter
        if (Input.GetKeyDown(KeyCode.Return) ||
             Input.GetKeyDown(buttonA)) {
            AnimateToGame();
        }

        // Pressing Escape
        if (Input.GetKeyDown(KeyCode.Escape) ||
            Input.GetKeyDown(buttonB)) {
            // Back goes through the back button's OnClick rather than calling AnimatePopState
            // directly.
            _btn_back.SendMessage("OnClick");
        }
    }

    void OnLevelSelectExit() {

    }

    void BackPressed() {
        if (!_InState)
            return;

        AnimatePopState();
    }

    void OnLevelButtonPressed(int a_levelID) {
        if (!_InState)
            return;

        MonoSingleton<StateGame>.Instance.SetLevel(a_levelID);

        AnimateToGame();
    }

    void AnimateToGame() {
        if (!_InState)
            return;

        // Cleared before the animation starts, so a second press cannot queue another transition.
        _InState = false;

        // Animate GameView
        MonoSingleton<GameView>.Instance.Animate(GameView.AnimateDir.Left, true, EnterGame);
    }

    void EnterGame() {
        // Moves the view to screen point (2,0,0), the mirror of EnterStage's (-2,0,0), before Game
        // is pushed.
        Vector3 outPos = MonoSingleton<Grid>.Instance.ScreenToWorld(new Vector3(2, 0, 0));
        MonoSingleton<GameView>.Instance.SetPosition(outPos);
        MonoSingleton<GSM>.Instance.PushState(GSM.GameState.Game);
    }

    void AnimatePopState() {
        if (!_InState)
            return;

        _InState = false;

        // Animate GameView
        MonoSingleton<GameView>.Instance.Animate(GameView.AnimateDir.Right, true, EnterStage);
    }

    void EnterStage() {
        Vector3 outPos = MonoSingleton<Grid>.Instance.ScreenToWorld(new Vector3(-2, 0, 0));
        MonoSingleton<GameView>.Instance.SetPosition(outPos);
        MonoSingleton<GSM>.Instance.PopState();
    }

}
