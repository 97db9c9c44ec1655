// Pixel sizes of the UI root: world units to pixels for the grid or a custom grid.
using UnityEngine;

public class UIUtil : MonoBehaviour
{
	public event Delegates.VoidDelegate EventSizesSetUp;

	public bool IsCustomGridSetUp { get { throw new System.NotImplementedException(); } }
	public float PixelWorldUnitLen { get { throw new System.NotImplementedException(); } }

	public float GetPixelWorldUnitSize(IntVector2 a_CustomGrid) { throw new System.NotImplementedException(); }
	public Vector3 WorldToPixelPos(Vector3 a_WorldPos) { throw new System.NotImplementedException(); }
	public Vector3 WorldToPixelPos(Vector3 a_WorldPos, IntVector2 a_CustomGrid) { throw new System.NotImplementedException(); }
}
