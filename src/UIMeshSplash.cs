// A UI widget drawn as a coloured splash rectangle of the loading and tryte screens.
using UnityEngine;

public class UIMeshSplash : UICustomMesh
{
	public Color custom_colour;
	public Vector2 scale_vec;
}
