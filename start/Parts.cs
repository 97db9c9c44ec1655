// Small parts of the scene that the scripts leave to the scene: button messages, screen activation, names.
using UnityEngine;

// A button's message, as the scene's buttons sent it: a click sends `message` to `target`.
public class ClickMessage : MonoBehaviour
{
	public GameObject target;
	public string message;

	void OnClick() { target.SendMessage(message); }
}

// A screen's UI is shown only while its game state has focus.
public class ScreenActive : MonoBehaviour
{
	public GSM.GameState state;
	bool _shown;

	void Awake()
	{
		EventState s = GSM.Instance[state];
		s.EventEnter += Show;
		s.EventGainedFocus += Show;
		s.EventExit += Hide;
		s.EventLostFocus += Hide;
	}

	void Show() { _shown = true; gameObject.SetActive(true); }
	void Hide() { _shown = false; gameObject.SetActive(false); }

	// At the end of the first frame, once every part under it has started.
	void LateUpdate()
	{
		enabled = false;
		if (!_shown) gameObject.SetActive(false);
	}
}

// Names a pooled entry after its label, so that each copy can be clicked by name.
public class LabelName : MonoBehaviour
{
	public string prefix;
	public UILabel label;

	void LateUpdate() { name = prefix + label.text; }
}
