/*
 * Draws one marker quad between two grid points in the palette's negative colour. ShowNegative
 * stores the endpoints and starts a fade-in, and once the fade-in ends a fade-out follows. The
 * WithinLevel per-update handler rebuilds the quad from those endpoints and the current _Alpha.
 * The renderer is on only during WithinLevel, and level starts and game exit clear the mesh.
 */
using System;
using UnityEngine;
using Holoville.HOTween;

public class TargetViewNegative : MonoSingleton<TargetViewNegative> 
{
	private const float MeshZPos = 0.3f;
	private const float AnimTime = 0.5f;

	private MeshFilter _MeshFilter;

	private bool _DisplayNegativeMesh = false;
	/// <summary>
	/// Tweened by name, so it must stay public under this name; it becomes the alpha of all four
	/// vertex colours.
	/// </summary>
	[HideInInspector] public float _Alpha = 0.0f;		// [HACK] animatable property

	private IntVector2 _NegativeFrom = new IntVector2();
	private IntVector2 _NegativeTo = new IntVector2();

	private Tweener _Tweener = null;
	private TweenParms _TweenFadeIn;
	private TweenParms _TweenFadeOut;

	// Mesh data
	private Vector3[] _verts;
	/// <summary>
	/// These indices over the vertex order d, c, a, b form the triangles (d, c, a) and (d, a, b),
	/// which make one quad.
	/// </summary>
	private int[] _tris = new int[] { 0, 1, 2, 0, 2, 3 };
	private Color[] _colours = new Color[ 4 ];

	// Values
	private float width = 0.05f;

	private MeshRenderer _MeshRenderer;

	public override void Init() {

		_MeshFilter = GetComponent<MeshFilter>();
		_MeshRenderer = GetComponent<MeshRenderer>();

		// Both tween settings are built once and reused for every fade; each fade runs from the
		// current _Alpha to its target.
		_TweenFadeIn = new TweenParms();
		_TweenFadeIn.NewProp( "_Alpha", 1.0f);

		_TweenFadeOut = new TweenParms();
		_TweenFadeOut.NewProp( "_Alpha", 0.0f);
	}

	void Start()
	{
		MonoSingleton<GSM>.Instance[GSM.GameState.Game].EventExit += this.OnGameExit;
		MonoSingleton<GSM>.Instance[GSM.GameState.Game].EventEnter += this.OnGameEnter;
	}

	void OnGameEnter()
	{
		// Added on every entry: StateGame.OnGameExit clears every stage's handlers, so they do not pile up.
		MonoSingleton<StateGame>.Instance.GetState(StateGame.GameStage.InitLevel).EventEnter += this.OnInitLevelEnter;
		MonoSingleton<StateGame>.Instance.GetState(StateGame.GameStage.InitRewardTryte).EventEnter += this.OnInitLevelEnter;
		MonoSingleton<StateGame>.Instance.GetState(StateGame.GameStage.WithinLevel).EventEnter += this.OnWithinLevelEnter;
		MonoSingleton<StateGame>.Instance.GetState(StateGame.GameStage.WithinLevel).EventUpdate += this.OnWithinLevelUpdate;
		MonoSingleton<StateGame>.Instance.GetState(StateGame.GameStage.WithinLevel).EventExit += this.OnWithinLevelExit;
	}

	void OnGameExit() {
		if (_MeshFilter.mesh != null)
			_MeshFilter.mesh.Clear();
	}

	void OnInitLevelEnter() {
		// Clear the mesh
		if (_MeshFilter.mesh != null)
			_MeshFilter.mesh.Clear();
	}

	void OnWithinLevelEnter() {
		_MeshRenderer.enabled = true;
	}



	void OnWithinLevelUpdate() {
		Mesh negMesh = _MeshFilter.mesh;
		if (negMesh == null)
			negMesh = new Mesh();

		// See if we need to create a new mesh
		if (_verts == null)
			_verts = new Vector3[4];

		// Create negative mesh

		Vector3 offset = new Vector3(0.0f, 0.0f, MeshZPos);

		Vector3 d, c, a, b;

		// The flag is reset on every update, so while any fade tween exists this branch is what
		// keeps the quad and its alpha current.
		if (_DisplayNegativeMesh || _Tweener != null)
		{
			Vector3 v0 = MonoSingleton<Grid>.Instance.GridToWorld(_NegativeFrom);
			Vector3 v1 = MonoSingleton<Grid>.Instance.GridToWorld(_NegativeTo);

			Vector3 normal = Vector3.Cross(v1 - v0, new Vector3(0, 0, 1));
			normal.Normalize();

			d = v0 + normal * width + offset;
			c = v0 - normal * width + offset;
			a = v1 - normal * width + offset;
			b = v1 + normal * width + offset;

			_verts[0] = d;
			_verts[1] = c;
			_verts[2] = a;
			_verts[3] = b;

			// Set the colours
			Color col = MonoSingleton<GameView>.Instance.currentPalette.GetNegativeColour();
			col.a = this._Alpha;

			_colours[0] = col;
			_colours[1] = col;
			_colours[2] = col;
			_colours[3] = col;
		}

		_DisplayNegativeMesh = false;

		// Once the fade-in has ended, the marker fades back out toward alpha 0.
		if (_Tweener != null && _Tweener.isComplete && _Alpha > 0.0f) {
			// Once the fade-out brings alpha to 0, the alpha test stops this swap from repeating.
			_Tweener.Kill();
			_Tweener = HOTween.To(this, AnimTime, _TweenFadeOut);
		}

		// Set up the mesh
		negMesh.vertices = _verts;
		negMesh.triangles = _tris;
		negMesh.colors = _colours;

		_MeshFilter.mesh = negMesh;
	}

	void OnWithinLevelExit() {
		_MeshRenderer.enabled = false;
	}

	public void ShowNegative(IntVector2 a_From, IntVector2 a_To) {

		_DisplayNegativeMesh = true;
		_NegativeFrom = a_From;
		_NegativeTo = a_To;

		// Killing a running fade first stops two tweens from driving _Alpha at once; the new
		// fade-in starts from whatever alpha remains.
		if (_Tweener != null && !_Tweener.isComplete)
			_Tweener.Kill();

		_Tweener = HOTween.To(this, AnimTime, _TweenFadeIn);
	}
}
