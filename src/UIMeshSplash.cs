using UnityEngine;

/// <summary>
/// A rectangle of scale_vec pixels in custom_colour times the widget's alpha (splash and code
/// screen backdrops).
/// </summary>
public class UIMeshSplash : UICustomMesh
{
	public Color custom_colour = Color.white;
	public Vector2 scale_vec = Vector2.one;

	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		Color c = custom_colour;
		c.a *= alpha;
		AddRect(verts, uvs, cols, c, scale_vec.x, scale_vec.y);
	}
}
