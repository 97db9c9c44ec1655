/*
 * Plays a looping hint animation over six cells, shown only for trytes whose special id equals
 * kCellSmall. OnSizesSetUp runs on UIUtil's size event: it lays the cells out in a two-by-three
 * grid, dims them and builds the sequence. It must run before OnTryteChanged or OnTryteViewExit
 * touch that sequence. OnTryteChanged then shows the object and restarts the animation, or hides
 * it and pauses it.
 */
using UnityEngine;
using Holoville.HOTween;

public class TryteGridHintCellSmall : MonoBehaviour
{	
	public Transform[] cells;
	public float dist = .75f;
	
	//Privates
	private UIUtil _UIutil;
	/// <summary>
	/// Built once and looped forever. Paused on hide or on TryteView exit, and replayed from the
	/// start on show.
	/// </summary>
	private Sequence _cell_animation;
	private UIWidget[] _cell_widgets;

	// Use this for initialization
	void Awake () 
	{
		_UIutil = transform.root.GetComponent<UIUtil>();
		_UIutil.EventSizesSetUp += OnSizesSetUp;
		MonoSingleton<StateTryteView>.Instance.EventSelectedTryteChanged += OnTryteChanged;
		MonoSingleton<GSM>.Instance[GSM.GameState.TryteView].EventExit += OnTryteViewExit;
	}
	
	void OnTryteViewExit()
	{
		_cell_animation.Pause();
	}
	
	void OnTryteChanged()
	{
		TryteCodeObject tryte_code_object = MonoSingleton<TryteManager>.Instance.code._codes[MonoSingleton<StateTryteView>.Instance._selected_tryte];
		if(tryte_code_object._special_id >= 0 && tryte_code_object._special_id == (int)TryteManager.TryteBits.kCellSmall)//Check for ss
		{
			if(!gameObject.activeSelf) gameObject.SetActive(true);
			// Only a paused sequence is reset and rewound, so selecting another kCellSmall tryte
			// while it plays leaves it where it is.
			if(_cell_animation.isPaused)
			{
				// Puts every cell back to the resting 0.25 alpha, since a pause can catch one
				// mid-fade.
				ResetCells();
				_cell_animation.Rewind();
				_cell_animation.Play();
			}
		}else
		{
			if(gameObject.activeSelf) gameObject.SetActive(false);
			_cell_animation.Pause();
		}
	}
	
	void ResetCells()
	{
		for(int i=0; i<_cell_widgets.Length; i++)
		{
			_cell_widgets[i].alpha = 0.25f;
		}
	}
	
