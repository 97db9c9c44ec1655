using UnityEngine;

//Putting this component on an object will cause it to be fixed to a specified grid position
//While in editor the object will snap to that position
public class UIGridPosition : MonoBehaviour
{
	//Exposed Publics
	public bool useCustomGridSize = false;
	public Vector2 gridPosition = Vector2.zero;
	public Vector3 pixelOffset = Vector3.zero;
	public bool do_windows_offset = true;
	
	//Privates
	private UIUtil _UIutil;
	private IntVector2 customGrid = new IntVector2(4,8);
	private UIPanel _parent_panel;

    void Awake() 
	{
		//Determine if this object has a parent panel
		UIWidget widget = GetComponent< UIWidget >();
		if(widget != null && widget.panel != null)
		{
			_parent_panel = widget.panel;
		}
		
		// The root may lack UIUtil at this point. LateUpdate looks it up again while it is null.
		_UIutil = transform.root.GetComponent<UIUtil>();
	}
	/// <summary>
	/// Runs the positioning now, for callers that need it before the next LateUpdate.
	/// </summary>
	public void ForceUpdate()
	{
		LateUpdate();
	}
	void LateUpdate()
	{
		//Null Catch
		if(_UIutil == null)
		{
			_UIutil = transform.root.GetComponent<UIUtil>();
		}
		//Attempt to find the panel this object belongs to (it should belong to a parent within 50 iterations, else give up)
		//We don't do this on awake because there will probably be more UIPanels added after this script awake;
		if(_parent_panel == null)
		{
			Transform ptr = transform;
			// Starts on this object and climbs at most 50 levels. At the root, ptr stops moving,
			// so any remaining passes recheck the root.
			for(int i=0; i<50 && _parent_panel == null; i++)
			{
				_parent_panel = ptr.GetComponent<UIPanel>();
				//Go up one
				if(ptr.parent != null)	
				{
					ptr = ptr.parent;
				}
			}
		}
		
		//Null Catch
		if(_parent_panel == null)	Debug.LogWarning("Could not find parent panel: " + gameObject);
		
		//Check parent panel against this panel
		if(_parent_panel != null)
		{
			// Positioning is skipped while the panel is disabled or fully transparent.
			if(! _parent_panel.enabled || _parent_panel.alpha == 0)
			{
				return;
			}
		}
		
		Vector3 worldPos = Vector3.zero;
		// The custom grid is used only when both Grid and UIUtil report it set up. Otherwise the
		// default grid is used plus the GameView offset.
		if(useCustomGridSize && MonoSingleton<Grid>.Instance.IsCustomGridSetup && _UIutil.IsCustomGridSetUp)
		{
			worldPos = MonoSingleton<Grid>.Instance.GridToWorld(gridPosition, customGrid);
			worldPos = _UIutil.WorldToPixelPos(worldPos, customGrid) + pixelOffset;
		}else
		{
			//Convert target screen position in world coordinates
			worldPos = MonoSingleton<Grid>.Instance.GridToWorld(gridPosition) + MonoSingleton<GameView>.Instance.transform.localPosition;
			worldPos = _UIutil.WorldToPixelPos(worldPos) + pixelOffset;
		}
		//Set UI element at world position
		worldPos.x = Mathf.RoundToInt(worldPos.x);
		worldPos.y = Mathf.RoundToInt(worldPos.y);
		worldPos.z = transform.localPosition.z;//Keep same depth

		//Hack To Fix to Windows Half Pixel Weirdness
		//Add a half pixel offset
		if(MonoSingleton<GameView>.Instance.offsetForWindows && do_windows_offset)
		{
			worldPos += new Vector3(0.5f,0.5f,0f);
		}
			
		// Skips the assignment when nothing moved, so the transform is not rewritten every frame.
		if(transform.localPosition != worldPos)
		{
			transform.localPosition = worldPos;
		}
	}
}
