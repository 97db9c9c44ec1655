/*
 * Maps between grid, world and screen space, and fits the orthographic camera around the current
 * board. SetSizes derives a camera half-height from the board size in StateGame and the camera
 * aspect, and rebuilds the grid and screen matrices. It then tweens the camera's orthographic size
 * through _AnimatedOrth, raising events at the start, on each change and at completion. Update
 * runs SetSizes on the first frame and again whenever the camera's pixel size changes. A fixed 4x8
 * custom grid matrix is built two frames after Init for callers that lay out pieces at that size.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class Grid : MonoSingleton<Grid> {
  #region Members
    private bool _HasSetOnFirstUpdate = false;

    private const float ep = 0.01f;
    
    public Camera gameCamera;

    private Matrix4x4 m_MatGrid = Matrix4x4.identity;
	private Matrix4x4 m_MatScreen = Matrix4x4.identity;

	private const float _GridScale = 1.1f;

	private bool _IsCustomGridSetup = false;
	private IntVector2 _CustomGridSize = new IntVector2(4,8);
	private Matrix4x4 _CustomGridMat = Matrix4x4.identity;

    private Vector2 m_SetScreenSize = Vector2.zero;

    [HideInInspector]
    public float _AnimatedOrth = 1.0f;

    private Tweener _Tweener = null;

    public event Delegates.VoidDelegate EventOnSizeChanged;
	public event Delegates.VoidDelegate EventOnCameraOrthAnimStart;
    public event Delegates.VoidDelegate EventOnCameraOrthUpdate;
    public event Delegates.VoidDelegate EventOnCameraOrthAnimComplete;
	public event Delegates.VoidDelegate EventCustomGridSetUp;
	
	private Vector3 _LeftMostPosition = Vector3.zero;
	private Vector3 _RightMostPosition = Vector3.zero;
  #endregion

  #region Accessors

	public bool IsCustomGridSetup {
		get {
			return _IsCustomGridSetup;
		}
	}

	public Vector3 LeftMostPosition {
		get {
			return _LeftMostPosition;
		}
	}

	public Vector3 RightMostPosition {
		get {
			return _RightMostPosition;
		}
	}

  #endregion

  #region MonoSingleton Implimentation

	public override void Init() {
		StartCoroutine(DelaySetUpCustomGrid());
	}
	
	/// <summary>
	/// Waits for the end of two frames before it measures anything.
	/// </summary>
	IEnumerator DelaySetUpCustomGrid() {
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		SetUpCustomGridMat();
		
		IntVector2 origSize = new IntVector2(StateGame.Instance.SizeX, StateGame.Instance.SizeY);
		
		// The edge positions are read between the two SetGridSize calls, so they are taken with
		// the custom size in place. The board's own size is restored afterwards.
		StateGame.Instance.SetGridSize(_CustomGridSize, false);
		
		// The screen matrix maps -1..1 to the visible half-extents, so x = -2 lies one half-width
		// beyond the left edge and x = 2 one half-width beyond the right.
		_LeftMostPosition = ScreenToWorld(new Vector3(-2, 0, 0));
		_RightMostPosition = ScreenToWorld(new Vector3(2, 0, 0));
			
		StateGame.Instance.SetGridSize(origSize);
		
        // Raised last, so listeners see IsCustomGridSetup true and both edge positions already
        // set.
        if(EventCustomGridSetUp != null) {
            EventCustomGridSetUp();
        }
	}

    void Update() {
        if(!_HasSetOnFirstUpdate) {
            _HasSetOnFirstUpdate = true;

            SetSizes();
        }

        CheckSize();
    }

  #endregion

  #region Public Methods
  
    public void RndGridPos(out int x, out int y)
    {
        // Random.Range with ints excludes its maximum, so x runs from 0 to SizeX-1.
        x = UnityEngine.Random.Range(0, StateGame.Instance.SizeX);
        y = UnityEngine.Random.Range(0, StateGame.Instance.SizeY);
    }
	
    public Vector3 GridToWorld(int a_X, int a_Y) {
		return GridToWorld(new Vector2(a_X, a_Y));
	}
	
	public Vector3 GridToWorld(IntVector2 a_GridPos) {
		return GridToWorld(new Vector2(a_GridPos.x, a_GridPos.y));
	}
    
  public Vector3 GridToWorld(Vector2 a_GridPos, IntVector2 a_CustomGrid) {
		float xScale = 1.0f / a_CustomGrid.x;
		float yScale = 1.0f / a_CustomGrid.y;
		
		float xGridScale = xScale * 2;
        float yGridScale = yScale * 2;

        // Turns a cell index into its centre in -1..1 space. With 4 columns, xScale is 0.25, so
        // x=0 gives -0.75 and x=3 gives 0.75. Y is flipped, so row 0 is at the top.
        a_GridPos.x = -1.0f + (xScale + a_GridPos.x * xGridScale);
		a_GridPos.y = 1.0f + (yScale + a_GridPos.y * yGridScale) * -1.0f;

        Vector3 pos = new Vector3(a_GridPos.x, a_GridPos.y, 0);
        return GridToWorld(pos, a_CustomGrid);
	}

	public Vector3 GridToWorld(Vector2 a_GridPos) {
		float xScale = 1.0f / StateGame.Instance.SizeX;
		float yScale = 1.0f / StateGame.Instance.SizeY;

		float xGridScale = xScale * 2;
        float yGridScale = yScale * 2;

        a_GridPos.x = -1.0f + (xScale + a_GridPos.x * xGridScale);
        a_GridPos.y = 1.0f + (yScale + a_GridPos.y * yGridScale) * -1.0f;

        Vector3 pos = new Vector3(a_GridPos.x, a_GridPos.y, 0);
        // m_MatGrid scales by half the grid size, so on a 4-wide grid -0.75 becomes -1.5. Cells
        // end up one world unit apart and centred on the origin.
        return GridToWorld(pos);
	}

	public Vector3 GridToWorld(Vector3 a_GridPos) {
		return m_MatGrid.MultiplyPoint(a_GridPos);
	}
  
    public Vector3 GridToWorld(Vector3 a_GridPos, IntVector2 a_CustomGrid) {
		// A size mismatch only logs a warning. The 4x8 custom matrix is still applied.
		if(a_CustomGrid != _CustomGridSize) {
			Debug.LogWarning("Tried to get invalid custom grid.");
		}
		
		return _CustomGridMat.MultiplyPoint(a_GridPos);
    }

    public Vector3 WorldToGrid(Vector3 a_WorldPos) {
        // This gives back the normalised -1..1 grid space, not a cell index.
        return m_MatGrid.inverse.MultiplyPoint(a_WorldPos);
    }

    public Vector3 ScreenToWorld(Vector3 a_ScreenPos) {
        return m_MatScreen.MultiplyPoint(a_ScreenPos);
    }

    public Vector3 WorldToScreen(Vector3 a_WorldPos) {
        return m_MatScreen.inverse.MultiplyPoint(a_WorldPos);
    }

	public void CheckSize() {
		// The 0.01 tolerance stops repeated refits caused by float noise in the stored pixel size.
		if(Mathf.Abs(m_SetScreenSize.x - gameCamera.pixelWidth) > ep || Mathf.Abs(m_SetScreenSize.y - gameCamera.pixelHeight) > ep) {
			SetSizes();
		}
	}
  #endregion

  #region Private Methods

    public void SetSizes(bool animate = true) {
        IntVector2 gridSize = new IntVector2(StateGame.Instance.SizeX, StateGame.Instance.SizeY);

		Vector2 fGridSize = new Vector2(gridSize.x, gridSize.y);

		float halfHeight = gameCamera.orthographicSize;
		float halfWidth = gameCamera.orthographicSize * gameCamera.aspect;

		// gHeight is first the half-height at which the grid width plus a 10% margin fills the
		// screen width. On a 4x8 grid at aspect 0.5625 that is 2.2/0.5625 ≈ 3.91.
		float zoom = fGridSize.x * 0.5f * _GridScale / halfWidth;
		float gHeight = (gameCamera.orthographicSize) * zoom;
		
		halfHeight = gHeight;
		
		// If that height cannot hold the rows, it is raised to fit them instead. In the example
		// 3.91 < 4.4, so gHeight becomes 4.4.
		if(halfHeight < fGridSize.y * 0.5 * _GridScale) {
			zoom = fGridSize.y * 0.5f * _GridScale / (halfHeight);
		    gHeight *= zoom;
		}

		m_MatGrid = Matrix4x4.identity;
		m_MatGrid.SetTRS( Vector3.zero, Quaternion.identity, new Vector3( fGridSize.x * 0.5f, fGridSize.y * 0.5f, 1.0f ) );
		
		m_MatScreen = Matrix4x4.identity;
		// Scales -1..1 screen coordinates to world units at the target height, not the current
		// camera size, which may still be tweening.
		m_MatScreen.m00 = gHeight * gameCamera.aspect;
		m_MatScreen.m11 = gHeight;

		//Store the set size for checks elsewhere
		m_SetScreenSize = new Vector2(gameCamera.pixelWidth, gameCamera.pixelHeight);

        if(EventOnSizeChanged!=null)
            EventOnSizeChanged();
            
        // A running tween is completed first so that two tweens never drive _AnimatedOrth at once.
        if(_Tweener!=null) {

            _Tweener.Complete();
            _Tweener = null;
        }
        if(gameCamera.orthographicSize == gHeight)
            animate = false;  
        if(animate) {

            TweenParms parms = new TweenParms();
            parms.NewProp("_AnimatedOrth", gHeight);
            parms.Ease(EaseType.EaseInOutCubic);
            parms.OnUpdate(OnAnimUpdate);
            parms.OnComplete(OnAnimUpdate);
            parms.OnComplete(OnAnimComplete);
            
            if(EventOnCameraOrthAnimStart != null)
                EventOnCameraOrthAnimStart();
            
            float tweenDur = 0.51000005f;
            // The duration is 0.51s while in the game state and 0.21s otherwise, and it is doubled
            // on first boot.
            if(MonoSingleton<GSM>.Instance.CurrentState() == MonoSingleton<GSM>.Instance[GSM.GameState.Game])
                tweenDur = 0.51000005f;
            else
                tweenDur = 0.21000001f;
            if(PlayerPrefsManager.Instance.IsFirstBoot())
                tweenDur *=2; 
            _Tweener = HOTween.To(this, tweenDur, parms);
        }
        else
        {
            // Without animation the value is set at once, but the update and complete events still
            // fire, so listeners get the same sequence either way.
            _AnimatedOrth = gHeight;
            OnAnimUpdate();
            OnAnimComplete();
        }
    }
    #region Custom Grid
	private void SetUpCustomGridMat() {
		_CustomGridMat = Matrix4x4.identity;
		Vector2 fGridSize = new Vector2(_CustomGridSize.x, _CustomGridSize.y);

		_CustomGridMat = Matrix4x4.identity;
		_CustomGridMat.SetTRS( Vector3.zero, Quaternion.identity, new Vector3( fGridSize.x * 0.5f, fGridSize.y * 0.5f, 1.0f ) );
		
		_IsCustomGridSetup = true;
	}
	
    #endregion

    void OnAnimUpdate()
    {
        // Writes to the camera and notifies listeners only when the value actually changed.
        if(gameCamera.orthographicSize != _AnimatedOrth)
        {
            gameCamera.orthographicSize = _AnimatedOrth;
            
            if(EventOnCameraOrthUpdate != null)
                EventOnCameraOrthUpdate();
        }
    }

    void OnAnimComplete()
    {
        if(EventOnCameraOrthAnimComplete != null)
            EventOnCameraOrthAnimComplete();
    }

    Matrix4x4 BuildGridMat(Matrix4x4 a_ScreenMat, bool isPortrait) {
        Matrix4x4 mat = Matrix4x4.identity;
		
        float mod = StateGame.Instance.SizeX / a_ScreenMat.m00;
		
		if(isPortrait) {
			mod = StateGame.Instance.SizeY / a_ScreenMat.m00;
		}
		
        mat.m00 =  StateGame.Instance.SizeX / mod;
        mat.m11 =  StateGame.Instance.SizeY / mod;

		if(isPortrait) {
			if(mat.m00 > a_ScreenMat.m11) {
				mod = mat.m00 / a_ScreenMat.m11;
				mat.m00 /= mod;
				mat.m11 /= mod;
			}
		}
		else if(mat.m11 > a_ScreenMat.m11) {
            mod = mat.m11 / a_ScreenMat.m11;
			mat.m00 /= mod;
			mat.m11 /= mod;
		}
		
		mat.m00 *= _GridScale; //Grid Scale
		mat.m11 *= _GridScale; //Grid Scale
		
		if(isPortrait) {
			mat = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(90 + 180, Vector3.forward), Vector3.one) * mat;
		}
		
        return mat;
    }
  #endregion

}
