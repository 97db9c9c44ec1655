/*
 * Draws one puzzle cell as four child meshes (shape, outline, ending marker and negative flash),
 * built from geometry and colours that GameView supplies, and animates them with HOTween. InitView
 * fills all four meshes and sets the rotation from the current orientation. After that, singleton
 * events drive the cell: grid updates recolour the outline and may start the negative flash, a
 * touch on this cell's position rotates it, orientation changes re-rotate it, palette swaps
 * rebuild it and level end tweens the shape colour. Handlers act only while _enabled, which the
 * pool callbacks set, and they read the definition stored by InitView. All meshes fill one shared
 * colour buffer, so each step clears it first.
 */
using UnityEngine;
using Holoville.HOTween;

public class CellView : MonoBehaviour {
	
	/// <summary>
	/// Duration in seconds of the rotation tweens and the end-of-level colour tween.
	/// </summary>
	public const float _AnimTime = 0.5f;
	/// <summary>
	/// Duration in seconds of the negative flash's scale and alpha tweens.
	/// </summary>
	protected const float _NegAnimTime = 1f;
	/// <summary>
	/// Scale that the negative mesh grows to from 1, passed to GetNegShape on every tween frame.
	/// </summary>
	private const float _NegScaleGoal = 2.5f;
	public MeshFilter shapeMesh;
	public MeshFilter outlineMesh;
	public MeshFilter endingMesh;
	public MeshFilter negMesh;
	/// <summary>
	/// shader_alpha is used for TYPE1 meshes, whose colours come from GameView's fixed per-vertex
	/// tables; shader_norm is used for every other type.
	/// </summary>
	public Material shader_norm,
		shader_alpha;
	
	protected BoardCell _CellDefinition;
	protected IntVector2 _CellPos;

	/// <summary>
	/// Euler angles about z for each device orientation, picked by GetTargetRotation.
	/// </summary>
	private Vector3 _RotNorm = Vector3.zero;
	private Vector3 _RotLeft = new Vector3(0,0,90);
	private Vector3 _RotRight = new Vector3(0,0,270);
	private Vector3 _RotDown = new Vector3(0,0,180);
	/// <summary>
	/// Per-type rotation step, applied relative to the current rotation by StartRotateAnim.
	/// </summary>
	private Vector3 _TargetRot = Vector3.zero;
	/// <summary>
	/// Rotation tweener: StartRotateAnim ignores touches while it is running, and
	/// OnOrientationChanged completes it before starting its own tween.
	/// </summary>
	private Tweener _Tweener;
	/// <summary>
	/// Tweener for the negative scale; StartNegAnim checks it so that a running flash is not
	/// restarted.
	/// </summary>
	private Tweener _NegTweener;
	/// <summary>
	/// Set only by the pool callbacks; while it is false, every event handler returns at once.
	/// </summary>
	protected bool _enabled = false;
	
	/// <summary>
	/// HOTween finds _AnimColourHandle by the string given in NewProp, so that string and this
	/// field name must match.
	/// </summary>
	[HideInInspector]
	public Color _AnimColourHandle = Color.white;
	[HideInInspector]
	public float _AnimNegScale = 1f;
	/// <summary>
	/// Alpha of the negative colour, tweened from 1 to 0 alongside _AnimNegScale.
	/// </summary>
	public float _AnimNegAlpha = 1f;
	/// <summary>
	/// Scratch list that every Init and update method reuses; each clears it before filling, then
	/// ToArray copies it into a mesh.
	/// </summary>
	private BetterList<Color> _cached_colours = new BetterList<Color>();
	/// <summary>
	/// Result of the last GameBoard.CellComplete check made in UpdateMesh.
	/// </summary>
	protected bool _CellComplete;
	

	#region Unity methods
	/// <summary>
	/// Subscriptions are made once per instance and stay in place across pool despawns; the
	/// _enabled checks make despawned instances ignore the events.
	/// </summary>
	protected virtual void Awake() {
		MonoSingleton<InputOrientation>.Instance.EventOrientationChanged += OnOrientationChanged;
		MonoSingleton<TargetManager>.Instance.EventGridUpdated += OnGridUpdated;
		MonoSingleton<TargetManager>.Instance.EventTargetTouched += OnTargetTouched;
		MonoSingleton<GameView>.Instance.EventPaletteSwapped += OnPaletteSwapped;
		MonoSingleton<StateGame>.Instance.EventEndingLevelEnter += OnGameEndEnter;
	}
	#endregion
	
