/*
 * Builds a flat-coloured mesh of twelve vertices: a wide rectangle and two smaller squares shifted
 * right, one above it and one below. Its size is scale times a cell pixel height read from the
 * root UIUtil. That height is refreshed when UIUtil reports its sizes or when the Grid camera's
 * orthographic size updates, and each refresh calls MarkAsChanged so OnFill rebuilds the mesh.
 */
using UnityEngine;

public class UIMeshMute : UICustomMesh {

	public int depth_override;
	private UIUtil _UIutil;
	
	public float scale = 1f;
	public float alpha_override = 1f;
	
	public Vector3 _offset = Vector3.zero;
	
	private IntVector2 customGrid = new IntVector2(4,8);
	
	/// <summary>
	/// Used as the cell height until UIUtil supplies a value.
	/// </summary>
	float cellPixelHeight = 50;

    BetterList<Vector3> _verts = new BetterList<Vector3>();
	
	/// <summary>
	/// Allocates geometry buffers for twelve vertices and copies depth_override into depth before
	/// base.Awake runs. Events are only subscribed in play mode.
	/// </summary>
	void Awake () {
        int length = 12;
        _verts = new BetterList<Vector3>();
        for (var i = 0; i < length; i++)
        {
            _verts.Add(Vector3.zero);
        }
       _verts.Clear();
		mGeom.ClearAndAllocateBuffers(length);
		depth = depth_override;
		
		base.Awake();
		
		autoResizeBoxCollider = (false);
		
		if( Application.isPlaying )
		MonoSingleton<Grid>.Instance.EventOnCameraOrthUpdate += this.OnOrthUpdate;
		
		if( Application.isPlaying )
		{
			_UIutil = transform.root.GetComponent<UIUtil>();
			if(_UIutil != null)
			{
				_UIutil.EventSizesSetUp += this.OnSizesSetUp;
			}
		}
	}
	
	public float GetPixelHeight()
	{
		return cellPixelHeight;
	}
	
	void OnSizesSetUp()
	{
		if(_UIutil.IsCustomGridSetUp)
			cellPixelHeight = _UIutil.GetPixelWorldUnitSize(customGrid);
		else
			cellPixelHeight = _UIutil.PixelWorldUnitLen;
		MarkAsChanged();
	}
	
	/// <summary>
	/// If UIUtil was not found in Awake, this call only looks it up again and subscribes. The
	/// height is recomputed on a later call.
	/// </summary>
	void OnOrthUpdate()
	{
		if(_UIutil == null)
		{
			_UIutil = transform.root.GetComponent<UIUtil>();
		
			_UIutil = transform.root.GetComponent<UIUtil>();
			if(_UIutil != null)
			{
				_UIutil.EventSizesSetUp += this.OnSizesSetUp;
			}
		}
		else
		{
			if(_UIutil.IsCustomGridSetUp)
				cellPixelHeight = _UIutil.GetPixelWorldUnitSize(customGrid);
			else
				cellPixelHeight = _UIutil.PixelWorldUnitLen;
			MarkAsChanged();
		}
	}
	
	

    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
		Color col = color;
        col.a = this.alpha_override;
        // The colour's own alpha is replaced. With alpha_override 0.5 and panel alpha 0.8, the
        // vertex alpha is 0.4.
        col.a *= mPanel.alpha;

        Color32 vertColor = col;
		
		BuildUIMuteVerts(this.scale * cellPixelHeight, ref _verts);
		
		Vector3 v = Vector3.zero;
		
		for (var i = 0; i < _verts.size; i++)
        {
			v = _verts[i];
            v.y = Mathf.RoundToInt(v.y);
            v.y = Mathf.RoundToInt(v.y);
			verts.Add(v);
            cols.Add(vertColor);
        }
		
		Vector2 vuv = Vector2.zero;
		
		for(var i = 0; i < verts.size; i++)
		{
			uvs.Add(vuv);
		}
		
		// With scale 1.5 and cellPixelHeight 50, width and height are both 75.
		width = (int)(this.scale * cellPixelHeight);
		
		height = (int)(this.scale * cellPixelHeight);
    }
	
	void BuildUIMuteVerts(float scale, ref BetterList<Vector3> verts)
    {
        if (verts == null)
        {
            verts = new BetterList<Vector3>();
        }
		verts.Clear();
		
		// The unit shape is multiplied by half_cell_height times the passed value. If that product
		// is 50, the rectangle's corners sit at x ±47.5 and y ±27.5.
		scale = MonoSingleton<GameView>.Instance.half_cell_height * scale;
		
		Vector3 shift = Vector3.zero;

		verts.Add( (new Vector3(-0.95f, 0.55f, 0f) + shift )* scale );

		verts.Add( (new Vector3(0.95f, 0.55f, 0f) + shift) * scale );
		verts.Add( (new Vector3(0.95f, -0.55f, 0f) + shift) * scale );

		verts.Add( (new Vector3(-0.95f, -0.55f, 0f) + shift) * scale );
		
		// The shift is (0.4, 1.1), so this square spans x -0.15 to 0.95 and y 0.55 to 1.65. Its
		// lower edge lies on the rectangle's top edge. The next square mirrors it below.
		shift = new Vector3(8f, 22f, 0f) * 0.05f;
		verts.Add( (new Vector3(0.55f, 0.55f, 0f) + shift)  * scale );//right top
		verts.Add( (new Vector3(0.55f, -0.55f, 0f)+ shift) * scale );//right bottom
		verts.Add( (new Vector3(-0.55f, -0.55f, 0f)+ shift) * scale );//left bottom
		verts.Add( (new Vector3(-0.55f, 0.55f, 0f)+ shift) * scale );//left top
        
		shift = new Vector3(8f, -22f, 0f) * 0.05f;
		verts.Add( (new Vector3(-0.55f, 0.55f, 0f)+ shift)  * scale );//left top
		verts.Add( (new Vector3(0.55f, 0.55f, 0f)+ shift)   * scale );//right top
		verts.Add( (new Vector3(0.55f, -0.55f, 0f)+ shift)    * scale );//right bottom
		verts.Add( (new Vector3(-0.55f, -0.55f, 0f)+ shift)    * scale );//left bottom
		
		for (var i = 0; i < verts.size; i++)
		{
			Vector3 v = verts[i];
			// _offset uses the same factor as the shape, then each coordinate is rounded to a
			// whole unit.
			v += _offset * scale;
			v.x = Mathf.RoundToInt(v.x);
			v.y = Mathf.RoundToInt(v.y);
			verts[i] = v;
		}
	}

}
