using UnityEngine;

/// <summary>
/// Follows the device orientation and tells the views when it changes.
/// </summary>
public class InputOrientation : MonoSingleton<InputOrientation>
{
	public enum Orientation { Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }

	public event Delegates.VoidDelegate EventOrientationChanged;

	public Orientation currOrientation { get; private set; }

	void Update()
	{
		// The four names match the device's; any other reading (FaceUp, Unknown...) keeps the last one.
		Orientation o;
		if (!System.Enum.TryParse(Input.deviceOrientation.ToString(), out o) || o == currOrientation)
			return;
		currOrientation = o;
		if (EventOrientationChanged != null)
			EventOrientationChanged();
	}
}
