/*
 * Shows the daily stage buttons once loading completes. Entering or regaining DailySelect enables
 * the panel but leaves it transparent. On EventLoadingComplete it sets up one button per online
 * stage and makes the panel visible.
 */
using UnityEngine;

public class DailyStageScroll : MonoBehaviour {

    public GameObject[] stage_buttons;
    public DailyLoadingView load_view;

	private UIPanel _Panel;
    private bool _InState = false;

	// Use this for initialization
	void Awake () {
        _Panel = GetComponent<UIPanel>();
		GSM.Instance[GSM.GameState.DailySelect].EventEnter += OnDailyEnter;
		GSM.Instance[GSM.GameState.DailySelect].EventGainedFocus += OnDailyEnter;
        GSM.Instance[GSM.GameState.DailySelect].EventExit += OnDailyExit;
        GSM.Instance[GSM.GameState.DailySelect].EventLostFocus += OnDailyExit;
        load_view.EventLoadingComplete += OnLoadingComplete;
	}

	private void OnDailyEnter() {
        _InState = true;
        _Panel.alpha = 0;
		_Panel.enabled = true;
	}

	private void OnDailyExit() {
        _InState = false;
        _Panel.alpha = 0;
        _Panel.enabled = false;
	}

    private void OnLoadingComplete() {
        // A completion that arrives after exit or lost focus is ignored, so the panel stays
        // hidden.
        if (!_InState)
            return;
        for (int i = 0; i < stage_buttons.Length; ++i) {
            stage_buttons[i].SetActive(false);
        }
        // Shows only as many buttons as both the stage count and the button array allow; the rest
        // stay inactive from the loop above.
        for (int i = 0, iLen = OnlineManager.Instance.progression._Stages.Length; i < iLen && i < stage_buttons.Length; ++i) {
            stage_buttons[i].SetActive(true);
            stage_buttons[i].GetComponent<StageButton>().gameType = StateGame.GameType.Daily;
            stage_buttons[i].GetComponent<StageButton>().SetStage(i);
        }
        _Panel.alpha = 1;
    }
} // DailyStageScroll
