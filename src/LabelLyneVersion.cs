/*
 * Sets this object's label to a version string ending in the theme list version, on enable and
 * whenever the theme list updates.
 */
using UnityEngine;

public class LabelLyneVersion : MonoBehaviour 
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
		
		_label.text = "1.0.6." + MonoSingleton<ThemeManager>.Instance.GetThemeListVersion();
	}

}
