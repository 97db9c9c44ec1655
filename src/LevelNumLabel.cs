/*
 * Shows the level name on entering the WithinLevel stage. The label is resized, placed below its
 * origin by a quarter of its font size, and slowly faded to 0.6 alpha after a delay. Leaving the
 * stage fades it out quickly. The fade parameters are built once in Awake and reused.
 */
using UnityEngine;
using Holoville.HOTween;

public class LevelNumLabel : MonoBehaviour {

	private const float _FadeInDelay = 4.0F;
	private const float _FadeInTime = 14.0F;
	private const float _FadeOutTime = 0.5F;

	private UILabel _label;
	private FontLyne _font;
	private TweenParms _FadeIn;
	private TweenParms _FadeOut;
	private Tweener _tweener;
	private string _end_str = string.Empty;

	void Awake() {
		_label = GetComponent<UILabel>();
		_font = GetComponent<FontLyne>();
		GSM.Instance[GSM.GameState.Game].EventEnter += OnGameEnter;

		_end_str = "/" + StateGame.MAX_STAGE_LEVEL;

		_FadeIn = new TweenParms();
		_FadeIn.NewProp("alpha", 0.6F);
		_FadeIn.Delay(_FadeInDelay);

		_FadeOut = new TweenParms();
		_FadeOut.NewProp("alpha", 0.0F);
	}
	
	private void OnGameEnter() {
		StateGame.Instance.GetState(StateGame.GameStage.WithinLevel).EventEnter += OnWithinLevelEnter;
		StateGame.Instance.GetState(StateGame.GameStage.WithinLevel).EventExit += OnWithinLevelExit;
	}

	private void OnWithinLevelEnter() {
		_label.text = StateGame.Instance.GetLevelName();
        if (_font != null) {
            _font.UpdateFont();
        }
		_label.alpha = 0;
		Vector3 pos = transform.localPosition;
		// Example: a font size of 20 gives y = -5; rounding keeps the label on whole units.
		pos.y = -_label.fontSize * 0.25F;
		pos.y = Mathf.RoundToInt(pos.y);
        transform.localPosition = pos;

		// Killing the running fade first stops two tweens from driving the same alpha.
		if (_tweener != null) {
			_tweener.Kill();
		}
		_tweener = HOTween.To(_label, _FadeInTime, _FadeIn);
	}

	private void OnWithinLevelExit() {
		if (_tweener != null) {
			_tweener.Kill();
		}
		_tweener = HOTween.To(_label, _FadeOutTime, _FadeOut);
	}

} // LevelNumLabel