	#region Pool management
	/// <summary>
	/// Pool callback: snaps to the orientation angle without a tween and turns event handling on.
	/// </summary>
	private void OnSpawned() {		
		this.transform.localRotation = Quaternion.Euler(GetTargetRotation());
		_enabled = true;
	}
	private void OnDespawned() {		
		_enabled = false;
	}
	#endregion
	
	// ==================================================
	// Events
	#region Events
	private void OnGridUpdated() {
		if(!_enabled) return;
		UpdateMesh();
	}
	/// <summary>
	/// Only the cell whose position equals the touched index rotates.
	/// </summary>
	private void OnTargetTouched(IntVector2 a_Index) {
		if(!_enabled) return;
		if(IntVector2.Equals(a_Index, _CellPos))
			StartRotateAnim();
	}
	/// <summary>
	/// The interrupted tween is completed first so that the two tweens don't fight over
	/// localRotation. Unlike StartRotateAnim, the target here is absolute, so the result is the
	/// orientation angle alone.
	/// </summary>
	private void OnOrientationChanged () {
		if(!_enabled) return;
		
		// Complete the rotate anim, in case interrupted
		if(_Tweener != null)
			_Tweener.Complete();
		
		// Init tweener for Rotate Anim start
		TweenParms tt = new TweenParms();
        tt.Ease(EaseType.EaseInOutQuad);
        tt.NewProp("localRotation", GetTargetRotation()); // angle
		_Tweener = HOTween.To(this.transform, _AnimTime, tt);	
	}
	
	protected virtual void OnGameEndEnter() {
		if(!_enabled) return;
		StartEndAnimation();
	}

	/// <summary>
	/// Tweens _AnimColourHandle from the shape's current first-vertex colour to the palette's
	/// positive colour; OnEndAnimationUpdate writes it into the vertices on each frame.
	/// </summary>
	private void StartEndAnimation() {
		// MULTI cells keep their colours at level end.
		if(_CellDefinition.type == BoardCell.CellType.MULTI) return;
		_AnimColourHandle = shapeMesh.mesh.colors[0];
		TweenParms tt = new TweenParms();
		tt.NewProp("_AnimColourHandle", MonoSingleton<GameView>.Instance.currentPalette.GetPositiveColour());
		tt.Ease(EaseType.EaseOutQuad);
		tt.OnUpdate(OnEndAnimationUpdate);
		HOTween.To(this, _AnimTime, tt);
	}
	
	/// <summary>
	/// Rebuilds the whole shape colour array on every tween frame.
	/// </summary>
	private void OnEndAnimationUpdate() {
		_cached_colours.Clear ();
		
		if(_CellDefinition.type == BoardCell.CellType.TYPE1) {
			// 3 first verts are attached to ending mesh
			for (int i = 0; i < 3; i++)
				_cached_colours.Add (_AnimColourHandle);
			// TYPE1 keeps its table colours from vertex 3 on. For example, with 6 vertices,
			// vertices 0–2 take the animated colour and vertices 3–5 take shape1_colours[3..5].
			for (int i = 3; i < shapeMesh.mesh.colors.Length; i++)
				_cached_colours.Add (MonoSingleton<GameView>.Instance.shape1_colours[i]);
		} else {
			for (int i = 0; i < shapeMesh.mesh.colors.Length; i++)
				_cached_colours.Add (_AnimColourHandle);
		}
		
		shapeMesh.mesh.colors = _cached_colours.ToArray();
	}
	private void OnPaletteSwapped() {
		if(!_enabled) return;
		InitView(_CellDefinition, _CellPos);
	}
	#endregion
		

