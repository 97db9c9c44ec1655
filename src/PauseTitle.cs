/*
 * Sets its label to the current level name, resized to fit the text, each time the pause state is
 * entered.
 */
using UnityEngine;

public class PauseTitle : MonoBehaviour {
    UILabel _label;

    void Awake() {
        _label = GetComponent<UILabel>();
        MonoSingleton<GSM>.Instance[GSM.GameState.Pause].EventEnter += OnPauseEnter;
    }

    void OnPauseEnter() {
        _label.text = MonoSingleton<StateGame>.Instance.GetLevelName();
        _label.AssumeNaturalSize();
    }
}
