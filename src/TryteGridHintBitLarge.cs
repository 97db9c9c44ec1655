/*
 * Plays a looping hint animation on a set of line widgets while the selected tryte's special id is
 * kZ. OnSizesSetUp builds the HOTween sequence once UI sizes are known. OnTryteChanged either
 * shows the object and restarts a paused sequence from closed cells, or hides it and pauses the
 * sequence for any other tryte. Leaving the TryteView state also pauses it. The tweens only change
 * each widget's scale_vec, so a per-update callback marks every widget as changed.
 */
using UnityEngine;

public class TryteGridHintBitLarge : MonoBehaviour {

	/// <summary>
	/// Parallel to lyne_widgets: index i in both refers to the same object. The sequence uses
	/// indices 0 to 7, so at least eight entries are needed.
	/// </summary>
	public Transform[] lynes;
	private UIMeshRect2[] lyne_widgets;

	private UIUtil _UIutil;
	private Holoville.HOTween.Sequence _cell_animation;
	public float dist = 0.75f;

	/// <summary>
	/// Scale values tweened onto scale_vec: x goes from 0 when closed to 1 when open, while y stays
	/// 0.08.
	/// </summary>
	private Vector2 _closed = new Vector2(0, 0.08f);
	private Vector2 _open = new Vector2(1, 0.08f);
	private Vector2 _open_d = new Vector2(1.4f, 0.08f);

	void Awake()
	{
		lyne_widgets = new UIMeshRect2[ lynes.Length ];
		
		for( int i=0; i<lynes.Length; ++i )
		{
			lyne_widgets[i] = lynes[i].GetComponent<UIMeshRect2>();
		}

		_UIutil = transform.root.GetComponent<UIUtil>();
		_UIutil.EventSizesSetUp += OnSizesSetUp;
		
		MonoSingleton<StateTryteView>.Instance.EventSelectedTryteChanged += OnTryteChanged;

		MonoSingleton<GSM>.Instance[GSM.GameState.TryteView].EventExit += OnTryteViewExit;
	}
	
	void OnTryteViewExit()
	{
		// Needs the sequence built in OnSizesSetUp. It is paused rather than discarded so it can
		// be rewound on the next kZ selection.
		_cell_animation.Pause();
	}
	
	void OnTryteChanged()
	{
		// _selected_tryte indexes _codes directly, and _cell_animation must already exist, so
		// OnSizesSetUp has to run before the first selection change.
		TryteCodeObject codeEntry = MonoSingleton<TryteManager>.Instance.code._codes[ MonoSingleton<StateTryteView>.Instance._selected_tryte ];
		
		//find if a bit is turned on. Depending on the bit, generate the hint
		bool bitIsOn = (codeEntry._special_id>=0 && codeEntry._special_id == (int)TryteManager.TryteBits.kZ);

		if( bitIsOn )
		{
			if( !gameObject.activeSelf )
			{
				gameObject.SetActive(true);
			}

			// Restarting only when paused keeps a change between two kZ trytes from jumping a
			// running loop back to its start. Cells are first set to closed, then the sequence is
			// rewound and played from the beginning.
			if( _cell_animation.isPaused )
			{
				ResetCells();
				_cell_animation.Rewind();
				_cell_animation.Play();
			}
		}
		else
		{
			if( gameObject.activeSelf )
			{
				gameObject.SetActive(false);	
			}

			// Pausing here is what lets the next kZ selection pass the isPaused check and restart.
			_cell_animation.Pause();
		}
	}
	
	private void ResetCells()
	{
		for (int i=0; i<lynes.Length; i++) 
		{
			lyne_widgets[i].scale_vec = _closed;
		}
	}
	
