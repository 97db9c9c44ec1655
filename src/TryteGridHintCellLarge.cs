/*
 * Lays out nine cell widgets in a 3×3 grid and plays a looping hint that briefly brightens cells
 * in a fixed order. The hint plays only while the selected tryte's code has the kCellLarge special
 * id. Awake only subscribes to events. OnSizesSetUp positions the cells, caches their UIWidgets
 * and builds the HOTween sequence. OnTryteChanged shows and restarts the hint, or hides and pauses
 * it. Leaving the TryteView state pauses it. The widget array and the sequence exist only after
 * OnSizesSetUp succeeds, so ResetCells and both handlers rely on that event having fired with
 * exactly nine cells.
 */
using UnityEngine;
using LitJson;
using Holoville.HOTween;

public class TryteGridHintCellLarge : MonoBehaviour {
    /// <summary>
    /// Must hold exactly nine transforms, each with a UIWidget. Any other count makes OnSizesSetUp
    /// stop before any animation is built.
    /// </summary>
    public Transform[] cells;

    private UIUtil _UIutil;

    private const float _anim_seg_duration = 0.25f;
    private Sequence _cell_animation;

    /// <summary>
    /// Filled in OnSizesSetUp rather than Awake, so it stays null until the grid sizes are known.
    /// </summary>
    private UIWidget[] _cell_widgets;

    /// <summary>
    /// Scales the spacing between neighbouring cells.
    /// </summary>
    public float dist = 0.75f;
    // Use this for initialization
    void Awake () {
        _UIutil = transform.root.GetComponent<UIUtil>();
        _UIutil.EventSizesSetUp += OnSizesSetUp;
        MonoSingleton<StateTryteView>.Instance.EventSelectedTryteChanged += OnTryteChanged;
        MonoSingleton<GSM>.Instance[GSM.GameState.TryteView].EventExit += OnTryteViewExit;
    }

    /// <summary>
    /// The paused state lets OnTryteChanged restart the hint when a kCellLarge code is selected
    /// again.
    /// </summary>
    private void OnTryteViewExit() {
        _cell_animation.Pause();
    }

    /// <summary>
    /// Shows the grid for a code whose special id matches kCellLarge and hides it for any other
    /// code.
    /// </summary>
    private void OnTryteChanged() {
        TryteCodeObject code = MonoSingleton<TryteManager>.Instance.code._codes[MonoSingleton<StateTryteView>.Instance._selected_tryte];
        bool code_special = code._special_id >= 0 && code._special_id == (int)TryteManager.TryteBits.kCellLarge;
        
        if (code_special) {
            if (!gameObject.activeSelf) {
                gameObject.SetActive(true);    
            }    

            // Only a paused sequence is restarted, so moving between two kCellLarge codes keeps
            // the current playback going.
            if (_cell_animation.isPaused) {
                ResetCells();

                _cell_animation.Rewind();
                _cell_animation.Play();
            }
        }
        else {
            if (gameObject.activeSelf) {
                gameObject.SetActive(false);    
            }
            
            _cell_animation.Pause();
        }
    }

