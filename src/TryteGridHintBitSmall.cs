/*
 * Shows a looping hint animation in which thin line widgets grow open and shrink closed in a fixed
 * order. The animation plays only while the selected tryte's code has the kBitSmall special id.
 * Awake caches each line's UIMeshRect2 and subscribes to three events. OnSizesSetUp builds the
 * looping HOTween sequence. OnTryteChanged shows and restarts it, or hides and pauses it. Leaving
 * the TryteView state pauses it. The sequence exists only after OnSizesSetUp has run, so both
 * handlers rely on that event firing before the tryte changes or the view exits.
 */
using UnityEngine;
using LitJson;
using Holoville.HOTween;

public class TryteGridHintBitSmall : MonoBehaviour {
    /// <summary>
    /// Needs at least seven entries, because the sequence tweens indices 0 through 6, and each
    /// entry must carry a UIMeshRect2.
    /// </summary>
    public Transform[] lynes;

    /// <summary>
    /// Parallel to lynes, so the same index refers to the same line.
    /// </summary>
    private UIMeshRect2[] lyne_widgets;
    private UIUtil _UIutil;

    /// <summary>
    /// Length of every open or close tween, in seconds.
    /// </summary>
    private const float _anim_seg_duration = 0.25f;
    /// <summary>
    /// Created in OnSizesSetUp and left null until then.
    /// </summary>
    private Sequence _cell_animation;

    public float dist = 0.75f;

    /// <summary>
    /// Only x differs between _closed and _open, so a line collapses to zero width and opens to
    /// full width while its 0.08 height stays fixed.
    /// </summary>
    private Vector2 _closed = new Vector2 (0f, 0.08f);
    private Vector2 _open = new Vector2 (1f, 0.08f);
    private Vector2 _open_d = new Vector2(1.4f, 0.08f);
    // Use this for initialization
    void Awake () {

        // Looked up once here so that the per-frame update loop does not call GetComponent.
        lyne_widgets = new UIMeshRect2[lynes.Length];
        for (int ii = 0; ii < lynes.Length; ii++) {
            lyne_widgets[ii] = lynes[ii].GetComponent<UIMeshRect2>();
        }

        // UIUtil must be on the root object, because the event subscription on the next line
        // dereferences it.
        _UIutil = transform.root.GetComponent<UIUtil>();
        _UIutil.EventSizesSetUp += OnSizesSetUp;
        MonoSingleton<StateTryteView>.Instance.EventSelectedTryteChanged += OnTryteChanged;
        MonoSingleton<GSM>.Instance[GSM.GameState.TryteView].EventExit += OnTryteViewExit;
    }

    /// <summary>
    /// Pausing here is what lets OnTryteChanged restart the loop later, since that method restarts
    /// only a paused sequence.
    /// </summary>
    private void OnTryteViewExit() {
        _cell_animation.Pause();
    }

