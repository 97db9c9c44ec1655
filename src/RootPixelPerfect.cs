using UnityEngine;

public class RootPixelPerfect : MonoBehaviour {

    UIRoot _root;

    void Awake() {
        _root = GetComponent<UIRoot>();
    }

	// Use this for initialization
	void Start () {
        // manualHeight follows the screen height so one UI unit stays one pixel.
        _root.manualHeight = Screen.height;
        _root.scalingStyle = UIRoot.Scaling.PixelPerfect;
	}
	
	// Update is called once per frame
	void Update () {
	    // Reapplied whenever the screen height changes, e.g. after a window resize.
	    if (_root.manualHeight != Screen.height) {
            _root.manualHeight = Screen.height;
            _root.scalingStyle = UIRoot.Scaling.PixelPerfect;
        }
	}
}
