using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

/// <summary>
/// On the pause panel: slides its content up into view when the Pause state is entered and back
/// below the screen (then inactive) when it exits.
/// </summary>
public class PanelSlide : MonoBehaviour
{
	public Transform content;
	public float slideTime = 0.35f;

	public event Delegates.VoidDelegate EventHideAnimFinished;

	Tweener _tweener;

	public bool isAnimating { get { return _tweener != null && !_tweener.isComplete; } }

	Vector3 Hidden { get { return new Vector3(0f, -Screen.height, 0f); } }

	void Awake()
	{
		content.localPosition = Hidden;
		MonoSingleton<GSM>.Instance[GSM.GameState.Pause].EventEnter += SlideIn;
		MonoSingleton<GSM>.Instance[GSM.GameState.Pause].EventExit += SlideOut;
	}

	// Not in Awake: the content's parts wake with the scene first.
	void Start()
	{
		content.gameObject.SetActive(false);
	}

	void SlideIn()
	{
		content.gameObject.SetActive(true);
		Slide(Vector3.zero, null);
	}

	void SlideOut()
	{
		Slide(Hidden, OnHidden);
	}

	void Slide(Vector3 a_To, TweenDelegate.TweenCallback a_OnComplete)
	{
		// A new slide replaces an unfinished one, which then reports nothing.
		if (_tweener != null) _tweener.Kill();
		TweenParms parms = new TweenParms();
		parms.NewProp("localPosition", a_To);
		parms.Ease(EaseType.EaseInOutCubic);
		parms.OnComplete(a_OnComplete);
		_tweener = HOTween.To(content, slideTime, parms);
	}

	void OnHidden()
	{
		content.gameObject.SetActive(false);
		if (EventHideAnimFinished != null)
			EventHideAnimFinished();
	}
}