    /// <summary>
    /// Sets every cell back to the dim resting alpha, the same 0.25 that every close tween targets,
    /// before the sequence is rewound.
    /// </summary>
    private void ResetCells() {
        for (int ii = 0; ii < _cell_widgets.Length; ii++) {
            _cell_widgets[ii].alpha = 0.25f;
        }
    }
    //called when the size of the grid is set up
    private void OnSizesSetUp() {
        // Returning here leaves _cell_widgets and _cell_animation unset.
        if (cells.Length != 9) {
            Debug.Log("Cells not correct length");
            return;
        }
        
        // RoundToInt makes the spacing a whole number of world units. For example, if the call
        // returned 12 and dist is 0.75, the spacing is 9.
        float cell_spacing = Mathf.RoundToInt(_UIutil.GetPixelWorldUnitSize(new IntVector2(4, 8)) * dist);
        float x = cell_spacing;
        float y = cell_spacing;
        // Starting corner one spacing left and one spacing down from the grid centre.
        Vector3 corner = new Vector3(-x, -y, 0);
        
        for (int ii = 0; ii < 3; ii++) {
            for (int jj = 0; jj < 3; jj++) {
                // Cell index ii*3+jj gets column ii and row jj. With spacing s, cell 0 sits at
                // (-s,-s), cell 4 at the centre, cell 6 at (s,-s), cell 2 at (-s,s) and cell 8 at
                // (s,s).
                cells[ii*3+jj].localPosition = corner + new Vector3(x * ii, y * jj, 0);        
            }
        }

        _cell_widgets = new UIWidget[cells.Length];
        for (int ii = 0; ii < cells.Length; ii++) {
            _cell_widgets[ii] = cells[ii].GetComponent<UIWidget>();
            // Every cell starts dim, matching the state that ResetCells restores.
            _cell_widgets[ii].alpha = 0.25f;
        }
        
        //anim

        SequenceParms parms = new SequenceParms();
        // A loop count of -1 repeats the sequence until it is paused.
        parms.Loops(-1);
        _cell_animation = new Sequence(parms);


        // Each step is one second. A cell brightens over 0.25 seconds from step n and starts
        // dimming at n + 1 - overlap. For example, cell 7 brightens from 1.0 to 1.25 and dims from
        // 1.75 to 2.0.
        float anim_tot = 1;
        float overlap = 0.25f;
        TweenParms tp;

        // LogTime has an empty body, so these callbacks have no effect, and the Insert times alone
        // set the schedule.
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("alpha", 1f);
        // Cells brighten in the order 7, 5, 3, 4, 3, 5, 7, 1, 0, 8, 4, 2, 6, 1.
        _cell_animation.Insert(anim_tot * 1, HOTween.To (_cell_widgets[7], _anim_seg_duration, tp));
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("alpha", 0.25f);
        _cell_animation.Insert(anim_tot * 2 - overlap, HOTween.To (_cell_widgets[7], _anim_seg_duration, tp));

        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("alpha", 1f);
        _cell_animation.Insert(anim_tot * 3, HOTween.To (_cell_widgets[5], _anim_seg_duration, tp));
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("alpha", 0.25f);
        _cell_animation.Insert(anim_tot * 4 - overlap, HOTween.To (_cell_widgets[5], _anim_seg_duration, tp));

        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("alpha", 1f);
        _cell_animation.Insert(anim_tot * 5, HOTween.To (_cell_widgets[3], _anim_seg_duration, tp));
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("alpha", 0.25f);
        _cell_animation.Insert(anim_tot * 6 - overlap, HOTween.To (_cell_widgets[3], _anim_seg_duration, tp));
        
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("alpha", 1f);
        _cell_animation.Insert(anim_tot * 7, HOTween.To (_cell_widgets[4], _anim_seg_duration, tp));
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("alpha", 0.25f);
        _cell_animation.Insert(anim_tot * 8 - overlap, HOTween.To (_cell_widgets[4], _anim_seg_duration, tp));

        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("alpha", 1f);
        _cell_animation.Insert(anim_tot * 9, HOTween.To (_cell_widgets[3], _anim_seg_duration, tp));
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("alpha", 0.25f);
        _cell_animation.Insert(anim_tot * 10 - overlap, HOTween.To (_cell_widgets[3], _anim_seg_duration, tp));
        
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("alpha", 1f);
        _cell_animation.Insert(anim_tot * 11, HOTween.To (_cell_widgets[5], _anim_seg_duration, tp));
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("alpha", 0.25f);
        _cell_animation.Insert(anim_tot * 12 - overlap, HOTween.To (_cell_widgets[5], _anim_seg_duration, tp));
        
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("alpha", 1f);
        _cell_animation.Insert(anim_tot * 13, HOTween.To (_cell_widgets[7], _anim_seg_duration, tp));
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("alpha", 0.25f);
        _cell_animation.Insert(anim_tot * 14 - overlap, HOTween.To (_cell_widgets[7], _anim_seg_duration, tp));
        
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("alpha", 1f);
        _cell_animation.Insert(anim_tot * 15, HOTween.To (_cell_widgets[1], _anim_seg_duration, tp));
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("alpha", 0.25f);
        _cell_animation.Insert(anim_tot * 16 - overlap, HOTween.To (_cell_widgets[1], _anim_seg_duration, tp));

        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("alpha", 1f);
        // Cell 0 dims at 19 - overlap instead of 18 - overlap, so it stays bright from 17.25 to
        // 18.75, one step longer than most cells. Cell 8 is held the same way from 20.25 to 21.75.
        _cell_animation.Insert(anim_tot * 17, HOTween.To (_cell_widgets[0], _anim_seg_duration, tp));
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("alpha", 0.25f);
        _cell_animation.Insert(anim_tot * 19 - overlap, HOTween.To (_cell_widgets[0], _anim_seg_duration, tp));

        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("alpha", 1f);
        _cell_animation.Insert(anim_tot * 20, HOTween.To (_cell_widgets[8], _anim_seg_duration, tp));
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("alpha", 0.25f);
        _cell_animation.Insert(anim_tot * 22 - overlap, HOTween.To (_cell_widgets[8], _anim_seg_duration, tp));
        
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("alpha", 1f);
        _cell_animation.Insert(anim_tot * 23, HOTween.To (_cell_widgets[4], _anim_seg_duration, tp));
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("alpha", 0.25f);
        _cell_animation.Insert(anim_tot * 24 - overlap, HOTween.To (_cell_widgets[4], _anim_seg_duration, tp));
        
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("alpha", 1f);
        _cell_animation.Insert(anim_tot * 25, HOTween.To (_cell_widgets[2], _anim_seg_duration, tp));
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("alpha", 0.25f);
        _cell_animation.Insert(anim_tot * 26 - overlap, HOTween.To (_cell_widgets[2], _anim_seg_duration, tp));
        
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("alpha", 1f);
        _cell_animation.Insert(anim_tot * 27, HOTween.To (_cell_widgets[6], _anim_seg_duration, tp));
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("alpha", 0.25f);
        _cell_animation.Insert(anim_tot * 28 - overlap, HOTween.To (_cell_widgets[6], _anim_seg_duration, tp));

        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("alpha", 1f);
        _cell_animation.Insert(anim_tot * 29, HOTween.To (_cell_widgets[1], _anim_seg_duration, tp));
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("alpha", 0.25f);
        _cell_animation.Insert(anim_tot * 30 - overlap, HOTween.To (_cell_widgets[1], _anim_seg_duration, tp));
     
        _cell_animation.AppendCallback(LogTime);
        // The last dim ends at 30.0, and this two-second pause follows it, so one loop lasts 32
        // seconds.
        _cell_animation.AppendInterval(anim_tot * 2f);
    }
    
    /// <summary>
    /// Target for the appended callbacks; it does nothing.
    /// </summary>
    private void LogTime() {
    }
}
