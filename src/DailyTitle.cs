/*
 * Sets the label to today's short date, in the current culture's format, each time DailySelect is
 * entered.
 */
using UnityEngine;

public class DailyTitle : MonoBehaviour {

    private UILabel _label;
	// Use this for initialization
	void Awake () {
        _label = GetComponent<UILabel>();
        GSM.Instance[GSM.GameState.DailySelect].EventEnter += OnDailyEnter;
	}
	
    private void OnDailyEnter() {
        _label.text = System.DateTime.Now.ToString("d");
    }

} // DailyTitle
