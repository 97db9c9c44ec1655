/*
 * Drives the stage-selection screen through the StageSelect events of the state machine,
 * registered in Awake. Entering or regaining focus resets the game to stage 0 in Stage mode and
 * lays out the grid. Stage and random buttons, or Return and Right arrow, slide the view left and
 * push LevelSelect. Escape, Left arrow or a back press slide it right and pop back. _InState gates
 * all input and is cleared as soon as a transition starts.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections.Generic;

public class StateStageSelect : MonoSingleton<StateStageSelect> 
{	
	public GameObject _btn_back;
	
	bool _InState = false;
	HashSet<IntVector2> _IgnoreList;
	IntVector2 _GridSize = new IntVector2(4, 8);
	
	void Awake()
	{
		GSM.Instance[GSM.GameState.StageSelect].EventEnter += OnStageSelectEnter;
		GSM.Instance[GSM.GameState.StageSelect].EventGainedFocus += OnStageSelectEnter;
		GSM.Instance[GSM.GameState.StageSelect].EventUpdate += OnStageSelectUpdate;
		GSM.Instance[GSM.GameState.StageSelect].EventExit += OnStageSelectExit;
		GSM.Instance[GSM.GameState.StageSelect].EventLostFocus += OnStageSelectExit;
		
		_IgnoreList = new HashSet<IntVector2>();
		// As in the palette screen, 29 of the 32 coordinates are listed, leaving only (1,7), (2,7)
		// and (3,7) out of the set.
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
	
	void OnStageSelectEnter()
	{
		// On first boot this returns before _InState is set, so updates, buttons and back presses
		// all do nothing until a later enter or focus event gets past this check.
		if(PlayerPrefsManager.Instance.IsFirstBoot())
			return;
		
		_InState = true;
		
		// Because this handler also runs on gained focus, coming back from LevelSelect overwrites
		// the stage and game type chosen before the transition with stage 0 and Stage.
		StateGame.Instance.SetStage(0);
		StateGame.Instance.gameType = StateGame.GameType.Stage;
		StateGame.Instance.SetGridSize(_GridSize);
		BackgroundView.Instance.PlaceCells(_IgnoreList, BackgroundView.CellPadding.Horizontal);
		GameView.Instance.Animate(GameView.AnimateDir.None, false, null);
	} 
	
	void OnStageSelectUpdate()
	{
		if(_InState)
		{	
			if(Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.RightArrow))
			{
				AnimateToLevelSelect();
			}

			if(Input.GetKeyDown(KeyCode.Escape) ||
			   Input.GetKeyDown(KeyCode.LeftArrow))
			{
				_btn_back.SendMessage("OnClick");
			}
		}
	}
	
	void OnStageSelectExit()
	{
		_InState = false;
	}
	
	void OnStage00ButtonPressed()
	{
		if(_InState)
		{
			StateGame.Instance.SetStage(0);
			StateGame.Instance.SetLevel(0);
			StateGame.Instance.gameType = StateGame.GameType.Stage;
			AnimateToLevelSelect();
		}
	}

	void OnStage01ButtonPressed()
	{
		if(_InState)
		{	
			StateGame.Instance.SetStage(1);
			StateGame.Instance.SetLevel(0);
			StateGame.Instance.gameType = StateGame.GameType.Stage;
			AnimateToLevelSelect();
		}
	}

	/// <summary>
	/// Each random preset writes every Generation field shown and switches to Generate mode before
	/// the transition; this one uses a 3 by 4 size with lengths 4, 3 and 3.
	/// </summary>
	void OnRandom0Pressed()
	{
		if(!_InState) return;

		Generation.Instance.sizex = 3;
		Generation.Instance.sizey = 4;
		Generation.Instance.lyne1Length = 4;
		Generation.Instance.lyne2Length = 3;
		Generation.Instance.lyne3Length = 3;
		Generation.Instance.maxNumCrossing = 2;
		StateGame.Instance.gameType = StateGame.GameType.Generate;
		AnimateToLevelSelect();
	}
	
	void OnRandom1Pressed()
	{
		if(!_InState) return;
		
		Generation.Instance.sizex = 4;
		Generation.Instance.sizey = 6;
		Generation.Instance.lyne1Length = 10;
		Generation.Instance.lyne2Length = 8;
		Generation.Instance.lyne3Length = 5;
		Generation.Instance.maxNumCrossing = 2;
		StateGame.Instance.gameType = StateGame.GameType.Generate;
		AnimateToLevelSelect();
	}

	void OnRandom2Pressed()
	{
		if(!_InState) return;
		
		Generation.Instance.sizex = 3;
		Generation.Instance.sizey = 4;
		Generation.Instance.lyne1Length = 7;
		Generation.Instance.lyne2Length = 6;
		// This preset sets lyne3Length to 0 and raises maxNumCrossing to 4, unlike the other two
		// presets, which set 2.
		Generation.Instance.lyne3Length = 0;
		Generation.Instance.maxNumCrossing = 4;
		StateGame.Instance.gameType = StateGame.GameType.Generate;
		AnimateToLevelSelect();
	}
	
	void BackPressed()
	{
		if(_InState)
		{
			AnimateToMain();
		}
	}
	
	public void AnimateToLevelSelect()
	{
		if(!_InState) return;
		// Cleared first, so repeated key presses or clicks during the slide return early and only
		// one PushState is scheduled.
		_InState = false;
		
		GameView.Instance.Animate(GameView.AnimateDir.Left, true, EnterLevelSelect);
	}

	void EnterLevelSelect()
	{
		Vector3 pos = Grid.Instance.ScreenToWorld(new Vector3(2, 0, 0));
		GameView.Instance.SetPosition(pos);
		GSM.Instance.PushState(GSM.GameState.LevelSelect);
	}
	
	void AnimateToMain()
	{
		// There is no guard here; its only caller, BackPressed, checks _InState first.
		_InState = false;
		GameView.Instance.Animate(GameView.AnimateDir.Right, true, EnterMain);
	}
	
	void EnterMain()
	{
		// Uses screen x -2, mirroring the +2 in EnterLevelSelect, before popping back to the state
		// below StageSelect.
		Vector3 pos = Grid.Instance.ScreenToWorld(new Vector3(-2, 0, 0));
		GameView.Instance.SetPosition(pos);
		GSM.Instance.PopState();
	}
}
