using UnityEngine;

/// <summary>
/// Base of the UI widgets whose geometry a subclass builds in OnFill, sized in cells of the UI's
/// 4x8 grid.
/// </summary>
public class UICustomMesh : UIWidget
{
	// One cell of the 4x8 grid in pixels; 50 until the UI root's UIUtil has its sizes.
	protected float _cell = 50f;
	UIUtil _util;

	protected void Awake()
	{
		_util = transform.root.GetComponent<UIUtil>();
		if (_util == null) return;
		_util.EventSizesSetUp += OnCellSizeSetUp;
		if (_util.IsCustomGridSetUp) OnCellSizeSetUp();
	}

	void OnCellSizeSetUp()
	{
		_cell = _util.GetPixelWorldUnitSize(new IntVector2(4, 8));
		MarkAsChanged();
	}

	// One quad (a triangle repeats its last corner) in colour c, faded by the panels above.
	protected void AddQuad(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols, Color c, params Vector3[] corners)
	{
		c.a *= mPanel.finalAlpha;
		for (int i = 0; i < 4; i++)
		{
			verts.Add(corners[Mathf.Min(i, corners.Length - 1)]);
			uvs.Add(Vector2.zero);
			cols.Add(c);
		}
	}

	// A w by h rectangle centred on the widget.
	protected void AddRect(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols, Color c, float w, float h)
	{
		w *= 0.5f;
		h *= 0.5f;
		AddQuad(verts, uvs, cols, c, new Vector3(-w, -h), new Vector3(-w, h), new Vector3(w, h), new Vector3(w, -h));
	}
}
