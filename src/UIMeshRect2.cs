// A UI widget drawn as a rectangle scaled by scale_vec.
using UnityEngine;

public class UIMeshRect2 : UICustomMesh
{
	public Vector2 scale_vec;
}
