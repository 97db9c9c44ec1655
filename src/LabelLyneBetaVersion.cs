/*
 * Writes a feedback line and a beta version string ending in the theme list version into this
 * object's label, on enable and on each theme list update.
 */
using UnityEngine;

public class LabelLyneBetaVersion : MonoBehaviour 
{
	UILabel _label;

	void Awake()
	{
		_label = GetComponent<UILabel>();
		MonoSingleton<ThemeManager>.Instance.EventThemeListUpdated += this.UpdateLabel;
	}

	void OnEnable() {
		this.UpdateLabel();
	}

	void UpdateLabel()
	{
		if (_label == null)
			_label = GetComponent<UILabel>();

		_label.text = "Feedback: feedback@studio.example\n";

		_label.text += "Beta v1.0.6 : " + MonoSingleton<ThemeManager>.Instance.GetThemeListVersion();
	}

}
