using UnityEngine;

/// <summary>
/// On the UI root: pixel sizes of world units and grid cells, and world to UI pixel positions
/// (origin at the screen centre).
/// </summary>
public class UIUtil : MonoBehaviour
{
	public event Delegates.VoidDelegate EventSizesSetUp;

	// Grid's padding of the board when it fits the camera (Grid._GridScale).
	const float _GridScale = 1.1f;
	Vector2 _SetScreenSize;

	public bool IsCustomGridSetUp { get { return MonoSingleton<Grid>.Instance.IsCustomGridSetup; } }

	public float PixelWorldUnitLen { get { return Screen.height / (2f * MonoSingleton<Grid>.Instance.gameCamera.orthographicSize); } }

	void Awake()
	{
		MonoSingleton<Grid>.Instance.EventCustomGridSetUp += OnSizesSetUp;
		MonoSingleton<Grid>.Instance.EventOnSizeChanged += OnSizeChanged;
	}

	// Grid fits the padded grid to the tighter of the screen's width and height.
	public float GetPixelWorldUnitSize(IntVector2 a_CustomGrid)
	{
		return Mathf.Min(Screen.width / (_GridScale * a_CustomGrid.x), Screen.height / (_GridScale * a_CustomGrid.y));
	}

	public Vector3 WorldToPixelPos(Vector3 a_WorldPos)
	{
		return a_WorldPos * PixelWorldUnitLen;
	}

	public Vector3 WorldToPixelPos(Vector3 a_WorldPos, IntVector2 a_CustomGrid)
	{
		return a_WorldPos * GetPixelWorldUnitSize(a_CustomGrid);
	}

	// Grid also reports grid size changes; the sizes here change only with the screen.
	void OnSizeChanged()
	{
		if (IsCustomGridSetUp && _SetScreenSize != new Vector2(Screen.width, Screen.height))
			OnSizesSetUp();
	}

	void OnSizesSetUp()
	{
		_SetScreenSize = new Vector2(Screen.width, Screen.height);
		if (EventSizesSetUp != null)
			EventSizesSetUp();
	}
}
