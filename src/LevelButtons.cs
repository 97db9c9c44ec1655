/*
 * Builds a grid of level buttons from a pooled prefab in Start and forwards any button press, with
 * its level ID, through EventLevelButtonPressed. On entering or regaining LevelSelect it
 * re-initialises as many of the first buttons as the current stage has levels. The level list
 * comes from GSM for stage play and from OnlineManager for daily play. Start must run before the
 * state is entered, since _Buttons is created there.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelButtons : MonoBehaviour {

    public event Delegates.IntDelegate EventLevelButtonPressed;

    public Transform levelButtonPrefab;

    private SpawnPool _Pool;
    private List<LyneButtonLevel> _Buttons;

    private IntVector2 _GridSize = new IntVector2(4, 8);

    private const int MAX_BUTTONS = StateGame.MAX_STAGE_LEVEL;

    void Awake() {
        GSM.Instance[GSM.GameState.LevelSelect].EventEnter += OnLevelSelectEnter;
        GSM.Instance[GSM.GameState.LevelSelect].EventGainedFocus += OnLevelSelectEnter;
		GSM.Instance[GSM.GameState.LevelSelect].EventExit += OnLevelSelectExit;
        GSM.Instance[GSM.GameState.LevelSelect].EventLostFocus += OnLevelSelectExit;

        _Pool = GetComponent<SpawnPool>();
    }

    // Use this for initialization
    void Start () {
        _Buttons = new List<LyneButtonLevel>();

        Transform _spawned;
        UIGridPosition _gridPos;
        IntVector2 position = new IntVector2(0, 0);
        UILabel _label;
        LevelButton _levelButton;
        for (int i = 0; i < MAX_BUTTONS; ++i) {
            // The first button sits alone on row 0; after that, buttons fill rows of four, so i =
            // 1 to 4 go to (0..3, 1) and i = 5 to 8 go to row 2.
            if (i == 1) {
                position.x = 0;
                position.y++;
            }
            _spawned = _Pool.Spawn(levelButtonPrefab);
            _spawned.localScale = Vector3.one;

            _gridPos = _spawned.GetComponent<UIGridPosition>();
            _gridPos.gridPosition = new Vector2(position.x, position.y);

            _label = _spawned.GetComponentInChildren<UILabel>();
            _label.text = (i + 1).ToString();
            // Pads single digits: levelID 0 reads "01", levelID 8 reads "09" and levelID 9 reads
            // "10".
            if (i < 9) {
                _label.text = "0" + _label.text;
            }

            _levelButton = _spawned.GetComponent<LevelButton>();
            _levelButton.levelID = i;
            _levelButton.EventButtonPressed += OnLevelButtonPressed;

            position.x++;
            if (position.x >= _GridSize.x) {
                position.x = 0;
                position.y++;
            }

            // List order matches levelID, which OnLevelSelectEnter relies on when it indexes
            // buttons by level.
            _Buttons.Add(_spawned.GetComponent<LyneButtonLevel>());
            _spawned.gameObject.SetActive(true);
        }
    }

    private void OnLevelSelectEnter() {

		int levelCount = 0;
		// Other game types leave levelCount at 0, so no button is re-initialised.
		switch (StateGame.Instance.gameType) {
			case StateGame.GameType.Stage:
				levelCount = GSM.Instance.progression[StateGame.Instance.GetCurrentStage()]._Levels.Length;
				break;
			case StateGame.GameType.Daily:
				levelCount = OnlineManager.Instance.progression[StateGame.Instance.GetCurrentStage()]._Levels.Length;
				break;
		}

		// Capped at MAX_BUTTONS because only that many buttons were spawned.
		for (int i = 0; i < levelCount && i < MAX_BUTTONS; i++) {
			_Buttons[i].Init();
		}
    }

    private void OnLevelSelectExit() {
    }

    private void OnLevelButtonPressed(int a_levelID) {
        if (EventLevelButtonPressed != null) {
            EventLevelButtonPressed(a_levelID);
        }
    }

} // LevelButtons
