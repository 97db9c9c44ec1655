// A UI widget drawn as the loading bar, stretched by scale_x.
using UnityEngine;

public class UIMeshSplash2 : UICustomMesh
{
	public Color custom_colour;
	public float scale_x;
}