    /// <summary>
    /// Shows the hint only for a code whose special id matches kBitSmall and hides it for any other
    /// code.
    /// </summary>
    private void OnTryteChanged() {
        TryteCodeObject code = MonoSingleton<TryteManager>.Instance.code._codes[MonoSingleton<StateTryteView>.Instance._selected_tryte];
        bool code_special = code._special_id >= 0 && code._special_id == (int)TryteManager.TryteBits.kBitSmall;
        
        if (code_special) {
            if (!gameObject.activeSelf) {
                gameObject.SetActive(true);    
            }    

            // A sequence that is already playing is left alone, so moving between two kBitSmall
            // codes does not restart it mid-loop.
            if (_cell_animation.isPaused) {
                // Every line is set back to closed first, so a line that was paused part-way open
                // does not stay visible when playback starts again from the beginning.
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

    private void ResetCells() {
        for (int ii = 0; ii < lynes.Length; ii++) {
            lyne_widgets[ii].scale_vec = _closed;
        }
    }
    //called when the size of the grid is set up
    private void OnSizesSetUp() {
        float cell_spacing = Mathf.RoundToInt(_UIutil.GetPixelWorldUnitSize(new IntVector2(4, 8)) * dist);

        //anim

        SequenceParms parms = new SequenceParms();
        // A loop count of -1 makes the sequence repeat without end until it is paused.
        parms.Loops(-1);
        _cell_animation = new Sequence(parms);


        float anim_tot = 1;
        float overlap = 0.25f;
        TweenParms tp;

        // Every time the sequence updates, each mesh is marked as changed so that the tweened
        // scale_vec value is drawn.
        _cell_animation.ApplyCallback(CallbackType.OnUpdate, OnMeshAnimUpdate);

        // LogTime has an empty body, so these appended callbacks have no effect, and all timing
        // comes from the Insert positions.
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("scale_vec", _open);
        _cell_animation.Insert(anim_tot * 1, HOTween.To (
            lyne_widgets[6],
            _anim_seg_duration,
            tp));
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("scale_vec", _closed);
        _cell_animation.Insert(anim_tot * 2 - overlap, HOTween.To (
            lyne_widgets[6],
            _anim_seg_duration,
            tp));
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("scale_vec", _open);
        _cell_animation.Insert(anim_tot * 3, HOTween.To (
            lyne_widgets[0],
            _anim_seg_duration,
            tp));
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("scale_vec", _closed);
        _cell_animation.Insert(anim_tot * 4 - overlap, HOTween.To (
            lyne_widgets[0],
            _anim_seg_duration,
            tp));

        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("scale_vec", _open);
        _cell_animation.Insert(anim_tot * 5, HOTween.To (
            lyne_widgets[3],
            _anim_seg_duration,
            tp));
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("scale_vec", _closed);
        _cell_animation.Insert(anim_tot * 6 - overlap, HOTween.To (
            lyne_widgets[3],
            _anim_seg_duration,
            tp));
        
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("scale_vec", _open);
        _cell_animation.Insert(anim_tot * 6, HOTween.To (
            lyne_widgets[4],
            _anim_seg_duration,
            tp));
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("scale_vec", _closed);
        _cell_animation.Insert(anim_tot * 7 - overlap, HOTween.To (
            lyne_widgets[4],
            _anim_seg_duration,
            tp));

        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("scale_vec", _open);
        _cell_animation.Insert(anim_tot * 8, HOTween.To (
            lyne_widgets[2],
            _anim_seg_duration,
            tp));
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("scale_vec", _closed);
        _cell_animation.Insert(anim_tot * 9 - overlap, HOTween.To (
            lyne_widgets[2],
            _anim_seg_duration,
            tp));
        
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("scale_vec", _open);
        _cell_animation.Insert(anim_tot * 9, HOTween.To (
            lyne_widgets[1],
            _anim_seg_duration,
            tp));
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("scale_vec", _closed);
        _cell_animation.Insert(anim_tot * 10 - overlap, HOTween.To (
            lyne_widgets[1],
            _anim_seg_duration,
            tp));
               
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("scale_vec", _open);
        // Across the whole loop the lines open in the order 6, 0, 3, 4, 2, 1, 2, 6, 4.
        _cell_animation.Insert(anim_tot * 11, HOTween.To (
            lyne_widgets[2],
            _anim_seg_duration,
            tp));
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("scale_vec", _closed);
        _cell_animation.Insert(anim_tot * 12 - overlap, HOTween.To (
            lyne_widgets[2],
            _anim_seg_duration,
            tp));
        
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("scale_vec", _open);
        _cell_animation.Insert(anim_tot * 13, HOTween.To (
            lyne_widgets[6],
            _anim_seg_duration,
            tp));
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("scale_vec", _closed);
        _cell_animation.Insert(anim_tot * 14 - overlap, HOTween.To (
            lyne_widgets[6],
            _anim_seg_duration,
            tp));
      
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("scale_vec", _open);
        _cell_animation.Insert(anim_tot * 15, HOTween.To (
            lyne_widgets[4],
            _anim_seg_duration,
            tp));
        _cell_animation.AppendCallback(LogTime);
        tp = new TweenParms();
        tp.NewProp("scale_vec", _closed);
        _cell_animation.Insert(anim_tot * 16 - overlap, HOTween.To (
            lyne_widgets[4],
            _anim_seg_duration,
            tp));
        _cell_animation.AppendCallback(LogTime);
        // The last close ends at 16.0, and this two-second pause follows it, so one loop lasts 18
        // seconds.
        _cell_animation.AppendInterval(anim_tot * 2f);
    }

    /// <summary>
    /// Only the mesh is refreshed here; the tweens themselves write scale_vec.
    /// </summary>
    private void OnMeshAnimUpdate() {
        for (int ii = 0; ii < lynes.Length; ii++) {
            lyne_widgets[ii].MarkAsChanged();
        }
    }
    
    /// <summary>
    /// Target for the appended callbacks; it does nothing.
    /// </summary>
    private void LogTime() {
    }
}
