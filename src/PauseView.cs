/*
 * Controls the pause panel and the pause button shown during play. The button sits on the bottom
 * edge, inset from the right by half its width and the border. It toggles pause or resume on a
 * vertical swipe rather than a tap, with at most one toggle per press. Game entry shows the panel.
 * Game exit or the reward stage hides it, and while the slide is animating the hide is left to the
 * hide-finished callback. Each of these changes re-enables the pause menu buttons.
 */
using UnityEngine;

public class PauseView : MonoBehaviour {

    public Transform btn_pause;
    public UIMeshCell btn_pause_bg;

    public LyneButton[] pause_menu_buttons;

    PanelSlide _slide;
    UIPanel _panel;

    bool _press;
    bool _can_pause;

    void Awake() {
        _panel = GetComponent<UIPanel>();
        _slide = GetComponent<PanelSlide>();
        _slide.EventHideAnimFinished += OnHideFinished;

        MonoSingleton<GSM>.Instance[GSM.GameState.Game].EventEnter += OnGameEnter;
        MonoSingleton<GSM>.Instance[GSM.GameState.Game].EventExit += OnGameExit;
        MonoSingleton<GSM>.Instance[GSM.GameState.Pause].EventEnter += OnPauseEnter;

        _panel.enabled = false;

        UIEventListener listener = btn_pause_bg.GetComponent<UIEventListener>();
        listener.onDrag += OnPauseDrag;
        listener.onPress += OnPauseButtonPress;
    }

    void OnPauseDrag(GameObject go, Vector2 delta) {
        // The swipe is a fraction of screen height, checked per drag step rather than accumulated;
        // on a 1000 pixel tall screen a single step must move more than 20 pixels vertically.
        float swipe = delta.y/Screen.height;
        if (_can_pause && _press && Mathf.Abs(swipe) > 0.02f) {
            _can_pause = false;
            if (MonoSingleton<GSM>.Instance.IsPaused()) {
                MonoSingleton<StatePause>.Instance.Resume();
            } else {
                MonoSingleton<StateGame>.Instance.SetPause();
            }
        }
    }

    void OnPauseButtonPress(GameObject go, bool state) {
        _press = state;
        // Releasing the press re-arms the swipe, so one held drag can toggle pause only once.
        if(!_press) {
            _can_pause = true;
        }
    }

    void PositionPauseBtn() {
        float x = Screen.width*0.5f - btn_pause_bg.buttonHeight*btn_pause_bg.GetPixelHeight()*0.5f - MonoSingleton<GameView>.Instance.border_pixel_size;
        float y = -Screen.height*0.5f;
        btn_pause.localPosition = new Vector3(x, y, 0);

        btn_pause_bg.buttonSizePixelPad = new IntVector2((int)MonoSingleton<GameView>.Instance.border_pixel_size*2, 0);
    }

    void OnPauseEnter() {
        ResetButtonStates();
    }

    void OnGameEnter() {
        PositionPauseBtn();
        Show();
        ResetButtonStates();
        // Entering the reward stage also runs the game-exit handling, which hides the pause UI
        // before rewards play.
        MonoSingleton<StateGame>.Instance.GetState(StateGame.GameStage.InitRewardTryte).EventEnter += OnGameExit;
    }

    void OnGameExit() {
        ResetButtonStates();
        if (!_slide.isAnimating) {
            Hide();
        }
    }

    void OnHideFinished() {
        ResetButtonStates();
        // If the hide animation ends while the game state is not current, or while in the reward
        // stage, Hide is applied so the panel ends up hidden.
        if (MonoSingleton<GSM>.Instance.CurrentState() != MonoSingleton<GSM>.Instance[GSM.GameState.Game]) {
            Hide();
        } else if (MonoSingleton<StateGame>.Instance.InReward()) {
            Hide();
        }
    }

    void ResetButtonStates() {
        if (pause_menu_buttons == null) {
            return;
        }

        for (int i = 0; i < pause_menu_buttons.Length; i++) {
            // Disabling and then re-enabling each button runs its OnDisable and OnEnable handling.
            pause_menu_buttons[i].enabled = false;
            pause_menu_buttons[i].enabled = true;
        }
    }

    void Show() {
        btn_pause.gameObject.SetActive(true);
        _panel.enabled = true;
        _panel.alpha = 1f;
    }

    void Hide() {
        btn_pause.gameObject.SetActive(false);
        _panel.enabled = false;
        _panel.alpha = 0f;
    }
}