	// ==================================================
	// Custom methods
	#region Custom methods
	// What to do when requested by BoardController (InitView)
	public virtual void InitView(BoardCell a_CellDef, IntVector2 a_Pos) {
				
		// Stores the definition and position that all later handlers read; OnPaletteSwapped calls
		// back in with these stored values to rebuild the cell in the new colours.
		_CellDefinition = a_CellDef;
		_CellPos = a_Pos;
		
		InitShapeMesh();
		InitEndingMesh();
		InitOutineMesh();
		InitNegMesh();
		
		// Snaps straight to the orientation angle, with no tween.
		this.transform.localRotation = Quaternion.Euler(GetTargetRotation());
	}
	/// <summary>
	/// Returns _RotNorm for Portrait and for any orientation not listed.
	/// </summary>
	private Vector3 GetTargetRotation() {
		Vector3 t_Rot = _RotNorm;
		
		if(MonoSingleton<InputOrientation>.Instance.currOrientation == InputOrientation.Orientation.Portrait)
			t_Rot = _RotNorm;
		else if(MonoSingleton<InputOrientation>.Instance.currOrientation == InputOrientation.Orientation.PortraitUpsideDown)
			t_Rot = _RotDown;
		else if(MonoSingleton<InputOrientation>.Instance.currOrientation == InputOrientation.Orientation.LandscapeLeft)
			t_Rot = _RotLeft;
		else if(MonoSingleton<InputOrientation>.Instance.currOrientation == InputOrientation.Orientation.LandscapeRight)
			t_Rot = _RotRight;
		
		return t_Rot;
	}
	private void InitShapeMesh() {
		// Configure mesh
		GameView.Shape shp = MonoSingleton<GameView>.Instance.GetShape(_CellDefinition.type);
		// Clear runs before the new vertices are set so that the old triangles never index past a
		// shorter vertex array.
		if(shapeMesh.mesh == null)
			shapeMesh.mesh = new Mesh();
		shapeMesh.mesh.Clear();
		shapeMesh.mesh.vertices = shp._Verts;
		shapeMesh.mesh.triangles = shp._Tris;
		
		// vert colours
		_cached_colours.Clear();
		// TYPE1 takes a fixed per-vertex colour table; other types fill every vertex with the
		// palette colour for their type.
		if(_CellDefinition.type == BoardCell.CellType.TYPE1) {
			shapeMesh.mesh.colors = MonoSingleton<GameView>.Instance.shape1_colours;
		} else {
			Color shape_col = MonoSingleton<GameView>.Instance.currentPalette.GetCellColour(_CellDefinition.type);
			for (int i = 0; i < shp._Verts.Length; i++)
				_cached_colours.Add(shape_col);
			shapeMesh.mesh.colors = _cached_colours.ToArray();
		}
		
		
		// material
		if(_CellDefinition.type == BoardCell.CellType.TYPE1) {
			this.shapeMesh.renderer.material = shader_alpha;
		} else {
			this.shapeMesh.renderer.material = shader_norm;
		}
	}
	private void InitEndingMesh() {
		// Configure mesh
		if(endingMesh.mesh == null)
			endingMesh.mesh = new Mesh();
		// The mesh is cleared even for cells that aren't endings, so nothing from an earlier
		// InitView stays visible; geometry is built only for ending cells.
		endingMesh.mesh.Clear();
		if(_CellDefinition.isEnding == false)
			return;
		
		GameView.Shape shp = MonoSingleton<GameView>.Instance.GetEndingShape(_CellDefinition.type);
		endingMesh.mesh.vertices = shp._Verts;
		endingMesh.mesh.triangles = shp._Tris;
		
		// vert colours
		_cached_colours.Clear();
		if(_CellDefinition.type == BoardCell.CellType.TYPE1) {
			endingMesh.mesh.colors = MonoSingleton<GameView>.Instance.shape1_ending_colours;
		} else {
			// For types other than TYPE1, the ending marker uses the palette's positive colour.
			Color shape_col = MonoSingleton<GameView>.Instance.currentPalette.GetPositiveColour();
			for (int i = 0; i < shp._Verts.Length; i++)
				_cached_colours.Add(shape_col);
			endingMesh.mesh.colors = _cached_colours.ToArray();
		}
		
		
		// material
		if(_CellDefinition.type == BoardCell.CellType.TYPE1) {
			this.endingMesh.renderer.material = shader_alpha;
		} else {
			this.endingMesh.renderer.material = shader_norm;
		}
	}
	/// <summary>
	/// The outline starts out visible only for ending cells; UpdateMesh later also shows it for
	/// completed cells.
	/// </summary>
	private void InitOutineMesh() {
		// Configure mesh
		if(outlineMesh.mesh == null)
			outlineMesh.mesh = new Mesh();
		outlineMesh.mesh.Clear();
		_cached_colours.Clear();
		GameView.Shape shp = MonoSingleton<GameView>.Instance.GetOutlineShape(_CellDefinition.type);
		outlineMesh.mesh.vertices = shp._Verts;
		outlineMesh.mesh.triangles = shp._Tris;
		
		// only show outline if completed or if it's an ending
		outlineMesh.gameObject.SetActive(_CellDefinition.isEnding);
		
		// vert colours
		_cached_colours.Clear();
		if(_CellDefinition.type == BoardCell.CellType.TYPE1) {
			outlineMesh.mesh.colors = MonoSingleton<GameView>.Instance.shape1_outline_colours;
		} else {
			Color shape_col = MonoSingleton<GameView>.Instance.currentPalette.GetCellAltColour(_CellDefinition.type);
			for (int i = 0; i < shp._Verts.Length; i++)
				_cached_colours.Add(shape_col);
			outlineMesh.mesh.colors = _cached_colours.ToArray();
		}
		
		// material
		if(_CellDefinition.type == BoardCell.CellType.TYPE1) {
			this.outlineMesh.renderer.material = shader_alpha;
		} else {
			this.outlineMesh.renderer.material = shader_norm;
		}
	}
	/// <summary>
	/// Built at scale 1 in the negative colour and hidden until StartNegAnim shows it.
	/// </summary>
	private void InitNegMesh() {
		// Configure mesh
		if(negMesh.mesh == null)
			negMesh.mesh = new Mesh();
		negMesh.mesh.Clear();
		GameView.Shape shp = MonoSingleton<GameView>.Instance.GetNegShape(_CellDefinition.type, 1f);
		_cached_colours.Clear();
		Color shape_col = MonoSingleton<GameView>.Instance.currentPalette.GetNegativeColour();
		for (int i = 0; i < shp._Verts.Length; i++)
			_cached_colours.Add(shape_col);
		negMesh.mesh.vertices = shp._Verts;
		negMesh.mesh.triangles = shp._Tris;
		negMesh.mesh.colors = _cached_colours.ToArray();
		
		// start off hidden
		negMesh.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Runs on every grid update. It shows the outline for completed or ending cells, switches the
	/// outline to the positive colour once TargetManager reports this type's path complete, and
	/// starts the negative flash on incomplete cells once all paths are complete.
	/// </summary>
	protected virtual void UpdateMesh() {
		_CellComplete = MonoSingleton<GameBoard>.Instance.CellComplete(_CellPos);
		
		// Only want to show the outline (+ effect) when this cell should be
		if(_CellComplete || _CellDefinition.isEnding) {
			outlineMesh.gameObject.SetActive(true);
		} else {
			outlineMesh.gameObject.SetActive(false);
		}

		// Update the outline mesh
		Color outline_col = MonoSingleton<GameView>.Instance.currentPalette.GetCellAltColour(_CellDefinition.type);
		bool pathComplete = MonoSingleton<TargetManager>.Instance.IsPathComplete(_CellDefinition.type);
		if(pathComplete) {
			outline_col = MonoSingleton<GameView>.Instance.currentPalette.GetPositiveColour();
		}
		// The vertex whose colour is compared to detect a change: vertex 4 for TYPE1, vertex 0 for
		// the others.
		int outline_mesh_vertColourIndex = 0; // normal
		if(_CellDefinition.type == BoardCell.CellType.TYPE1) // special ading.
			outline_mesh_vertColourIndex = 4;
		// Recolours only when the compared vertex differs from the target colour, so unchanged
		// updates skip the rewrite; an empty colour array is skipped.
		if(outlineMesh.mesh.colors.Length > 0 && outline_col != outlineMesh.mesh.colors[outline_mesh_vertColourIndex]) {
			_cached_colours.Clear();
			for (int i = 0; i < outlineMesh.mesh.vertices.Length; i++) {
				if(_CellDefinition.type == BoardCell.CellType.TYPE1) {
					if(pathComplete) {
						_cached_colours.Add (MonoSingleton<GameView>.Instance.shape1_outline_pos_colours[i]);
					} else {
						_cached_colours.Add (MonoSingleton<GameView>.Instance.shape1_outline_colours[i]);
					}
				} else {
					_cached_colours.Add (outline_col);
				}
			}

			outlineMesh.mesh.colors = _cached_colours.ToArray();
		}
				
		
		if(MonoSingleton<TargetManager>.Instance.IsAllPathsComplete() && !_CellComplete) {
			StartNegAnim ();
		}
	}
	
	// If needed, can overide this for specific cells (e.g. multi requires a different neg anim)
	virtual public void StartNegAnim() {
		// A flash that is still running is left alone; a new one can start once it completes.
		if(null != _NegTweener && !_NegTweener.isComplete) return;
		
		// Resets to full size and opacity and draws that frame before showing the mesh, so the end
		// state of the previous flash never appears.
		_AnimNegScale = 1;
		_AnimNegAlpha = 1;
		OnNegAnimUpdate();
		negMesh.gameObject.SetActive(true);
		
		// Two tweens with the same time and ease. Only the scale tween has callbacks, and its
		// OnUpdate redraws using both the current scale and the current alpha.
		TweenParms tt = new TweenParms();
		tt.NewProp("_AnimNegScale", _NegScaleGoal);
		tt.Ease(EaseType.EaseOutQuad);
		tt.OnUpdate(OnNegAnimUpdate);
		tt.OnComplete(OnNegAnimComplete);
		_NegTweener = HOTween.To(this, _NegAnimTime, tt);
		
		tt = new TweenParms();
		tt.Ease(EaseType.EaseOutQuad);
		tt.NewProp("_AnimNegAlpha", 0f);
		HOTween.To(this, _NegAnimTime, tt);
	}
	
	/// <summary>
	/// Regenerates only the vertices and colours, keeping the triangles. For example, halfway
	/// through, EaseOutQuad gives 1-(0.5)² = 0.75 progress, so the scale is 1+1.5·0.75 = 2.125 and
	/// the alpha is 0.25.
	/// </summary>
	private void OnNegAnimUpdate () {
		if(null == negMesh.mesh) return; // the scene has been destroyed, abort
		GameView.Shape shp = MonoSingleton<GameView>.Instance.GetNegShape(_CellDefinition.type, _AnimNegScale);
		_cached_colours.Clear();
		Color shape_col = MonoSingleton<GameView>.Instance.currentPalette.GetNegativeColour();
		shape_col.a = _AnimNegAlpha;
		for (int i = 0; i < shp._Verts.Length; i++)
			_cached_colours.Add(shape_col);
		negMesh.mesh.vertices = shp._Verts;
		negMesh.mesh.colors = _cached_colours.ToArray();
	}
	
	/// <summary>
	/// Hides the mesh and resets the scale; the alpha stays at 0 until the next StartNegAnim sets
	/// it to 1.
	/// </summary>
	private void OnNegAnimComplete() {
		negMesh.gameObject.SetActive(false);
		_AnimNegScale = 1;
	}
	 
	/// <summary>
	/// Touches are ignored while a rotation is running. Each touch adds a per-type step: 119.988°
	/// for TYPE1, 90° for TYPE2, TYPE3 and MULTI, and 180° for any other type.
	/// </summary>
	private void StartRotateAnim() {
		if(_Tweener != null && !_Tweener.isComplete)
			return;
		
		TweenParms tt = new TweenParms();
		_TargetRot = Vector3.zero;
		if(_CellDefinition.type == BoardCell.CellType.TYPE1)
			_TargetRot = new Vector3(0,0,119.988f);
		else if(_CellDefinition.type == BoardCell.CellType.TYPE2)
			_TargetRot = new Vector3(0,0,90);
		else if(_CellDefinition.type == BoardCell.CellType.TYPE3)
			_TargetRot = new Vector3(0,0,90);
		else if(_CellDefinition.type == BoardCell.CellType.MULTI)
			_TargetRot = new Vector3(0,0,90);
		else
			_TargetRot = new Vector3(0,0,180);
		// The third argument makes the target relative to the current rotation.
		tt.NewProp("localRotation", _TargetRot, true);
        tt.Ease(EaseType.EaseInOutQuad);
        tt.OnComplete(OnRotateAnimComplete);
		_Tweener = HOTween.To(this.transform, _AnimTime, tt);
	}
	/// <summary>
	/// Rounds z to a whole degree to remove drift. For example, three TYPE1 steps give 359.964,
	/// which rounds to 360, the same as 0; one step gives 119.988, which rounds to 120.
	/// </summary>
	protected virtual void OnRotateAnimComplete() {
		float z = this.transform.localRotation.eulerAngles.z;
		z = (float)System.Math.Round (z, System.MidpointRounding.AwayFromZero);
		this.transform.localRotation = Quaternion.Euler(0, 0, z);
	}
	#endregion
}
