/*
 * Drives the palette-selection screen through the state machine's PaletteSelect events. Entering
 * or regaining focus sets the grid size, places background cells and shows the view, and leaving
 * or losing focus clears _InState. While _InState is set, each update turns Escape or Right arrow
 * into an "OnClick" message on the back button. A back press slides the view left, repositions it
 * and pops the state.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections.Generic;

public class StatePaletteSelect : MonoSingleton<StatePaletteSelect> 
{
	public GameObject _btn_back;

	bool _InState = false;
	HashSet<IntVector2> _IgnoreList;
	IntVector2 _GridSize = new IntVector2(4, 8);

	public override void Init()
	{
		GSM.Instance[GSM.GameState.PaletteSelect].EventEnter += OnPaletteEnter;
		GSM.Instance[GSM.GameState.PaletteSelect].EventGainedFocus += OnPaletteEnter;
		GSM.Instance[GSM.GameState.PaletteSelect].EventUpdate += OnPaletteUpdate;
		GSM.Instance[GSM.GameState.PaletteSelect].EventExit += OnPaletteExit;
		GSM.Instance[GSM.GameState.PaletteSelect].EventLostFocus += OnPaletteExit;

		// Rows 0 to 6 across all 4 columns plus (0,7) put 29 of the grid's 32 coordinates in the
		// set, so only (1,7), (2,7) and (3,7) are left out of what PlaceCells receives.
		_IgnoreList = new HashSet<IntVector2>();
		IgnoreRow(0);
		IgnoreRow(1);
		IgnoreRow(2);
		IgnoreRow(3);
		IgnoreRow(4);
		IgnoreRow(5);
		IgnoreRow(6);
		_IgnoreList.Add(new IntVector2(0, 7));
	}

	void IgnoreRow(int row)
	{
		for(int i = 0; i < _GridSize.x; ++i)
		{
			_IgnoreList.Add(new IntVector2(i, row));
		}
	}
	
	void OnPaletteEnter()
	{
		_InState = true;

		StateGame.Instance.SetGridSize(_GridSize);
		BackgroundView.Instance.PlaceCells(_IgnoreList, BackgroundView.CellPadding.Both);
		GameView.Instance.Animate(GameView.AnimateDir.None, false, null);
	} 

	void OnPaletteUpdate()
	{
		if(!_InState) return;

		if(Input.GetKeyDown(KeyCode.Escape) ||
		   Input.GetKeyDown(KeyCode.RightArrow))
		{
			_btn_back.SendMessage("OnClick");
		}
	}
	
	void OnPaletteExit()
	{
		_InState = false;
	}
	
	void BackPressed()
	{
		if(!_InState) return;

		AnimateToMain();
	}
	
	void AnimateToMain()
	{
		if(!_InState) return;
		// Cleared before animating, so a second back press during the slide returns early and only
		// one EnterMain callback is queued.
		_InState = false;
		
		GameView.Instance.Animate(GameView.AnimateDir.Left, true, EnterMain);
	}
	
	void EnterMain()
	{
		Vector3 pos = Grid.Instance.ScreenToWorld(new Vector3(2, 0, 0));
		GameView.Instance.SetPosition(pos);
		GSM.Instance.PopState();
	}
}
