/*
 * Gives a UI button a pressed look by swapping colours. Pressing enters a down state that hides
 * bg_down and paints the label and extra widgets in the background colour; releasing restores the
 * positive colour. A click plays a note, raises EventClicked and, with sticky_down_state, keeps
 * the down look. _clicked then blocks press changes until OnEnable or GameView's UI animation
 * completion resets it. splash_button swaps the palette colours for GameView's splash colours.
 */
using UnityEngine;

public class LyneButton : MonoBehaviour {
    
    public event Delegates.VoidDelegate EventClicked;

    public UIWidget bg;
    public UIWidget bg_down;
    public UIWidget label;
    public UIWidget[] button_wigets;
    public bool splash_button;
    public bool sticky_down_state = true;
    
    protected bool _clicked;

    protected virtual void Awake() {
		GameView.Instance.EventUIAnimationComplete += OnUIAnimComplete;

        // Reuses a listener already on bg if there is one, so clicks and presses are taken only
        // from bg.
        UIEventListener _listener = bg.GetComponent<UIEventListener>();
        if (_listener == null) {
            _listener = bg.gameObject.AddComponent<UIEventListener>();
        }
        _listener.onClick += OnLyneClick;
        _listener.onPress += OnLynePress;

        // Fixed depths draw bg under bg_down and both under the label.
        bg.depth = 0;
        if (bg_down != null) {
            bg_down.depth = 10;
        }
        label.depth = 20;

        bg.enabled = true;
        label.enabled = true;
        if (button_wigets != null) {
            for (int i = 0; i < button_wigets.Length; ++i) {
                button_wigets[i].enabled = true;
            }
        }
    }

    void OnEnable() {
        _clicked = false;
        ExitDownState();
    }

    void OnUIAnimComplete() {
        _clicked = false;
        ExitDownState();
    }
    
    protected virtual void OnLyneClick(GameObject go) {
        MusicController.Instance.PlayNote(true);
        _clicked = true;
        if (sticky_down_state) {
            EnterDownState();
        }
        SendClickedEvent();
    }

    protected void SendClickedEvent() {
        if (EventClicked != null) {
            EventClicked();
        }
    }
    
    private void OnLynePress(GameObject go, bool pressed) {
        // After a click, releasing the press no longer leaves the down state.
        if (!_clicked) {
            if (pressed) {
                EnterDownState();
            }
            else {
                ExitDownState();
            }
        }
    }
    
    protected virtual void EnterDownState() {
        if (bg_down != null) {
            bg_down.enabled = false;
        }

        // The label gets the background colour here and the positive colour in ExitDownState,
        // which inverts it while bg_down is hidden.
        label.color = GameView.Instance.currentPalette.GetBackgroundColour();

        if (button_wigets != null) {
            for (int i = 0; i < button_wigets.Length; ++i) {
                if (splash_button) {
                    button_wigets[i].color = GameView.Instance.splash_bg;
                }
                else {
                    button_wigets[i].color = GameView.Instance.currentPalette.GetBackgroundColour();
                }
            }
        }
    }

    protected virtual void ExitDownState() {
        if (bg_down != null) {
            bg_down.enabled = true;
        }
        label.color = GameView.Instance.currentPalette.GetPositiveColour();
        if (button_wigets != null) {
            for (int i = 0; i < button_wigets.Length; ++i) {
                    if (splash_button) {
                    button_wigets[i].color = GameView.Instance.splash_pos;
                }
                else {
                    button_wigets[i].color = GameView.Instance.currentPalette.GetPositiveColour();
                }
            }
        }
    }
    
}
