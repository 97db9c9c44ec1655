using UnityEngine;

/// <summary>
/// A button-sized rectangle: buttonWidth by buttonHeight grid cells plus buttonSizePixelPad pixels.
/// </summary>
public class UIMeshCell : UICustomMesh
{
	public float buttonWidth = 1f;
	public float buttonHeight = 1f;
	public IntVector2 buttonSizePixelPad = new IntVector2(0, 0);

	public float GetPixelHeight()
	{
		return _cell;
	}

	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		AddRect(verts, uvs, cols, color, buttonWidth * _cell + buttonSizePixelPad.x, buttonHeight * _cell + buttonSizePixelPad.y);
	}
}
