/*
 * Shows generation progress as a zero-padded three-digit percentage whenever OnlineManager reports
 * progress.
 */
using UnityEngine;

public class DailyProgressLabel : MonoBehaviour {

	private UILabel _label;

	void Awake () {
		_label = GetComponent<UILabel>();

		OnlineManager.Instance.EventGenerationProgressed += OnProgress;
	}

	private void OnProgress () {
		float progress = OnlineManager.Instance.generationProgress;
		int percent = (int)(progress * 100);
		percent = Mathf.Clamp(percent, 0, 100);
		string text = percent.ToString();
		// Example: 0.05 gives "005", 0.42 gives "042" and 1.0 gives "100".
		if (percent < 100) {
			text = "0" + text;
			if (percent < 10) {
				text = "0" + text;
			}
		}
		_label.text = text;
	}

} // DailyProgressLabel
