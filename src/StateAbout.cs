using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The About screen (the version labels): slides in from the menu, and its back button or Escape
/// slides it up and pops back to the menu.
/// </summary>
public class StateAbout : MonoBehaviour
{
	public GameObject _btn_back;

	private bool _InState = false;
	private IntVector2 _GridSize = new IntVector2(4, 8);
	private HashSet<IntVector2> _IgnoreList;

	void Awake()
	{
		MonoSingleton<GSM>.Instance[GSM.GameState.About].EventEnter += OnAboutEnter;
		MonoSingleton<GSM>.Instance[GSM.GameState.About].EventGainedFocus += OnAboutEnter;
		MonoSingleton<GSM>.Instance[GSM.GameState.About].EventUpdate += OnAboutUpdate;
		MonoSingleton<GSM>.Instance[GSM.GameState.About].EventExit += OnAboutExit;
		MonoSingleton<GSM>.Instance[GSM.GameState.About].EventLostFocus += OnAboutExit;

		// Rows 2 to 5 stay free for the version labels, (0,7) for the back button.
		_IgnoreList = new HashSet<IntVector2>();
		for (int row = 2; row <= 5; ++row)
			for (int i = 0; i < _GridSize.x; ++i)
				_IgnoreList.Add(new IntVector2(i, row));
		_IgnoreList.Add(new IntVector2(0, 7));
	}

	void OnAboutEnter()
	{
		_InState = true;
		MonoSingleton<StateGame>.Instance.SetGridSize(_GridSize);
		MonoSingleton<BackgroundView>.Instance.PlaceCells(_IgnoreList, BackgroundView.CellPadding.Vertical);
		MonoSingleton<GameView>.Instance.Animate(GameView.AnimateDir.None);
	}

	void OnAboutUpdate()
	{
		if (_InState && Input.GetKeyDown(KeyCode.Escape))
			_btn_back.SendMessage("OnClick");
	}

	void OnAboutExit()
	{
		_InState = false;
	}

	void BackPressed()
	{
		if (!_InState) return;
		_InState = false;
		// The menu slid down and placed this screen above, so the way back is the mirror.
		MonoSingleton<GameView>.Instance.Animate(GameView.AnimateDir.Up, true, EnterMenu);
	}

	void EnterMenu()
	{
		MonoSingleton<GameView>.Instance.SetPosition(MonoSingleton<Grid>.Instance.ScreenToWorld(new Vector3(0f, -2f, 0f)));
		MonoSingleton<GSM>.Instance.PopState();
	}
}
