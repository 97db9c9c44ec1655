using UnityEngine;

/// <summary>
/// A rectangle of scale_vec grid cells (the code hints' line segments).
/// </summary>
public class UIMeshRect2 : UICustomMesh
{
	public Vector2 scale_vec = Vector2.one;

	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		AddRect(verts, uvs, cols, color, scale_vec.x * _cell, scale_vec.y * _cell);
	}
}