	void OnSizesSetUp()
	{
		float cell_spacing = Mathf.RoundToInt( _UIutil.GetPixelWorldUnitSize( new IntVector2(4,8) ) * dist );
		
		Holoville.HOTween.TweenParms p;
		// Loops(-1) repeats forever, and each pass restarts from time zero.
		Holoville.HOTween.SequenceParms seqParms = new Holoville.HOTween.SequenceParms().Loops (-1, Holoville.HOTween.LoopType.Restart);
		_cell_animation = new Holoville.HOTween.Sequence( seqParms );
		
		float time_step = 1.0f;
		float open_time = 0.25f;
		
		// OnMeshAnimUpdate runs on every sequence update, because the tweens only write scale_vec
		// and the widgets must be flagged for rebuild.
		_cell_animation.ApplyCallback(Holoville.HOTween.CallbackType.OnUpdate, OnMeshAnimUpdate);
		
		//assume step time is 1. Therefore the time at which an action will occur is when the action is inserted.
		
		_cell_animation.AppendCallback(LogTime);
		// NewProp names scale_vec as a string, so renaming that member on UIMeshRect2 breaks every
		// tween here.
		p = new Holoville.HOTween.TweenParms().NewProp("scale_vec", _open );
		// Each step opens one widget at whole time k and starts closing it at k+1-open_time. For
		// example, widget 2 opens from 1.0 to 1.25, holds open until 1.75 and is fully closed at
		// exactly 2.0, as the next widget starts.
		_cell_animation.Insert( 1.0f*time_step, Holoville.HOTween.HOTween.To( lyne_widgets[2], open_time, p ) );
		
		_cell_animation.AppendCallback(LogTime);
		p = new Holoville.HOTween.TweenParms().NewProp("scale_vec", _closed );
		_cell_animation.Insert( 2.0f*time_step-open_time, Holoville.HOTween.HOTween.To( lyne_widgets[2], open_time, p ) );
		
		_cell_animation.AppendCallback(LogTime);
		p = new Holoville.HOTween.TweenParms().NewProp("scale_vec", _open );
		_cell_animation.Insert( 3.0f*time_step, Holoville.HOTween.HOTween.To( lyne_widgets[4], open_time, p ) );
		
		_cell_animation.AppendCallback(LogTime);
		p = new Holoville.HOTween.TweenParms().NewProp("scale_vec", _closed );
		_cell_animation.Insert( 4.0f*time_step-open_time, Holoville.HOTween.HOTween.To( lyne_widgets[4], open_time, p ) );

		_cell_animation.AppendCallback(LogTime);
		p = new Holoville.HOTween.TweenParms().NewProp("scale_vec", _open );
		_cell_animation.Insert( 5.0f*time_step, Holoville.HOTween.HOTween.To( lyne_widgets[6], open_time, p ) );
		
		_cell_animation.AppendCallback(LogTime);
		p = new Holoville.HOTween.TweenParms().NewProp("scale_vec", _closed );
		_cell_animation.Insert( 6.0f*time_step-open_time, Holoville.HOTween.HOTween.To( lyne_widgets[6], open_time, p ) );

		_cell_animation.AppendCallback(LogTime);
		p = new Holoville.HOTween.TweenParms().NewProp("scale_vec", _open );
		_cell_animation.Insert( 7.0f*time_step, Holoville.HOTween.HOTween.To( lyne_widgets[0], open_time, p ) );
		
		_cell_animation.AppendCallback(LogTime);
		p = new Holoville.HOTween.TweenParms().NewProp("scale_vec", _closed );
		_cell_animation.Insert( 8.0f*time_step-open_time, Holoville.HOTween.HOTween.To( lyne_widgets[0], open_time, p ) );
		
		_cell_animation.AppendCallback(LogTime);
		p = new Holoville.HOTween.TweenParms().NewProp("scale_vec", _open );
		_cell_animation.Insert( 9.0f*time_step, Holoville.HOTween.HOTween.To( lyne_widgets[5], open_time, p ) );
		
		_cell_animation.AppendCallback(LogTime);
		p = new Holoville.HOTween.TweenParms().NewProp("scale_vec", _closed );
		_cell_animation.Insert( 10.0f*time_step-open_time, Holoville.HOTween.HOTween.To( lyne_widgets[5], open_time, p ) );

		_cell_animation.AppendCallback(LogTime);
		p = new Holoville.HOTween.TweenParms().NewProp("scale_vec", _open );
		_cell_animation.Insert( 11.0f*time_step, Holoville.HOTween.HOTween.To( lyne_widgets[1], open_time, p ) );
		
		_cell_animation.AppendCallback(LogTime);
		p = new Holoville.HOTween.TweenParms().NewProp("scale_vec", _closed );
		_cell_animation.Insert( 12.0f*time_step-open_time, Holoville.HOTween.HOTween.To( lyne_widgets[1], open_time, p ) );
		
		_cell_animation.AppendCallback(LogTime);
		p = new Holoville.HOTween.TweenParms().NewProp("scale_vec", _open );
		_cell_animation.Insert( 13.0f*time_step, Holoville.HOTween.HOTween.To( lyne_widgets[3], open_time, p ) );
		
		_cell_animation.AppendCallback(LogTime);
		p = new Holoville.HOTween.TweenParms().NewProp("scale_vec", _closed );
		_cell_animation.Insert( 14.0f*time_step-open_time, Holoville.HOTween.HOTween.To( lyne_widgets[3], open_time, p ) );

		_cell_animation.AppendCallback(LogTime);
		p = new Holoville.HOTween.TweenParms().NewProp("scale_vec", _open );
		_cell_animation.Insert( 15.0f*time_step, Holoville.HOTween.HOTween.To( lyne_widgets[7], open_time, p ) );
		
		_cell_animation.AppendCallback(LogTime);
		p = new Holoville.HOTween.TweenParms().NewProp("scale_vec", _closed );
		_cell_animation.Insert( 16.0f*time_step-open_time, Holoville.HOTween.HOTween.To( lyne_widgets[7], open_time, p ) );
		
		_cell_animation.AppendCallback(LogTime);
		p = new Holoville.HOTween.TweenParms().NewProp("scale_vec", _open );
		_cell_animation.Insert( 17.0f*time_step, Holoville.HOTween.HOTween.To( lyne_widgets[0], open_time, p ) );
		
		_cell_animation.AppendCallback(LogTime);
		p = new Holoville.HOTween.TweenParms().NewProp("scale_vec", _closed );
		_cell_animation.Insert( 18.0f*time_step-open_time, Holoville.HOTween.HOTween.To( lyne_widgets[0], open_time, p ) );

		_cell_animation.AppendCallback(LogTime);
		p = new Holoville.HOTween.TweenParms().NewProp("scale_vec", _open );
		// From here the spacing is irregular. Widget 6 opens at 18, just as 0 finishes closing.
		// Then 2 opens at 20, 4 at 21 as 2 finishes, and 6, 2, 4 and 0 at 23, 25, 27 and 29.
		_cell_animation.Insert( 18.0f*time_step, Holoville.HOTween.HOTween.To( lyne_widgets[6], open_time, p ) );
		
		_cell_animation.AppendCallback(LogTime);
		p = new Holoville.HOTween.TweenParms().NewProp("scale_vec", _closed );
		_cell_animation.Insert( 19.0f*time_step-open_time, Holoville.HOTween.HOTween.To( lyne_widgets[6], open_time, p ) );
		
		
		_cell_animation.AppendCallback(LogTime);
		p = new Holoville.HOTween.TweenParms().NewProp("scale_vec", _open );
		_cell_animation.Insert( 20.0f*time_step, Holoville.HOTween.HOTween.To( lyne_widgets[2], open_time, p ) );
		
		_cell_animation.AppendCallback(LogTime);
		p = new Holoville.HOTween.TweenParms().NewProp("scale_vec", _closed );
		_cell_animation.Insert( 21.0f*time_step-open_time, Holoville.HOTween.HOTween.To( lyne_widgets[2], open_time, p ) );

		_cell_animation.AppendCallback(LogTime);
		p = new Holoville.HOTween.TweenParms().NewProp("scale_vec", _open );
		_cell_animation.Insert( 21.0f*time_step, Holoville.HOTween.HOTween.To( lyne_widgets[4], open_time, p ) );
		
		_cell_animation.AppendCallback(LogTime);
		p = new Holoville.HOTween.TweenParms().NewProp("scale_vec", _closed );
		_cell_animation.Insert( 22.0f*time_step-open_time, Holoville.HOTween.HOTween.To( lyne_widgets[4], open_time, p ) );


		_cell_animation.AppendCallback(LogTime);
		p = new Holoville.HOTween.TweenParms().NewProp("scale_vec", _open );
		_cell_animation.Insert( 23.0f*time_step, Holoville.HOTween.HOTween.To( lyne_widgets[6], open_time, p ) );
		
		_cell_animation.AppendCallback(LogTime);
		p = new Holoville.HOTween.TweenParms().NewProp("scale_vec", _closed );
		_cell_animation.Insert( 24.0f*time_step-open_time, Holoville.HOTween.HOTween.To( lyne_widgets[6], open_time, p ) );
		
		
		_cell_animation.AppendCallback(LogTime);
		p = new Holoville.HOTween.TweenParms().NewProp("scale_vec", _open );
		_cell_animation.Insert( 25.0f*time_step, Holoville.HOTween.HOTween.To( lyne_widgets[2], open_time, p ) );
		
		_cell_animation.AppendCallback(LogTime);
		p = new Holoville.HOTween.TweenParms().NewProp("scale_vec", _closed );
		_cell_animation.Insert( 26.0f*time_step-open_time, Holoville.HOTween.HOTween.To( lyne_widgets[2], open_time, p ) );

		_cell_animation.AppendCallback(LogTime);
		p = new Holoville.HOTween.TweenParms().NewProp("scale_vec", _open );
		_cell_animation.Insert( 27.0f*time_step, Holoville.HOTween.HOTween.To( lyne_widgets[4], open_time, p ) );
		
		_cell_animation.AppendCallback(LogTime);
		p = new Holoville.HOTween.TweenParms().NewProp("scale_vec", _closed );
		_cell_animation.Insert( 28.0f*time_step-open_time, Holoville.HOTween.HOTween.To( lyne_widgets[4], open_time, p ) );
		
		
		_cell_animation.AppendCallback(LogTime);
		p = new Holoville.HOTween.TweenParms().NewProp("scale_vec", _open );
		_cell_animation.Insert( 29.0f*time_step, Holoville.HOTween.HOTween.To( lyne_widgets[0], open_time, p ) );
		
		_cell_animation.AppendCallback(LogTime);
		p = new Holoville.HOTween.TweenParms().NewProp("scale_vec", _closed );
		_cell_animation.Insert( 30.0f*time_step-open_time, Holoville.HOTween.HOTween.To( lyne_widgets[0], open_time, p ) );

		_cell_animation.AppendCallback(LogTime);
		// The last close tween ends at 30, so this appended interval keeps every cell closed for 2
		// more units, and each pass lasts 32 with time_step 1.
		_cell_animation.AppendInterval( 2.0f * time_step );
	}
	
	/// <summary>
	/// Marks all widgets, not only the one being tweened, on each update. The loop bound is
	/// lynes.Length, so lyne_widgets must be the same length, which Awake ensures.
	/// </summary>
	private void OnMeshAnimUpdate()
	{
		for( int i=0; i<lynes.Length; ++i )
		{
			lyne_widgets[i].MarkAsChanged();
		}
	}
	
	/// <summary>
	/// Has an empty body, so the LogTime callbacks appended throughout the sequence change nothing
	/// on screen.
	/// </summary>
	private void LogTime()
	{
	}

}
