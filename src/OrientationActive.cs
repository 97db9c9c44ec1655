/*
 * Shows or hides its GameObject according to the current device orientation, with one inspector
 * flag per orientation. Start subscribes to orientation changes and applies the current
 * orientation at once. An orientation outside the four cases leaves the active state unchanged.
 */
using UnityEngine;

public class OrientationActive : MonoBehaviour {

    public bool portrait = true;
    public bool portraitUpsideDown = true;
    public bool landscapeLeft = true;
    public bool landscapeRight = true;

    // Use this for initialization
    void Start () {
        // The subscription stays in place while the object is inactive, which lets a hidden object
        // reactivate itself later.
        MonoSingleton<InputOrientation>.Instance.EventOrientationChanged += OnOrientationChanged;
        OnOrientationChanged();
    }

    void OnOrientationChanged() {
        switch(MonoSingleton<InputOrientation>.Instance.currOrientation) {
            case InputOrientation.Orientation.Portrait:
                gameObject.SetActive(portrait);
                break;
            case InputOrientation.Orientation.PortraitUpsideDown:
                gameObject.SetActive(portraitUpsideDown);
                break;
            case InputOrientation.Orientation.LandscapeLeft:
                gameObject.SetActive(landscapeLeft);
                break;
            case InputOrientation.Orientation.LandscapeRight:
                gameObject.SetActive(landscapeRight);
                break;
        }
    }
}
