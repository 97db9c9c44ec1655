/*
 * Handles the pause state. It hooks the GSM Pause state events to track _in_state and refresh the
 * mute icon, resumes on the Menu or Escape key, and can slide the view away and pop back through
 * the state stack to the menu. Resume and ReturnToMenu pop states only while GSM reports the game
 * paused.
 */
using UnityEngine;
using Holoville.HOTween;

public class StatePause : MonoSingleton<StatePause> {

    public GameObject _button_mute;
    public UIMeshMute _mute_mesh;

    /// <summary>
    /// A fixed 4 by 8 grid size, exposed read-only through PauseGridSize.
    /// </summary>
    private IntVector2 _PauseGridSize = new IntVector2(4, 8);
    public IntVector2 PauseGridSize {
        get { return _PauseGridSize; }
    }

    private bool _in_state;

    private void Awake() {
        MonoSingleton<GSM>.Instance[GSM.GameState.Pause].EventEnter += OnPauseEnter;
        MonoSingleton<GSM>.Instance[GSM.GameState.Pause].EventGainedFocus += OnPauseEnter;
        MonoSingleton<GSM>.Instance[GSM.GameState.Pause].EventUpdate += OnPauseUpdate;
        MonoSingleton<GSM>.Instance[GSM.GameState.Pause].EventExit += OnPauseExit;
        MonoSingleton<GSM>.Instance[GSM.GameState.Pause].EventLostFocus += OnPauseExit;
    }

    private void OnPauseEnter() {
        _in_state = true;
        if (_mute_mesh != null) {
            _mute_mesh.alpha_override = MonoSingleton<PlayerPrefsManager>.Instance.IsMuted() ? 0.3f : 1f;
            _mute_mesh.MarkAsChanged();
        }
    }

    private void OnPauseUpdate() {
        // Both keys resume the game here, whereas on the menu Escape quits instead.
        if (Input.GetKeyDown(KeyCode.Menu) || Input.GetKeyDown(KeyCode.Escape)) {
            Resume();
        }
    }

    private void OnPauseExit() {
        _in_state = false;
    }

    public void OnMutePressed() {
        MonoSingleton<PlayerPrefsManager>.Instance.SetMuted(!MonoSingleton<PlayerPrefsManager>.Instance.IsMuted());
        if (_mute_mesh != null) {
            _mute_mesh.alpha_override = MonoSingleton<PlayerPrefsManager>.Instance.IsMuted() ? 0.3f : 1f;
            _mute_mesh.MarkAsChanged();
        }
    }

    public void Resume() {
        if (MonoSingleton<GSM>.Instance.IsPaused()) {
            MonoSingleton<GSM>.Instance.PopState();
        }
    }

    /// <summary>
    /// Pops the pause state at once. The animation to the grid's right-most position then calls
    /// EnterMenu, which pops the states below it.
    /// </summary>
    private void ReturnToMenu() {
        if (!_in_state) {
            return;
        }
        if (!MonoSingleton<GSM>.Instance.IsPaused()) {
            return;
        }
        _in_state = false;
        Vector3 rightMost = MonoSingleton<Grid>.Instance.RightMostPosition;
        MonoSingleton<GameView>.Instance.Animate(rightMost, true, EnterMenu);
        MonoSingleton<GSM>.Instance.PopState();
    }

    private void EnterMenu() {
        Vector3 leftMost = MonoSingleton<Grid>.Instance.LeftMostPosition;
        MonoSingleton<GameView>.Instance.SetPosition(leftMost);
        // Stage and Daily games pop one more state and Generate games pop two; any other game type
        // pops nothing further.
        switch (MonoSingleton<StateGame>.Instance.gameType) {
            case StateGame.GameType.Stage:
            case StateGame.GameType.Daily:
                MonoSingleton<GSM>.Instance.PopState();
                break;
            case StateGame.GameType.Generate:
                MonoSingleton<GSM>.Instance.PopState(2);
                break;
        }
    }
}
