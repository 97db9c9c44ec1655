using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// The game's view: palettes, cell shapes and meshes, the board's cell views, rewards and the slide
/// between screens.
/// </summary>
public class GameView : MonoSingleton<GameView>
{
	public class Shape
	{
		public Vector3[] _Verts;
		public int[] _Tris;
	}

	public enum AnimateDir { None, Left, Right, Up, Down }

	const float SlideTime = 0.5f;
	const float EndPause = 0.5f;
	// Screen offsets of each AnimateDir: one screen away on that side.
	static readonly Vector3[] _Sides = { Vector3.zero, new Vector3(-2, 0, 0), new Vector3(2, 0, 0), new Vector3(0, 2, 0), new Vector3(0, -2, 0) };

	// Spawned by the SpawnPool on this object, so the cells are children of the view.
	public Transform cellPrefab;
	public LynePalette[] avaliablePalettes;
	public Font[] avaliable_fonts;
	public int selected_palette_id;
	public float half_cell_height = 0.5f;
	public float border_size = 0.01f;
	public bool offsetForWindows;
	public Color splash_bg = Color.black;
	public Color splash_pos = Color.white;
	[HideInInspector]
	public Color[] shape1_colours, shape1_ending_colours, shape1_outline_colours, shape1_outline_pos_colours;

	public event Delegates.VoidDelegate EventPaletteSwapped;
	public event Delegates.VoidDelegate EventUIAnimationComplete;

	SpawnPool _Pool;
	Tweener _Slide;
	float _InitEnd, _EndingEnd;
	Mesh _BgMesh, _BgConnectionMesh;
	readonly List<RewardAnimation> _Rewards = new List<RewardAnimation>();
	int _RewardsStarted;

	public LynePalette currentPalette { get { return avaliablePalettes[selected_palette_id]; } }
	public float border_pixel_size { get { return Screen.height * border_size; } }

	public override void Init()
	{
		_Pool = GetComponent<SpawnPool>();
		StateGame.Instance.EventLevelLoaded += OnLevelLoaded;
		StateGame.Instance.EventLevelLoadedRewardTryte += OnRewardLoaded;
		StateGame.Instance.EventEndingLevelEnter += OnEndingLevelEnter;
		GSM.Instance[GSM.GameState.Game].EventExit += _Pool.DespawnAll;

		_BgMesh = MakeMesh(Make(BoardCell.CellType.TYPE2, 0.25f, 0f, true));
		Shape bar = Make(BoardCell.CellType.TYPE2, 0.7071f, 0f, true);
		for (int i = 0; i < bar._Verts.Length; i++)
			bar._Verts[i].y *= 0.08f;
		_BgConnectionMesh = MakeMesh(bar);
		SetColours();
	}

	void Update()
	{
		// Rewards play one at a time, in the order queued.
		if (_RewardsStarted < _Rewards.Count && (_RewardsStarted == 0 || _Rewards[_RewardsStarted - 1].IsComplete()))
			_Rewards[_RewardsStarted++].Play();
	}

	#region Palettes
	public void SetColourPalette(int a_Id)
	{
		selected_palette_id = a_Id;
		SetColours();
		if (EventPaletteSwapped != null)
			EventPaletteSwapped();
	}

	void SetColours()
	{
		LynePalette p = currentPalette;
		Color t1 = p.GetCellColour(BoardCell.CellType.TYPE1), alt = p.GetCellAltColour(BoardCell.CellType.TYPE1), pos = p.GetPositiveColour();
		// TYPE1: inner triangle (vertices 0-2) in its colour, outer corners in its alternate.
		shape1_colours = new Color[] { t1, t1, t1, alt, alt, alt };
		shape1_ending_colours = Fill(pos, 3);
		shape1_outline_colours = Fill(alt, 6);
		shape1_outline_pos_colours = Fill(pos, 6);
		Color bg = Color.Lerp(p.GetBackgroundColour(), pos, 0.15f);
		_BgMesh.colors = Fill(bg, 4);
		_BgConnectionMesh.colors = Fill(bg, 4);
	}

	static Color[] Fill(Color a_Col, int a_Count)
	{
		Color[] cols = new Color[a_Count];
		for (int i = 0; i < a_Count; i++)
			cols[i] = a_Col;
		return cols;
	}
	#endregion

	#region Shapes
	public Shape GetShape(BoardCell.CellType a_Type)
	{
		if (a_Type == BoardCell.CellType.TYPE1)
			return Make(a_Type, 0.25f, 0.25f, true);
		return Make(a_Type, 0.5f, 0f, true);
	}

	public Shape GetEndingShape(BoardCell.CellType a_Type) { return Make(a_Type, 0.2f, 0f, true); }

	public Shape GetOutlineShape(BoardCell.CellType a_Type) { return Make(a_Type, 0.5f, 0.08f, false); }

	public Shape GetNegShape(BoardCell.CellType a_Type, float a_Scale) { return Make(a_Type, 0.5f * a_Scale, 0.08f, false); }

	public Mesh GetBackgroundMesh() { return _BgMesh; }

	public Mesh GetBackgroundConnectionMesh() { return _BgConnectionMesh; }

