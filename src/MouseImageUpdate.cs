/*
 * Holds a camera, two sprite names and a mouse offset; it has no behaviour.
 */
using UnityEngine;

public class MouseImageUpdate : MonoBehaviour {
    public Camera game_camera;
    public string mouseUpImage = string.Empty;
    public string mouseDownImage = string.Empty;
    public Vector2 mouseOffset = Vector2.zero;

    UISprite _Sprite;
    UIUtil _UIUtil;
}
