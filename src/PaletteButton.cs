/*
 * Palette selection button that stays locked until the tryte count reaches the palette's unlock
 * threshold. On entering or refocusing the palette screen, it shows the selection marker only for
 * the chosen palette. While locked, its label shows the zero-padded threshold. A palette swap
 * clears the marker and the pressed state, and clicking an unlocked button applies its palette and
 * then shows its own marker.
 */
using UnityEngine;

public class PaletteButton : LyneButton {

    public int palette_id;
    public GameObject selected_id;

    UILabel _label;

    void Start() {
        _label = label.GetComponent<UILabel>();
        
        MonoSingleton<GSM>.Instance[GSM.GameState.PaletteSelect].EventEnter += OnPaletteEnter;
        MonoSingleton<GSM>.Instance[GSM.GameState.PaletteSelect].EventGainedFocus += OnPaletteEnter;
        MonoSingleton<GameView>.Instance.EventPaletteSwapped += OnPaletteSwapped;
    }

    void OnPaletteEnter() {
        if (MonoSingleton<GameView>.Instance.selected_palette_id == palette_id) {
            selected_id.SetActive(true);
        }
        else {
            selected_id.SetActive(false);
        }

        if (IsUnlocked()) {
            _label.text = string.Empty;
        }
        else {
            _label.text = BuildUnlockString();
        }
    }

    void OnPaletteSwapped() {
        selected_id.SetActive(false);
        ExitDownState();
        _clicked = false;
    }

    protected override void OnLyneClick(GameObject go) {
        // Locked palettes ignore clicks entirely, including the base click handling.
        if (!IsUnlocked()) {
            return;
        }

        base.OnLyneClick(go);

        MonoSingleton<GameView>.Instance.SetColourPalette(palette_id);
        selected_id.SetActive(true);
    }

    protected override void EnterDownState() {
        base.EnterDownState();
    }

    protected override void ExitDownState() {
        base.ExitDownState();
    }

    bool IsUnlocked() {
        return MonoSingleton<TryteManager>.Instance.GetTryteCount() >= MonoSingleton<GameView>.Instance.avaliablePalettes[palette_id]._to_unlock;
    }

    string BuildUnlockString() {
        int to_unlock = MonoSingleton<GameView>.Instance.avaliablePalettes[palette_id]._to_unlock;
        string str = to_unlock.ToString();
        // Pads to three digits: 7 becomes 007, 42 becomes 042 and 250 stays 250; values of 1000 or
        // more keep all their digits.
        if(to_unlock < 100) {
            str = "0" + str;
            if(to_unlock < 10) {
                str = "0" + str;
            }
        }

        return str;
    }
}
