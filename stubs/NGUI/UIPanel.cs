// Stand-in for NGUI's panels, root and scroll views (UIPanel, UIRoot, UIScrollView, UIDragScrollView): a panel refills its changed widgets in LateUpdate; the root scales to its active height.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public Vector4 clipRange;
	public Vector2 clipOffset;

	public float finalAlpha { get { UIPanel p = transform.parent != null ? Find(transform.parent) : null; return p != null ? alpha * p.finalAlpha : alpha; } }

	public static UIPanel Find(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			UIPanel p = t.GetComponent<UIPanel>();
			if (p != null) return p;
		}
		return null;
	}

	void LateUpdate()
	{
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
			if (w.enabled && Find(w.transform) == this) w.UpdateGeometry(this);
	}
}

public class UIRoot : MonoBehaviour
{
	public enum Scaling { PixelPerfect, FixedSize }

	public Scaling scalingStyle = Scaling.PixelPerfect;
	public int manualHeight = 720;

	public int activeHeight { get { return scalingStyle == Scaling.FixedSize ? manualHeight : Screen.height; } }

	void Update()
	{
		float s = 2f / activeHeight;
		transform.localScale = new Vector3(s, s, s);
	}
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical }

	public Movement movement = Movement.Horizontal;

	// Moves the content by a drag (UI units) and the panel's clip the other way, as NGUI's MoveRelative.
	public void Drag(Vector2 delta)
	{
		if (movement == Movement.Horizontal) delta.y = 0f;
		else if (movement == Movement.Vertical) delta.x = 0f;
		transform.localPosition += new Vector3(delta.x, delta.y, 0f);
		GetComponent<UIPanel>().clipOffset -= delta;
	}

	// Undoes every drag: the clip offset back to zero.
	public void ResetPosition()
	{
		UIPanel p = GetComponent<UIPanel>();
		transform.localPosition += new Vector3(p.clipOffset.x, p.clipOffset.y, 0f);
		p.clipOffset = Vector2.zero;
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void OnDrag(Vector2 delta)
	{
		if (scrollView != null && scrollView.enabled) scrollView.Drag(delta);
	}
}
