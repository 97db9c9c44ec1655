using UnityEngine;

/// <summary>
/// The splash's loading bar: scale_x half cells long, a tenth of a cell thick, in custom_colour.
/// </summary>
public class UIMeshSplash2 : UICustomMesh
{
	public Color custom_colour = Color.white;
	public float scale_x;

	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		AddRect(verts, uvs, cols, custom_colour, scale_x * _cell * 0.5f, _cell * 0.1f);
	}
}