	void OnSizesSetUp()
	{
		if(cells.Length != 6)
		{
			Debug.Log("Cells not correct length");
			return;
		}
		// RoundToInt keeps the spacing whole. For example, a unit size of 44 with dist 0.75 gives
		// 33, so start_pos is (-16.5, -33).
		float cell_width_small_world = Mathf.RoundToInt(_UIutil.GetPixelWorldUnitSize(new IntVector2(4,8)) *dist);
		_cell_widgets = new UIWidget[cells.Length];
		//Setup Cells
		Vector3 start_pos = new Vector3(-cell_width_small_world/2f, -cell_width_small_world, 0);
		//Do cell layout
		for(int i=0; i<2; i++)
		{
			for(int j=0; j<3; j++)
			{
				// Index i*3+j puts cells 0 to 2 at negative x and cells 3 to 5 at positive x, with
				// y rising as j goes 0 to 2. With 33, cells[0] sits at (-16.5, -33) and cells[5]
				// at (16.5, 33).
				cells[i*3 +j].localPosition = start_pos + new Vector3(cell_width_small_world*i, cell_width_small_world*j, 0);
			}
		}
		for(int i=0; i<cells.Length; i++)
		{
			_cell_widgets[i] = cells[i].GetComponent<UIWidget>();
			_cell_widgets[i].alpha = 0.25f;
		}
		
		//Make the animation
		SequenceParms parms = new SequenceParms().Loops(-1, LoopType.Restart);
		_cell_animation = new Sequence(parms);
		// Each highlight fades a cell to alpha 1 over 0.25 s at a whole-second mark, then starts
		// fading back offset seconds before its end mark. For example, widget 1 rises from 1.0 to
		// 1.25 s and falls from 1.75 to 2.0 s.
		float delay = 1f;//In seconds
		float offset = 0.25f;
				// Insert uses absolute times, so these empty callbacks add no length.
				_cell_animation.AppendCallback(LogTime);
		_cell_animation.Insert(delay,		HOTween.To(_cell_widgets[1],0.25f,new TweenParms().Prop("alpha", 1f)));//right, mid to white
		_cell_animation.AppendCallback(LogTime);
		_cell_animation.Insert(delay*2-offset,HOTween.To(_cell_widgets[1],0.25f,new TweenParms().Prop("alpha", 0.25f)));//right, mid to black
		_cell_animation.AppendCallback(LogTime);
		_cell_animation.Insert(delay*3,		HOTween.To(_cell_widgets[0],0.25f,new TweenParms().Prop("alpha", 1f)));//right, top to white
		_cell_animation.AppendCallback(LogTime);
		_cell_animation.Insert(delay*4-offset,HOTween.To(_cell_widgets[0],0.25f,new TweenParms().Prop("alpha", 0.25f)));//right, top to black
		_cell_animation.AppendCallback(LogTime);
		_cell_animation.Insert(delay*5,		HOTween.To(_cell_widgets[5],0.25f,new TweenParms().Prop("alpha", 1f)));//left, bottom to white
		_cell_animation.AppendCallback(LogTime);
		_cell_animation.Insert(delay*7-offset,HOTween.To(_cell_widgets[5],0.25f,new TweenParms().Prop("alpha", 0.25f)));//left, bottom to black
		
		////Move onto next tryte///
		_cell_animation.AppendCallback(LogTime);
		_cell_animation.Insert(delay*8,		HOTween.To(_cell_widgets[1],0.25f,new TweenParms().Prop("alpha", 1f)));//right, mid to white
		_cell_animation.AppendCallback(LogTime);
		_cell_animation.Insert(delay*10-offset,HOTween.To(_cell_widgets[1],0.25f,new TweenParms().Prop("alpha", 0.25f)));//right, mid to black
		_cell_animation.AppendCallback(LogTime);
		_cell_animation.Insert(delay*11,	HOTween.To(_cell_widgets[5],0.25f,new TweenParms().Prop("alpha", 1f)));//left, bottom to white
		_cell_animation.AppendCallback(LogTime);
		_cell_animation.Insert(delay*12-offset,HOTween.To(_cell_widgets[5],0.25f,new TweenParms().Prop("alpha", 0.25f)));//left, bottom to black
		_cell_animation.AppendCallback(LogTime);
		_cell_animation.Insert(delay*13,	HOTween.To(_cell_widgets[3],0.25f,new TweenParms().Prop("alpha", 1f)));//left, mid to white
		_cell_animation.AppendCallback(LogTime);
		_cell_animation.Insert(delay*14-offset,HOTween.To(_cell_widgets[3],0.25f,new TweenParms().Prop("alpha", 0.25f)));//left, mid to black
		_cell_animation.AppendCallback(LogTime);
		_cell_animation.Insert(delay*15,	HOTween.To(_cell_widgets[4],0.25f,new TweenParms().Prop("alpha", 1f)));//right, bottom to white
		_cell_animation.AppendCallback(LogTime);
		_cell_animation.Insert(delay*16-offset,HOTween.To(_cell_widgets[4],0.25f,new TweenParms().Prop("alpha", 0.25f)));//right, bottom to black
		_cell_animation.AppendCallback(LogTime);
		// The last fade ends at 16 s, and this gap makes each loop 18 s long.
		_cell_animation.AppendInterval(delay*2);
	}
	
	void LogTime()
	{
	}
	
}
