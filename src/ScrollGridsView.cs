// The scrolling grids of found trytes.
using UnityEngine;

public class ScrollGridsView : MonoBehaviour
{
	public float _pixel_world_unit;

	public void Show(int a_Count) { throw new System.NotImplementedException(); }
}
