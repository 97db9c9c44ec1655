/*
 * Toggle button drawn as two stacked triangles. The foreground triangle is hidden by ToggleOn and
 * shown by ToggleOff. Whenever the root UIUtil reports sizes, both triangles move to tri_offset
 * scaled by the pixel size of a 4 by 8 grid. Clicks only raise the base clicked event.
 */
using UnityEngine;

public class LyneButtonToggle : LyneButton {
    public UIMeshTri tri_bg;
    public UIMeshTri tri_fg;

    public Vector2 tri_offset = Vector2.zero;

    UIUtil _UIutil;

    protected override void Awake() {
        _UIutil = transform.root.GetComponent<UIUtil>();

        tri_bg.enabled = true;

        _UIutil.EventSizesSetUp += OnSizeSet;

        base.Awake();
    }

    void OnDestroy() {
        _UIutil.EventSizesSetUp -= OnSizeSet;
    }

    void OnSizeSet() {
        IntVector2 grid_size = new IntVector2(
            4, 8
            );
        float pixel_size = _UIutil.GetPixelWorldUnitSize(grid_size);
        Vector2 off = tri_offset*pixel_size;
        // Rounding keeps the triangles on whole units; e.g. offset (1, 0.5) with a pixel size of
        // 10.3 gives (10.3, 5.15), which becomes (10, 5).
        off.x = Mathf.RoundToInt(off.x);
        off.y = Mathf.RoundToInt(off.y);

        Vector3 loc = tri_bg.transform.localPosition;
        loc.x = off.x;
        loc.y = off.y;
        tri_bg.transform.localPosition = loc;

        loc = tri_fg.transform.localPosition;
        loc.x = off.x;
        loc.y = off.y;
        tri_fg.transform.localPosition = loc;
    }

    public void ToggleOn() {
        tri_fg.enabled = false;
    }

    public void ToggleOff() {
        tri_fg.enabled = true;
    }

    protected override void EnterDownState() {
        base.EnterDownState();
    }

    protected override void ExitDownState() {
        base.ExitDownState();
    }

    protected override void OnLyneClick(GameObject go) {
        SendClickedEvent();
    }
}
