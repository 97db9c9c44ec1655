/*
 * Reward label announcing a colour palette unlocked by this level's rewards. ShouldPlay finds the
 * palette whose threshold the rewards cross and writes its name into the label. The label then
 * fades in, holds for 2.8 seconds, fades out and marks itself complete.
 */
using UnityEngine;
using System.Collections;

public class RewardPalette : RewardAnimation {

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

        // Only the first crossed palette in array order is announced; e.g. with count 8, 5 rewards
        // and thresholds 10 and 12, only the earlier palette is named.
        for (int i = 0, size = MonoSingleton<GameView>.Instance.avaliablePalettes.Length; i < size; i++) {
            int target = MonoSingleton<GameView>.Instance.avaliablePalettes[i]._to_unlock;

            if (tryte_count < target && (tryte_count + rewards_count) >= target) {
                _label.text = "Unlocked\nPalette\n" + MonoSingleton<GameView>.Instance.avaliablePalettes[i]._name;
                return true;
            }
        }

        return false;
    }

    public override void Play() {
        StartCoroutine(Delay());

        if (MonoSingleton<GameView>.Instance.offsetForWindows) {
            // Rounding and then adding 0.5 puts the label on a pixel centre: (12.3, -7.6) becomes
            // (12.5, -7.5).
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
