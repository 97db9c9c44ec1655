// Stand-in for NGUI's event listener and event camera (UIEventListener, UICamera): the host's taps, presses and drags become OnPress/OnClick/OnDrag messages, which the listener turns into its delegates.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public VectorDelegate onDrag;

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener l = go.GetComponent<UIEventListener>();
		return l != null ? l : go.AddComponent<UIEventListener>();
	}
}

// Host helpers: a message reaches go only when it is active in hierarchy with an enabled collider; they return whether it did.
public static class UICamera
{
	static bool Hit(GameObject go)
	{
		Collider c = go.GetComponent<Collider>();
		return go.activeInHierarchy && c != null && c.enabled;
	}

	public static bool Press(GameObject go, bool pressed)
	{
		if (!Hit(go)) return false;
		go.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	public static bool Drag(GameObject go, Vector2 delta)
	{
		if (!Hit(go)) return false;
		go.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	public static bool Tap(GameObject go)
	{
		if (!Hit(go)) return false;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		return true;
	}
}