	/// <summary>
	/// Regular polygon of the type (TYPE1 triangle, TYPE2 square, TYPE3 diamond, MULTI octagon) of radius
	/// a_Radius, vertices clockwise: a ring out to a_Radius + a_Ring (inner corners first) and/or a filled
	/// inner polygon.
	/// </summary>
	static Shape Make(BoardCell.CellType a_Type, float a_Radius, float a_Ring, bool a_Fill)
	{
		int n = a_Type == BoardCell.CellType.TYPE1 ? 3 : a_Type == BoardCell.CellType.MULTI ? 8 : 4;
		float start = a_Type == BoardCell.CellType.TYPE2 ? 45f : a_Type == BoardCell.CellType.MULTI ? 22.5f : 90f;
		Shape s = new Shape();
		s._Verts = new Vector3[a_Ring > 0f ? 2 * n : n];
		for (int i = 0; i < s._Verts.Length; i++)
		{
			float a = (start - 360f * i / n) * Mathf.Deg2Rad;
			s._Verts[i] = new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0f) * (i < n ? a_Radius : a_Radius + a_Ring);
		}
		List<int> tris = new List<int>();
		for (int i = 0; i < n; i++)
		{
			int j = (i + 1) % n;
			if (a_Ring > 0f)
				tris.AddRange(new int[] { i, n + i, n + j, i, n + j, j });
			if (a_Fill && i > 1)
				tris.AddRange(new int[] { 0, i - 1, i });
		}
		s._Tris = tris.ToArray();
		return s;
	}

	static Mesh MakeMesh(Shape a_Shape)
	{
		Mesh m = new Mesh();
		m.vertices = a_Shape._Verts;
		m.triangles = a_Shape._Tris;
		return m;
	}
	#endregion

	#region Levels
	void OnLevelLoaded()
	{
		_Pool.DespawnAll();
		int sx = StateGame.Instance.SizeX;
		for (int y = 0; y < StateGame.Instance.SizeY; y++)
		{
			for (int x = 0; x < sx; x++)
			{
				IntVector2 pos = new IntVector2(x, y);
				BoardCell cell = GameBoard.Instance.GetCell(pos);
				if (cell.type == BoardCell.CellType.NULL)
					continue;
				Transform t = _Pool.Spawn(cellPrefab);
				t.gameObject.name = (y * sx + x).ToString();
				t.localPosition = Grid.Instance.GridToWorld(x, y);
				t.GetComponent<CellView>().InitView(cell, pos);
				// Entry animation: the cells grow in.
				t.localScale = Vector3.zero;
				TweenParms tp = new TweenParms();
				tp.NewProp("localScale", Vector3.one);
				HOTween.To(t, CellView._AnimTime, tp);
			}
		}
		StartInitAnimation();
	}

	void OnRewardLoaded()
	{
		_Pool.DespawnAll();
		_Rewards.Clear();
		_RewardsStarted = 0;
		StartInitAnimation();
	}

	// Slides the view in when a screen left it off centre.
	void StartInitAnimation()
	{
		_InitEnd = Time.time + SlideTime;
		if (transform.position != Vector3.zero)
			Animate(AnimateDir.None);
	}

	void OnEndingLevelEnter()
	{
		_EndingEnd = Time.time + CellView._AnimTime + EndPause;
	}

	public bool IsInitAnimationFinished() { return Time.time >= _InitEnd; }

	public bool IsLevelEndingAnimationFinished() { return Time.time >= _EndingEnd; }

	public void AddToRewardAnimStack(RewardAnimation a_Anim) { _Rewards.Add(a_Anim); }

	public bool IsRewardAnimationComplete()
	{
		return _RewardsStarted > 0 && _RewardsStarted == _Rewards.Count && _Rewards[_RewardsStarted - 1].IsComplete();
	}
	#endregion

	#region Slides
	public void Animate(AnimateDir a_Dir) { Animate(a_Dir, false, null); }

	public void Animate(AnimateDir a_Dir, bool a_Leaving) { Animate(a_Dir, a_Leaving, null); }

	public void Animate(AnimateDir a_Dir, bool a_Leaving, Delegates.VoidDelegate a_OnComplete)
	{
		Animate(Grid.Instance.ScreenToWorld(_Sides[(int)a_Dir]), a_Leaving, a_OnComplete);
	}

	/// <summary>
	/// a_Leaving: the screen slides out (ease in and out) rather than in (ease out). Replaces a running
	/// slide; at the end the callback runs, then EventUIAnimationComplete.
	/// </summary>
	public void Animate(Vector3 a_Pos, bool a_Leaving, Delegates.VoidDelegate a_OnComplete)
	{
		if (_Slide != null)
			_Slide.Kill();
		TweenParms tp = new TweenParms();
		tp.NewProp("position", a_Pos);
		tp.Ease(a_Leaving ? EaseType.EaseInOutCubic : EaseType.EaseOutCubic);
		tp.OnComplete(() => {
			if (a_OnComplete != null)
				a_OnComplete();
			if (EventUIAnimationComplete != null)
				EventUIAnimationComplete();
		});
		_Slide = HOTween.To(transform, SlideTime, tp);
	}

	public void SetPosition(Vector3 a_Pos)
	{
		if (_Slide != null)
			_Slide.Kill();
		transform.position = a_Pos;
	}
	#endregion
}
