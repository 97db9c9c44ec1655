/*
 * Drives the daily-select loading screen. On entering the DailySelect state it resets the prep and
 * done widgets and the bar width, then tweens the bar toward OnlineManager's generation progress
 * each time a progress event arrives. Once a bar tween ends with progress at 1, it runs a chain of
 * fades: prep out, done in, then both panels out, and the last of these raises
 * EventLoadingComplete. Exit or lost focus kills the tweens and hides everything, while regaining
 * focus skips the animation and reports completion at once. The bar length, the tweener list and
 * the completion flag are shared across these steps.
 */
using UnityEngine;
using Holoville.HOTween;

public class DailyLoadingView : MonoBehaviour {

    public event Delegates.VoidDelegate EventLoadingComplete;
    public bool isLoadingComplete { get { return _is_loading_complete; } }

    /// <summary>
    /// Bar width runs from LOAD_BAR_START at zero progress to LOAD_BAR_TARGET at full progress.
    /// </summary>
    private const float LOAD_BAR_START = 0.7F;
    private const float LOAD_BAR_TARGET = 3.0F;

    /// <summary>
    /// Seconds to cover the whole start-to-target span; shorter moves take a proportional share of
    /// this time.
    /// </summary>
    public const float LOAD_BAR_MIN_TIME = 0.5F;

    public UIPanel loading_panel;
	public UIPanel loading_bar_panel;
	public UIWidget loading_spinner;
	public UIWidget loading_prep;
	public UIWidget loading_done;
	public UIMeshCell loading_bar;
	public GameObject[] disable_on_loading_complete;

	private Tweener _tweener_loading;
	/// <summary>
	/// Public so HOTween can animate it by name in OnGenerationProgressed; OnLoadingBarAnimUpdate
	/// copies it onto the bar.
	/// </summary>
	[HideInInspector]
	public float _loading_length;

    private bool _is_loading_complete = false;

    /// <summary>
    /// Fade tweens from the completion chain, kept so CleanTweens can stop them when the state is
    /// left or re-entered.
    /// </summary>
    private BetterList<Tweener> _tweener_list = new BetterList<Tweener>();

    void Awake() {
		GSM.Instance[GSM.GameState.DailySelect].EventEnter += OnDailyEnter;
		GSM.Instance[GSM.GameState.DailySelect].EventGainedFocus += OnDailyGainedFocus;
        GSM.Instance[GSM.GameState.DailySelect].EventExit += OnDailyExit;
        GSM.Instance[GSM.GameState.DailySelect].EventLostFocus += OnDailyExit;

		OnlineManager.Instance.EventFetchNumStagesStarted += OnFetchNumStagesStarted;
		OnlineManager.Instance.EventLevelGenerationStarted += OnGenerationStarted;
		OnlineManager.Instance.EventGenerationProgressed += OnGenerationProgressed;

        loading_panel.enabled = false;
        loading_bar_panel.enabled = false;
    }

	private void OnDailyEnter() {
        _is_loading_complete = false;
        loading_panel.enabled = true;
        loading_bar_panel.enabled = false;
		// Fades left over from a previous visit are stopped before the widgets are reset, so they
		// cannot overwrite the alphas set below.
		CleanTweens();

		for (int i = 0; i < disable_on_loading_complete.Length; ++i) {
			disable_on_loading_complete[i].SetActive(true);
		}

		loading_prep.alpha = 1;
		loading_done.alpha = 0;
		loading_panel.alpha = 1;
		loading_spinner.alpha = 0;
		loading_bar_panel.alpha = 0;
		_loading_length = LOAD_BAR_START;
        // Applies the start width immediately, then tweens toward whatever progress is already
        // reported.
        OnLoadingBarAnimUpdate();

        OnGenerationProgressed();
	}

    private void OnDailyGainedFocus() {
        OnFadeOutPanelComplete();
    }

	private void OnDailyExit() {
		CleanTweens();

		for (int i = 0; i < disable_on_loading_complete.Length; ++i) {
			disable_on_loading_complete[i].SetActive(false);
		}

		loading_prep.alpha = 0;
		loading_done.alpha = 0;
		loading_panel.alpha = 0;
		loading_spinner.alpha = 0;
		loading_bar_panel.alpha = 0;
		loading_panel.enabled = false;
		loading_bar_panel.enabled = false;
	}

