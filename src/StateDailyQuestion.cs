/*
 * Runs the daily-question screen as a GSM state. Awake subscribes handlers to the state's enter,
 * gained-focus, update, exit and lost-focus events and builds the set of grid cells to leave
 * blank. Entering lays out a 4x8 grid with those cells skipped and animates the view in. _InState
 * is set on enter or focus and cleared on exit, lost focus or leaving; it gates keyboard input and
 * stops the leave animation from starting twice. Leaving animates the view down, then moves it and
 * pops the state.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections.Generic;

public class StateDailyQuestion : MonoBehaviour
{
  // item views
  public GameObject _btn_back;
 
  private bool _InState = false;

  // relevant selects
  private IntVector2 _GridSize = new IntVector2(4, 8);

  private HashSet<IntVector2> _IgnoreList;

  // Use this for initialization
  void Awake()
  {
    // register state callbacks
    MonoSingleton<GSM>.Instance[GSM.GameState.DailyQuestion].EventEnter += OnDailyQuestionEnter;
    MonoSingleton<GSM>.Instance[GSM.GameState.DailyQuestion].EventGainedFocus += OnDailyQuestionEnter;
    MonoSingleton<GSM>.Instance[GSM.GameState.DailyQuestion].EventUpdate += OnDailyQuestionUpdate;
    MonoSingleton<GSM>.Instance[GSM.GameState.DailyQuestion].EventExit += OnDailyQuestionExit;
    MonoSingleton<GSM>.Instance[GSM.GameState.DailyQuestion].EventLostFocus += OnDailyQuestionExit;

    // generate list of cells to ignore
    _IgnoreList = new HashSet<IntVector2>();
    // Rows 1 to 5 plus cell (3,7) blank 21 of the 32 cells, leaving row 0, row 6 and cells 0 to 2
    // of row 7 visible.
    IgnoreRow(1);
    IgnoreRow(2);
    IgnoreRow(3);
    IgnoreRow(4);
    IgnoreRow(5);
    _IgnoreList.Add(new IntVector2(3, 7));
  }

  void IgnoreRow(int row)
  {
    for (int i = 0; i < _GridSize.x; ++i)
    {
      _IgnoreList.Add(new IntVector2(i, row));
    }
  }

  void OnDailyQuestionEnter()
  {
    _InState = true;

    // set grid size
    MonoSingleton<StateGame>.Instance.SetGridSize(_GridSize);
    MonoSingleton<BackgroundView>.Instance.PlaceCells(_IgnoreList, BackgroundView.CellPadding.Vertical);

    // set position and animate in
    MonoSingleton<GameView>.Instance.Animate(GameView.AnimateDir.None);
  }

  /***** Update *****/
  void OnDailyQuestionUpdate()
  {
    if (!_InState) return;

    if (Input.GetKeyDown(KeyCode.Escape) ||
        Input.GetKeyDown(KeyCode.UpArrow))
    {
      _btn_back.SendMessage("OnClick");
    }
  }

  void OnDailyQuestionExit()
  {
    _InState = false;
  }

  void BackPressed()
  {
    AnimateToDaily();
  }

  void AnimateToDaily()
  {
    if (!_InState) return;
    // Cleared before the animation starts, so a second back press while it runs returns at the
    // check above.
    _InState = false;
    MonoSingleton<GameView>.Instance.Animate(GameView.AnimateDir.Down, true, EnterDaily);
  }

  void EnterDaily()
  {
    Vector3 pos = MonoSingleton<Grid>.Instance.ScreenToWorld(new Vector3(0f, 2f));
    MonoSingleton<GameView>.Instance.SetPosition(pos);

    MonoSingleton<GSM>.Instance.PopState();
  }
}
