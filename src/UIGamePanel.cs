/*
 * Fades the game panel in on entering the Game state, or when the pause slide finishes hiding
 * while Game is current, and fades it out on exit or lost focus. Each fade first completes any
 * running one, so alpha jumps to that tween's end before the new tween starts. Both fades use an
 * ease-out cubic curve over _AnimTime seconds.
 */
using UnityEngine;
using Holoville.HOTween;

public class UIGamePanel : MonoBehaviour {

    public PanelSlide pauseSlide;
    public float _AnimTime = 0.1F;

    private UIPanel _Panel;
    private TweenParms _TParamFadeOut;
	private TweenParms _TParamFadeIn;
	private Tweener _tweener;

    void Awake() {
        _Panel = GetComponent<UIPanel>();
        _Panel.alpha = 0;
        _TParamFadeOut = new TweenParms();
        _TParamFadeOut.NewProp("alpha", 0.0F);
        _TParamFadeOut.Ease(EaseType.EaseOutCubic);
        _TParamFadeIn = new TweenParms();
        _TParamFadeIn.NewProp("alpha", 1.0F);
        _TParamFadeIn.Ease(EaseType.EaseOutCubic);

        pauseSlide.EventHideAnimFinished += OnPauseSlideFinished;
        GSM.Instance[GSM.GameState.Game].EventEnter += OnGameEnter;
        GSM.Instance[GSM.GameState.Game].EventExit += OnGameExit;
        GSM.Instance[GSM.GameState.Game].EventLostFocus += OnGameExit;
    }

    private void OnGameEnter() {
        FadeIn();
    }

    private void OnGameExit() {
        FadeOut();
    }

    private void OnPauseSlideFinished() {
        // The slide can finish after another state has taken over; the panel then stays faded out.
        if (GSM.Instance.CurrentState() == GSM.Instance[GSM.GameState.Game]) {
            FadeIn();
        }
    }

    private void FadeIn() {
        if (_tweener != null) {
            _tweener.Complete();
        }
        _tweener = HOTween.To(_Panel, _AnimTime, _TParamFadeIn);
    }

    private void FadeOut() {
        if (_tweener != null) {
            _tweener.Complete();
        }
        _tweener = HOTween.To(_Panel, _AnimTime, _TParamFadeOut);
    }
} // UIGamePanel
