/*
 * Lays out a bordered frame with a label and a tryte mesh, and slides it vertically on and off
 * screen. Nothing is sized until UIUtil raises EventSizesSetUp. After that, Resize lays out the
 * frame and computes the on- and off-screen positions, and Update runs it again whenever the
 * screen size changes. Show and Hide tween localPosition between those positions over 0.35
 * seconds. The panel is enabled by Show and disabled only when a hide tween completes.
 */
using UnityEngine;
using HOTween = Holoville.HOTween.HOTween;
using TweenParms = Holoville.HOTween.TweenParms;

public class UITryteCountView : MonoBehaviour
{
	/// <summary>
	/// Multiplies UIUtil's world unit size to give the frame's pixel width (x) and height (y),
	/// truncated to ints.
	/// </summary>
	public Vector2 border_size = new Vector2( 1.5f, 1f );
	public UIWidget down;
	public UIWidget right;
	public UIWidget left;
	public UIWidget fade;
	public UILabel label;
	public UIMeshTri tryte;
	public Transform anchor;

	int _border_size_pixel;
	IntVector2 _cached_screen_size = new IntVector2( 0, 0 );
	IntVector2 _custom_size = new IntVector2( 4, 8 );
	Transform _down_trans;
	Transform _right_trans;
	Transform _left_trans;
	UIUtil _UIutil;
	/// <summary>
	/// Set once by OnSizesSetup; until then Update never resizes.
	/// </summary>
	bool _sizes_setup;
	UIPanel _panel;
	Holoville.HOTween.Tweener _tweener;

	Vector3 _position_onscreen = Vector3.zero;
	Vector3 _position_offscreen = Vector3.zero;

	//================================
	// Unity
	//================================
	void Awake()
	{
		_panel = GetComponent<UIPanel>();
		// UIUtil must exist on the root object, or this line throws before the handler is
		// subscribed.
		_UIutil = transform.root.gameObject.GetComponent<UIUtil>();
		_UIutil.EventSizesSetUp += OnSizesSetup;

		down.enabled = true;
		right.enabled = true;
		left.enabled = true;
		fade.enabled = true;

		down.GetComponent<UISprite>().type = UIBasicSprite.Type.Sliced;
		right.GetComponent<UISprite>().type = UIBasicSprite.Type.Sliced;

		_down_trans = down.transform;
		_right_trans = right.transform;
		_left_trans = left.transform;

		_panel.alpha = 0f;
		_panel.enabled = false;
	}

	void Update()
	{
		if( _sizes_setup && _cached_screen_size != new IntVector2( Screen.width, Screen.height ) )
		{
			Resize();
		}
	}

	//================================
	// Public
	//================================
	public Vector3 TrytePosition()
	{
		return anchor.localPosition + transform.localPosition + tryte.transform.localPosition;
	}

	public void Show()
	{
		// Killing an unfinished tween stops two tweens driving localPosition at once. A hide cut
		// short this way never runs OnHideComplete, so the panel stays enabled.
		if( _tweener != null && !_tweener.isComplete )
		{
			_tweener.Kill();
		}

		_panel.alpha = 1f;
		_panel.enabled = true;
		TweenParms parms = new TweenParms();
		parms.NewProp( "localPosition", _position_onscreen );
		parms.Ease( Holoville.HOTween.EaseType.EaseInOutCubic );
		_tweener = HOTween.To( transform, 0.35f, parms );
	}

	public void Hide()
	{
		if( _tweener != null && !_tweener.isComplete )
		{
			_tweener.Kill();
		}

		TweenParms parms = new TweenParms();
		parms.NewProp( "localPosition", _position_offscreen );
		parms.Ease( Holoville.HOTween.EaseType.EaseInOutCubic );
		parms.OnComplete( OnHideComplete );
		_tweener = HOTween.To( transform, 0.35f, parms );
	}

	//================================
	// Callbacks
	//================================
	void OnHideComplete()
	{
		_panel.alpha = 0f;
		_panel.enabled = false;
	}

	//================================
	// Private
	//================================
	void OnSizesSetup() //UIUtil
	{
		_sizes_setup = true;
		Resize();
	}

	void Resize()
	{
		// Border thickness is a fraction of screen height; for example, 0.01 at a height of 1000
		// gives 10 pixels.
		_border_size_pixel = (int)( Screen.height * MonoSingleton<GameView>.Instance.border_size );

		float world_size = _UIutil.GetPixelWorldUnitSize( _custom_size );
		IntVector2 size = new IntVector2( (int)( border_size.x * world_size ), (int)( border_size.y * world_size ) );

		// With size (60, 40) and a 10 pixel border, y is 20.25 and x is 30.25. The bottom edge
		// then sits at -15, and the side edges at 25 and -25.
		float y = ( size.y + 0.5f ) * 0.5f;
		float x = ( size.x + 0.5f ) * 0.5f;
		float border_size_half = _border_size_pixel * 0.5f;
		_down_trans.localPosition = new Vector3( 0f, Mathf.RoundToInt( -y + border_size_half ), 0f );
		_right_trans.localPosition = new Vector3( Mathf.RoundToInt( x - border_size_half ), 0f, 0f );
		_left_trans.localPosition = new Vector3( -Mathf.RoundToInt( x - border_size_half ), 0f, 0f );

		down.width = size.x;
		down.height = _border_size_pixel;
		right.width = _border_size_pixel;
		right.height = size.y;
		left.width = _border_size_pixel;
		left.height = size.y;
		down.depth = 1000;
		right.depth = 1000;
		left.depth = 1000;
		fade.width = size.x - 3;
		fade.height = size.y - 3;
		fade.depth = 900;

		label.transform.localPosition = new Vector3( 0f, Mathf.RoundToInt( world_size * 0.4f ), 0f );
		tryte.transform.localPosition = new Vector3( 0f, Mathf.RoundToInt( -world_size * 0.3f ), 0f );

		// Continuing that example, the onscreen y is -18 and the offscreen y is 22.
		_position_onscreen = new Vector3( 0f, Mathf.RoundToInt( -size.y * 0.5f + 2 ), 0f );
		_position_offscreen = new Vector3( 0f, Mathf.RoundToInt( size.y * 0.5f + 2 ), 0f );

		// A resize while shown snaps the panel offscreen and hides it until Show is called again.
		transform.localPosition = _position_offscreen;

		_cached_screen_size = new IntVector2( Screen.width, Screen.height );

		_panel.alpha = 0f;
		_panel.enabled = false;
	}
}
