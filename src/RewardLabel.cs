/*
 * Reward label that appears when this level's rewards carry the tryte count across tryte_target.
 * Start hides the label. When played, it fades in over 0.35 seconds, holds for 2.8 seconds plus
 * additional_time, then fades out over 0.35 seconds. It reports complete only after the fade-out.
 * When GameView's offsetForWindows flag is set, the label is snapped to whole pixels plus half a
 * pixel.
 */
using UnityEngine;
using System.Collections;

public class RewardLabel : RewardAnimation {

    public int tryte_target = 1;
    public float additional_time;

    UILabel _label;
    bool _is_complete;

    FontLyne _font;

    void Start() {
        _label = GetComponent<UILabel>();
        _font = GetComponent<FontLyne>();

        _label.alpha = 0;
    }

    protected override bool ShouldPlay() {
        int tryte_count = MonoSingleton<TryteManager>.Instance.GetTryteCount();
        int rewards_count = MonoSingleton<GSM>.Instance.progression[MonoSingleton<StateGame>.Instance.GetCurrentStage()].reward_count;
        // Plays only when this level crosses the threshold: with target 10, count 8 and 3 rewards,
        // 8 < 10 and 11 >= 10, so it plays; a count already at 10 skips it.
        if (tryte_count < tryte_target && (tryte_count+rewards_count) >= tryte_target) {
            return true;
        }
        return false;
    }

    public override void Play() {
        StartCoroutine(Delay());

        if (MonoSingleton<GameView>.Instance.offsetForWindows) {
            Vector3 pixelOffset = _label.transform.localPosition;
            pixelOffset.x = Mathf.RoundToInt(pixelOffset.x);
            pixelOffset.y = Mathf.RoundToInt(pixelOffset.y);
            pixelOffset += new Vector3(0.5f, 0.5f, 0f);
            _label.transform.localPosition = pixelOffset;
        }
    }
    
    IEnumerator Delay() {
        _is_complete = false;

        if (_font != null) {
            _font.UpdateFont();
        }
        
        Holoville.HOTween.TweenParms tParams = new Holoville.HOTween.TweenParms();
        tParams.NewProp("alpha", 1f);
        Holoville.HOTween.HOTween.To(_label, 0.35f, tParams);

        yield return new WaitForSeconds(0.35f);
        yield return new WaitForSeconds(2.8f);
        yield return new WaitForSeconds(additional_time);

        tParams = new Holoville.HOTween.TweenParms();
        tParams.NewProp("alpha", 0f);
        Holoville.HOTween.HOTween.To(_label, 0.35f, tParams);

        yield return new WaitForSeconds(0.35f);
        _is_complete = true;
    }

    public override bool IsComplete() {
        return _is_complete;
    }
}
