/*
 * Animates the trytes earned for a level. Play spawns one pooled tryte per reward at a shared
 * start point, lays out their row positions and optional code labels, and starts AnimateTrytes.
 * The coroutine staggers each tryte by 0.2 seconds into a centred row, then shows the tryte
 * counter and flies each tryte into it. EventOnTryteTweenFinished fires as each tryte arrives.
 * IsComplete turns true once the counter hides and the pool is emptied; leaving the game state
 * also empties the pool.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class RewardTryte : RewardAnimation {

    public Transform tryte_prefab;
    public Transform tryte_code_label_prefab;
    SpawnPool _pool;

    UIUtil _UIutil;

    /// <summary>
    /// The 4 by 8 grid used for every grid-to-pixel conversion in this class.
    /// </summary>
    IntVector2 _custom_grid = new IntVector2(4, 8);
    Vector3[] _onscreen_positions;
    Transform[] _tryte_transforms;
    UILabel[] _tryte_code_labels;

    Vector3 _offscreen_position = Vector3.zero;
    Vector3 _tryte_position = Vector3.zero;

    bool _completed_animation;
    int _reward_count;

    public event Delegates.VoidDelegate EventOnTryteTweenFinished;

    void Start() {
        _pool = GetComponent<SpawnPool>();
        _UIutil = transform.root.GetComponent<UIUtil>();

        MonoSingleton<GSM>.Instance[GSM.GameState.Game].EventExit += OnGameExit;
    }

    void OnGameExit() {
        _pool.DespawnAll();
    }

    public override void Play() {
        _completed_animation = false;
        
        _reward_count = MonoSingleton<GSM>.Instance.progression[
            MonoSingleton<StateGame>.Instance.GetCurrentStage()
            ].reward_count;

        // Shared start point: grid screen point (2, 0) converted to pixel space, used for every
        // tryte.
        _offscreen_position = _UIutil.WorldToPixelPos(MonoSingleton<Grid>.Instance.ScreenToWorld(new Vector3(2, 0, 0)));

        _onscreen_positions = new Vector3[_reward_count];
        Vector2 loc = Vector2.zero;

        // The first x centres the row, since trytes sit one cell apart: 3 trytes get x 0.5, 1.5
        // and 2.5, centred on 1.5. A count of 1, 0 or more than 5 starts at 1.5.
        switch(_reward_count) {
            default:
                loc = new Vector2(1.5f, 3.5f);
                break;
            case 2:
                loc = new Vector2(1, 3.5f);
                break;
            case 3:
                loc = new Vector2(0.5f, 3.5f);
                break;
            case 4:
                loc = new Vector2(0, 3.5f);
                break;
            case 5:
                loc = new Vector2(-0.5f, 3.5f);
                break;
        }

        Vector3 world_target = Vector3.zero;
        world_target = _UIutil.WorldToPixelPos(MonoSingleton<Grid>.Instance.GridToWorld(loc, _custom_grid), _custom_grid);

        _tryte_transforms = new Transform[_reward_count];
        _tryte_code_labels = new UILabel[_reward_count];

        UIWidget tryte_widget = null;
        for (int i = 0; i < _reward_count; i++) {
            _tryte_transforms[i] = _pool.Spawn(tryte_prefab);
            _tryte_transforms[i].localPosition = _offscreen_position;
            _tryte_transforms[i].localRotation = Quaternion.identity;
            tryte_widget = _tryte_transforms[i].GetComponent<UIWidget>();
            tryte_widget.depth = 950;

            // The current target is stored before x advances, so tryte i lands one cell right of
            // tryte i-1.
            _onscreen_positions[i] = world_target;

            loc.x += 1;
            world_target = _UIutil.WorldToPixelPos(MonoSingleton<Grid>.Instance.GridToWorld(loc, _custom_grid), _custom_grid);

            // A negative index leaves this tryte without a code label; the slot stays null and the
            // coroutine skips it.
            int tryte_index = MonoSingleton<TryteManager>.Instance.GetToUnlockCode(i);
            if (tryte_index >= 0) {
                string tryte_name = MonoSingleton<StateTryteView>.Instance.GetTryteName(tryte_index);
                tryte_name = tryte_name.Insert(1, "\n");
                _tryte_code_labels[i] = _pool.Spawn(tryte_code_label_prefab).GetComponent<UILabel>();
                _tryte_code_labels[i].text = tryte_name;
                // The label sits three quarters of a cell below its tryte, rounded to whole
                // pixels; e.g. a tryte at y 200 with a 40 pixel cell puts the label at y 170.
                Vector3 label_position = _onscreen_positions[i] + new Vector3(0f, -_UIutil.GetPixelWorldUnitSize(_custom_grid) * 0.75f, 0f);
                label_position.x = Mathf.RoundToInt(label_position.x);
                label_position.y = Mathf.RoundToInt(label_position.y);
                _tryte_code_labels[i].transform.localPosition = label_position;
                _tryte_code_labels[i].alpha = 0;
            }
        }
        
        StartCoroutine(AnimateTrytes());
    }

    IEnumerator AnimateTrytes() {

        // The rotation tweens are relative, so each one adds just under 120 degrees to the current
        // rotation.
        Vector3 targetRot = new Vector3(0, 0, 119.988f);

        for (int i = 0; i < _reward_count; i++) {
            yield return new WaitForSeconds(0.2f);

            TweenParms tPosParms = new TweenParms();
            tPosParms.NewProp("localPosition", _onscreen_positions[i]);
            tPosParms.Ease(EaseType.EaseOutCubic);
            HOTween.To(_tryte_transforms[i], 0.85f, tPosParms);

            tPosParms = new TweenParms();
            tPosParms.NewProp("localRotation", targetRot, true);
            tPosParms.Ease(EaseType.EaseInOutQuad);
            HOTween.To(_tryte_transforms[i], 0.85f, tPosParms);

            // Code labels fade in only if the tryte count is already at least 50; otherwise they
            // stay invisible but are still despawned at the end.
            if (MonoSingleton<TryteManager>.Instance.GetTryteCount() >= 50 && _tryte_code_labels != null && _tryte_code_labels.Length > i && _tryte_code_labels[i] != null) {
                tPosParms = new TweenParms();
                tPosParms.NewProp("alpha", 1f);
                tPosParms.Ease(EaseType.Linear);
                HOTween.To(_tryte_code_labels[i], 0.85f, tPosParms);
            }
        }

        // Wait for the last fly-in, show the counter, then wait as long again before reading the
        // counter's position.
        yield return new WaitForSeconds(0.85f);
        MonoSingleton<TryteManager>.Instance.tryte_count_view.Show();
		yield return new WaitForSeconds(0.85f);
        for (int i = 0; i < _reward_count; i++) {
			yield return new WaitForSeconds(0.2f);
            // The counter position is read again for each tryte rather than once.
            _tryte_position = MonoSingleton<TryteManager>.Instance.tryte_count_view.TrytePosition();

            TweenParms tPosParms = new TweenParms();
            tPosParms.NewProp("localPosition", _tryte_position);
            tPosParms.Ease(EaseType.EaseInOutQuad);
            HOTween.To(_tryte_transforms[i], 0.85f, tPosParms);

            tPosParms = new TweenParms();
            tPosParms.NewProp("localRotation", targetRot, true);
            // Only the return-flight rotation tween has a completion callback, so the event fires
            // once per tryte.
            tPosParms.OnComplete(OnTweenFinished);
            tPosParms.Ease(EaseType.EaseInOutQuad);
            HOTween.To(_tryte_transforms[i], 0.85f, tPosParms);

            if (_tryte_code_labels != null && _tryte_code_labels.Length > i && _tryte_code_labels[i] != null) {
                tPosParms = new TweenParms();
                tPosParms.NewProp("alpha", 0f);
                tPosParms.Ease(EaseType.Linear);
                HOTween.To(_tryte_code_labels[i], 0.85f, tPosParms);
            }
        }

        // Twice the 0.85 second tween length lets the last return flight finish before everything
        // is hidden and despawned.
        yield return new WaitForSeconds(1.7f);
        MonoSingleton<TryteManager>.Instance.tryte_count_view.Hide();
        _pool.DespawnAll();

        _completed_animation = true;
    }

    public override bool IsComplete() {
        return _completed_animation;
    }

    void OnTweenFinished() {
        if (EventOnTryteTweenFinished != null) {
            EventOnTryteTweenFinished();
        }
    }
}
