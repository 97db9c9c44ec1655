/*
 * Runs the daily level-select screen as a singleton GSM state. Entering resets the game to stage
 * 0, marks it as a daily game, lays out a 4x8 grid with most cells blank and animates the view in.
 * Each update waits for OnlineManager.generationComplete. It then either opens the question screen
 * on the first daily visit or maps keys to back, question and level select. Each way out clears
 * _InState and animates the view. The completion callback then repositions the view and either
 * pops to the previous state or pushes LevelSelect or DailyQuestion.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections.Generic;

public class StateDailySelect : MonoSingleton<StateDailySelect>
{
  // item views
  public GameObject _btn_back;
  public GameObject _btn_question;
  private bool _InState = false;

  // relevant selects
  private IntVector2 _GridSize = new IntVector2(4, 8);

  private HashSet<IntVector2> _IgnoreList;


  public event Delegates.VoidDelegate EventStartedAnimatingToMenu;

  public override void Init()
  {
    // register state callbacks
    MonoSingleton<GSM>.Instance[GSM.GameState.DailySelect].EventEnter += OnDailyEnter;
    MonoSingleton<GSM>.Instance[GSM.GameState.DailySelect].EventGainedFocus += OnDailyEnter;
    MonoSingleton<GSM>.Instance[GSM.GameState.DailySelect].EventUpdate += OnDailyUpdate;  
    MonoSingleton<GSM>.Instance[GSM.GameState.DailySelect].EventExit += OnDailyExit;    
    MonoSingleton<GSM>.Instance[GSM.GameState.DailySelect].EventLostFocus += OnDailyExit;    

    // generate list of cells to ignore
    _IgnoreList = new HashSet<IntVector2>();
    // Rows 0 to 6 plus (0,7) and (3,7) blank 30 of the 32 cells, so only (1,7) and (2,7) stay
    // visible.
    IgnoreRow(0);
    IgnoreRow(1);
    IgnoreRow(2);
    IgnoreRow(3);
    IgnoreRow(4);
    IgnoreRow(5);
    IgnoreRow(6);
    _IgnoreList.Add(new IntVector2(0, 7));
    _IgnoreList.Add(new IntVector2(3, 7));
  }

  void IgnoreRow(int row)
  {
    for (int i = 0; i < _GridSize.x; ++i)
    {
      _IgnoreList.Add(new IntVector2(i, row));
    }
  }

  void OnDailyEnter()
  {
    _InState = true;
    MonoSingleton<StateGame>.Instance.SetStage(0);
    MonoSingleton<StateGame>.Instance.gameType = StateGame.GameType.Daily;
    MonoSingleton<StateGame>.Instance.SetGridSize(_GridSize);
    MonoSingleton<BackgroundView>.Instance.PlaceCells(_IgnoreList, BackgroundView.CellPadding.Both);

    // set position and animate in
    MonoSingleton<GameView>.Instance.Animate(GameView.AnimateDir.None);
  }

  /***** Update *****/
  void OnDailyUpdate()
  {
    
    // Nothing here runs until generation has finished, not even the first-visit jump.
    if (!MonoSingleton<OnlineManager>.Instance.generationComplete ) return;

    // The first-visit jump runs ahead of the _InState check and clears _InState itself, so the key
    // handling below is skipped on that frame.
    if ( MonoSingleton<PlayerPrefsManager>.Instance.IsFirstDaily() ) {
      _InState = false;
      MonoSingleton<GameView>.Instance.Animate(GameView.AnimateDir.Up, true, EnterDailyQuestion);
      MonoSingleton<PlayerPrefsManager>.Instance.SetNotFirstDaily();
    }
    
    if (!_InState) return;

    if (Input.GetKeyDown(KeyCode.Escape) ||
        Input.GetKeyDown(KeyCode.UpArrow))
    {
      _btn_back.SendMessage("OnClick");
    }
    
    if (Input.GetKeyDown(KeyCode.DownArrow))
    {
      _btn_question.SendMessage("OnClick");
    }
    
    // Return and Right call AnimateToLevelSelect directly instead of going through a button.
    if (Input.GetKeyDown(KeyCode.Return) ||
        Input.GetKeyDown(KeyCode.RightArrow))
    {
      AnimateToLevelSelect();
    }
  }

  void OnDailyExit()
  {
    _InState = false;
  }

  void BackPressed()
  {
    if (!_InState || !MonoSingleton<OnlineManager>.Instance.generationComplete )
      return;
    AnimateToMain();
  }
  
  void QuestionPressed() {
    if (!_InState || !MonoSingleton<OnlineManager>.Instance.generationComplete )
      return;
    
    AnimateToDailyQuestion();
  }

  void AnimateToMain()
  {
    if (!MonoSingleton<OnlineManager>.Instance.generationComplete ) return;
    if (!_InState) return;
    // Listeners hear about the move to the menu before _InState is cleared and the animation
    // starts.
    if ( EventStartedAnimatingToMenu != null ) EventStartedAnimatingToMenu();
    _InState = false;
    MonoSingleton<GameView>.Instance.Animate(GameView.AnimateDir.Down, true, EnterMain);
  }
  
  void EnterMain()
  {
    // Each arrival callback places the view at a fixed screen offset before changing state; here
    // it is (0,2) after the downward animation.
    Vector3 pos = MonoSingleton<Grid>.Instance.ScreenToWorld(new Vector3(0f, 2f));
    MonoSingleton<GameView>.Instance.SetPosition(pos);

    MonoSingleton<GSM>.Instance.PopState();
  }

  public void AnimateToLevelSelect()
  {
    if (!MonoSingleton<OnlineManager>.Instance.generationComplete ) return;
    if (!_InState) return;
    _InState = false;
    MonoSingleton<GameView>.Instance.Animate(GameView.AnimateDir.Left, true, EnterLevelSelect);
  }

  void EnterLevelSelect()
  {
    Vector3 pos = MonoSingleton<Grid>.Instance.ScreenToWorld(new Vector3(2f, 0f));
    MonoSingleton<GameView>.Instance.SetPosition(pos);

    // Level select is pushed on top of this state, while the menu is reached by popping this
    // state.
    MonoSingleton<GSM>.Instance.PushState(GSM.GameState.LevelSelect);
  }
  
  void AnimateToDailyQuestion()
  {
    if (!MonoSingleton<OnlineManager>.Instance.generationComplete ) return;
    if (!_InState) return;
    _InState = false;
    MonoSingleton<GameView>.Instance.Animate(GameView.AnimateDir.Up, true, EnterDailyQuestion);
  }

  void EnterDailyQuestion()
  {
    Vector3 pos = MonoSingleton<Grid>.Instance.ScreenToWorld(new Vector3(0f, -2f));
    MonoSingleton<GameView>.Instance.SetPosition(pos);

    MonoSingleton<GSM>.Instance.PushState(GSM.GameState.DailyQuestion);
  }
}
