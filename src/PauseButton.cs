/*
 * Pause button that dims itself after a period of inactivity during play. Entering the game state
 * starts a fade-in to 0.75 alpha. After about five seconds of game updates, it fades down to 0.1
 * over five seconds. A click on a faded button only brightens it and restarts the timer, while a
 * click on a bright button sends message to target.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class PauseButton : MonoBehaviour {

    const float _TimeTillFade = 5f;
    const float _FadeOutTime = 5f;
    const float _FadeInTime = 0.25f;

    const float _MinAlpha = 0.1f;
    const float _MaxAlpha = 0.75f;

    public GameObject target;
    public string message = string.Empty;

    public UIWidget widgetToFade;

    float _Timer;
    bool _HasFaded;

    Tweener _Tweener;

    void Start() {
        MonoSingleton<GSM>.Instance[GSM.GameState.Game].EventEnter += OnGameEnter;
        MonoSingleton<GSM>.Instance[GSM.GameState.Game].EventUpdate += OnGameUpdate;
    }

    void OnGameEnter() {
        widgetToFade.alpha = _MinAlpha;
        _HasFaded = true;
        FadeIn();
    }

    void OnGameUpdate() {
        // The timer stops counting once past the limit. FadeOut runs once per dim, because it sets
        // _HasFaded and only FadeIn clears it.
        if (_Timer <= _TimeTillFade) {
            _Timer += Time.deltaTime;
        } else {
            if (!_HasFaded) {
                FadeOut();
            }
        }
    }

    void OnClick() {
        if (this.enabled) {
            if (_HasFaded) {
                FadeIn();
            } else {
                target.SendMessage(message);
            }
        }
    }

    void FadeOut() {
        _HasFaded = true;

        if (_Tweener != null) {
            _Tweener.Complete();
        }

        TweenParms tParms = new TweenParms();
        tParms.NewProp("alpha", _MinAlpha);
        _Tweener = HOTween.To(widgetToFade, _FadeOutTime, tParms);
    }

    void FadeIn() {
        _Timer = 0f;
        _HasFaded = false;
        if (_Tweener != null) {
            _Tweener.Complete();
        }

        TweenParms tParms = new TweenParms();
        tParms.NewProp("alpha", _MaxAlpha);
        _Tweener = HOTween.To(widgetToFade, _FadeInTime, tParms);
    }
}
