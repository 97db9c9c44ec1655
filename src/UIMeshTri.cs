using UnityEngine;

/// <summary>
/// A triangle half a grid cell wide, pointing up (the tryte icon and the toggle's triangles).
/// </summary>
public class UIMeshTri : UICustomMesh
{
	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		float h = _cell * 0.25f;
		AddQuad(verts, uvs, cols, color, new Vector3(-h, -h * 0.866f), new Vector3(0f, h * 0.866f), new Vector3(h, -h * 0.866f));
	}
}
