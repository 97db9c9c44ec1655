// Slides a UI panel in and out.
using UnityEngine;

public class PanelSlide : MonoBehaviour
{
	public event Delegates.VoidDelegate EventHideAnimFinished;

	public bool isAnimating { get { throw new System.NotImplementedException(); } }
}
