/*
 * Level-select button that marks completed levels and spins its background when pressed. Awake
 * builds one reusable tween recipe that drives _AnimVec from zero to a 90 degree Z rotation.
 * Entering the down state restarts that tween. Each tween update copies the vector into both
 * background rotations, and completion snaps them back to zero. Init reads the LevelButton that
 * Awake looks up, so it must run after Awake. It picks the completion flag, hides the pressed
 * background for finished levels and sets the label colour, and that colour is set again on each
 * palette swap.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class LyneButtonLevel : LyneButton {

    /// <summary>
    /// The tween in Awake addresses this field by the string "_AnimVec", so renaming the field
    /// silently stops the spin.
    /// </summary>
    [HideInInspector]
    public Vector3 _AnimVec = Vector3.zero;

    LevelButton _btn;
    Tweener _Tweener;
    TweenParms _tParams;

    Transform _bg_trans;
    Transform _bg_down_trans;

    bool _level_complete;

    protected override void Awake() {
        base.Awake();

        MonoSingleton<GameView>.Instance.EventPaletteSwapped += UpdateLabelColour;

        _bg_trans = bg.transform;
        _bg_down_trans = bg_down.transform;

        _btn = GetComponent<LevelButton>();

        _tParams = new TweenParms();
        _tParams.NewProp("_AnimVec", new Vector3(0, 0, 90f));
        _tParams.Ease(EaseType.EaseInOutQuad);
        _tParams.OnUpdate(OnAnimUpdate);
        _tParams.OnComplete(OnAnimComplete);
    }

    public void Init() {
        _clicked = false;

        _level_complete = false;
        // Completion is looked up in the store for the current game type, keyed by stage and level
        // ID; any other game type leaves the level incomplete.
        switch(MonoSingleton<StateGame>.Instance.gameType) {
            case StateGame.GameType.Stage:
                _level_complete = MonoSingleton<PlayerPrefsManager>.Instance.IsLevelComplete(MonoSingleton<StateGame>.Instance.GetCurrentStage(), _btn.levelID);
                break;
            case StateGame.GameType.Daily:
                _level_complete = MonoSingleton<PlayerPrefsManager>.Instance.IsDailyLevelComplete(MonoSingleton<StateGame>.Instance.GetCurrentStage(), _btn.levelID);
                break;
        }

        if (_level_complete) {
            bg_down.enabled = false;
        } else {
            bg_down.enabled = true;
        }

        UpdateLabelColour();
    }

    void UpdateLabelColour() {
        if (_level_complete) {
            label.color = MonoSingleton<GameView>.Instance.currentPalette.GetBackgroundColour();
        } else {
            label.color = MonoSingleton<GameView>.Instance.currentPalette.GetPositiveColour();
        }
    }

    protected override void OnLyneClick(GameObject go) {
        MonoSingleton<MusicController>.Instance.PlayNote(true);
        _clicked = true;
    }

    protected override void EnterDownState() {
        Animate();
    }

    protected override void ExitDownState() {

    }

    void Animate() {
        // A spin that is still running is completed before the restart, so two tweens never drive
        // _AnimVec at the same time.
        if (_Tweener != null) {
            _Tweener.Complete();
        }

        _AnimVec = Vector3.zero;
        _Tweener = HOTween.To(this, 0.5f, _tParams);
    }

    void OnAnimUpdate() {
        _bg_trans.localRotation = Quaternion.Euler(_AnimVec);
        _bg_down_trans.localRotation = Quaternion.Euler(_AnimVec);
    }

    void OnAnimComplete() {
        _AnimVec = Vector3.zero;
        OnAnimUpdate();
    }
}
