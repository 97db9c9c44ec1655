using UnityEngine;

public class DailyProgressLabel : MonoBehaviour {

	private UILabel _label;

	void Awake () {
		_label = GetComponent<UILabel>();

		OnlineManager.Instance.EventGenerationProgressed += OnProgress;
	}

	private void OnProgress () {
		float progress = OnlineManager.Instance.generationProgress;
		// Clamped to 0..100 and zero-padded to three digits, e.g. 0.07 shows "007" and 0.5 shows
		// "050".
		int i = (int)(progress * 100);
		i = Mathf.Clamp(i, 0, 100);
		string s = i.ToString();
		if (i < 100) {
			s = "0" + s;
			if (i < 10) {
				s = "0" + s;
			}
		}
		_label.text = s;
	}

} // DailyProgressLabel
