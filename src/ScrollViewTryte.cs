/*
 * Keeps the scrolling tryte grid's clip area and drag collider matched to the screen. Awake
 * connects to the size set-up event of the UIUtil on the root and to the TryteView state's enter
 * and gained-focus events. Size set-up sets the grid view's pixel-per-world unit and the collider
 * box. Each entry recomputes the clip range, shows the grid with the current tryte count and
 * resets the scroll position three times, the last after the frame ends.
 */
using UnityEngine;
using System.Collections;

public class ScrollViewTryte : MonoBehaviour {

	public BoxCollider scroll_collider;
	
	private UIPanel _panel;
	private UIScrollView _scroll_view;
	private ScrollGridsView _grid_view;

	private IntVector2 _grid_size = new IntVector2(4,8);
	private UIUtil _UIutil;

	void Awake()
	{
		_UIutil = transform.root.GetComponent<UIUtil>();

		_panel = GetComponent<UIPanel>();
		_scroll_view = GetComponent<UIScrollView>();
		_grid_view = GetComponent<ScrollGridsView>();

		_UIutil.EventSizesSetUp += OnSizesSetUp;

		MonoSingleton<GSM>.Instance[GSM.GameState.TryteView].EventEnter += OnTryteEnter;
		MonoSingleton<GSM>.Instance[GSM.GameState.TryteView].EventGainedFocus += OnTryteEnter;
	}

	void Start () {
	
	}

	void OnSizesSetUp()
	{
		_grid_view._pixel_world_unit = _UIutil.GetPixelWorldUnitSize( _grid_size );

		float pixelWorldUnit = _UIutil.GetPixelWorldUnitSize( _grid_size );

		// With a unit of 10 the box is 50 wide and 10000 tall, centred 4000 below the origin, so
		// it spans y from -9000 to 1000 and reaches mostly downward.
		scroll_collider.size = new Vector3(pixelWorldUnit*(4+1), pixelWorldUnit*1000, 10 );
		scroll_collider.center = new Vector3(0, -pixelWorldUnit*400, 1);
	}
	
	void OnTryteEnter()
	{
		_scroll_view.ResetPosition();

		UpdatePanelSizes();
		_grid_view.Show(MonoSingleton<TryteManager>.Instance.GetTryteCount());

		_scroll_view.ResetPosition();

		scroll_collider.enabled = false;
		scroll_collider.enabled = true;

		StartCoroutine( WaitAndReset() );
	}
	
	IEnumerator WaitAndReset()
	{
		yield return new WaitForEndOfFrame();
		
		_scroll_view.ResetPosition();
	}

	private void UpdatePanelSizes()
	{
		// The clip rectangle runs between grid points (-1, 0.5) and (3.5, 6) in pixels. Only the
		// absolute differences are used, so corner order does not matter, and x and y are zeroed
		// to keep it centred.
		Vector3 topLeft = _UIutil.WorldToPixelPos(MonoSingleton<Grid>.Instance.GridToWorld( new Vector2(-1,0.5f), _grid_size ), _grid_size);
		Vector3 bottomRight = _UIutil.WorldToPixelPos(MonoSingleton<Grid>.Instance.GridToWorld( new Vector2(4-0.5f, 6), _grid_size ), _grid_size );
		
		this.transform.localPosition = Vector3.zero;
		
		Vector4 clip_range = _panel.clipRange;
		
		clip_range.x = 0;
		clip_range.y = 0;
		clip_range.z = Mathf.Abs(topLeft.x-bottomRight.x);
		clip_range.w = Mathf.Abs(topLeft.y-bottomRight.y);
		
		if (_panel.clipRange != clip_range)
		{
			_panel.clipRange = clip_range;
		}
	}



}