    private void CleanTweens() {
        if (_tweener_list != null && _tweener_list.size > 0) {
            for ( int i = 0; i < _tweener_list.size; ++i ) {
                if (_tweener_list[i] != null) {
                    _tweener_list[i].Kill();
                }
            }
        }
        _tweener_list.Clear();

		if (_tweener_loading != null) {
			_tweener_loading.Kill();
		}
    }

	private void OnFetchNumStagesStarted() {
		loading_spinner.alpha = 1;
	}

	private void OnGenerationStarted() {
		loading_spinner.alpha = 0;
		loading_bar_panel.alpha = 1;
		loading_bar_panel.enabled = true;
	}

	private void OnGenerationProgressed() {
		// The previous bar tween is killed so only one tween writes _loading_length.
		if (_tweener_loading != null) {
			_tweener_loading.Kill();
		}

		// Example: progress 0.5 gives a target of 0.7 + 2.3 * 0.5 = 1.85; from 0.7 that is a diff
		// of 0.5, so the tween lasts 0.25 seconds.
		float target_length = (LOAD_BAR_TARGET - LOAD_BAR_START) * OnlineManager.Instance.generationProgress;
		target_length += LOAD_BAR_START;

		float diff = (target_length - _loading_length) / (LOAD_BAR_TARGET - LOAD_BAR_START);
		float time_diff = diff * LOAD_BAR_MIN_TIME;

		TweenParms _tparams = new TweenParms();
		_tparams.NewProp("_loading_length", target_length);
		_tparams.OnUpdate(OnLoadingBarAnimUpdate);
		_tparams.OnComplete(OnLoadingBarAnimComplete);
		_tparams.Ease(EaseType.Linear);
		_tweener_loading = HOTween.To(this, time_diff, _tparams);
	}

	private void OnLoadingBarAnimUpdate() {
		loading_bar.buttonWidth = _loading_length;
		loading_bar.MarkAsChanged();
	}

	private void OnLoadingBarAnimComplete() {
        // Below full progress the bar waits at its target for the next progress event.
        if (OnlineManager.Instance.generationProgress < 1) {
            return;
        }
		_loading_length = LOAD_BAR_TARGET;
		OnLoadingBarAnimUpdate();
        for (int i = 0; i < disable_on_loading_complete.Length; ++i) {
            disable_on_loading_complete[i].SetActive(false);
        }

        TweenParms _tparams = new TweenParms();
		_tparams.NewProp("alpha", 0.0F);
		_tparams.OnComplete(OnFadeOutPrepComplete);
		Tweener _tweener = HOTween.To(loading_prep, 0.175F, _tparams);
        _tweener_list.Add(_tweener);
	}

	private void OnFadeOutPrepComplete() {
		TweenParms _tparams = new TweenParms();
		_tparams.NewProp("alpha", 1.0F);
		_tparams.OnComplete(OnFadeOutDoneComplete);
		Tweener _tweener = HOTween.To(loading_done, 0.175F, _tparams);
        _tweener_list.Add(_tweener);
	}

	/// <summary>
	/// After a 0.35 second delay both panels fade out together; only the main panel's fade reports
	/// completion.
	/// </summary>
	private void OnFadeOutDoneComplete() {
		TweenParms _tparams = new TweenParms();
		_tparams.NewProp("alpha", 0.0F);
		_tparams.Delay(0.35F);
		_tparams.OnComplete(OnFadeOutPanelComplete);
		Tweener _tweener = HOTween.To(loading_panel, 0.35F, _tparams);
        _tweener_list.Add(_tweener);

		_tparams = new TweenParms();
		_tparams.NewProp("alpha", 0.0F);
		_tparams.Delay(0.35F);
		_tweener = HOTween.To(loading_bar_panel, 0.35F, _tparams);
        _tweener_list.Add(_tweener);
	}

	/// <summary>
	/// Also called directly on regaining focus, which raises completion without the fade chain.
	/// </summary>
	private void OnFadeOutPanelComplete() {
		loading_panel.enabled = false;

        _is_loading_complete = true;
        if (EventLoadingComplete != null) {
            EventLoadingComplete();
        }
	}

} // DailyLoadingView
