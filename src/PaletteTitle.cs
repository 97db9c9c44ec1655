/*
 * Keeps its label showing the current palette's name; the label updates only when the palette is
 * swapped, not at startup.
 */
using UnityEngine;

public class PaletteTitle : MonoBehaviour {
    UILabel _label;

    void Awake() {
        _label = GetComponent<UILabel>();

        MonoSingleton<GameView>.Instance.EventPaletteSwapped += OnPaletteSwapped;
    }

    void OnPaletteSwapped() {
        _label.text = MonoSingleton<GameView>.Instance.currentPalette._name;
    }
}
