/*
 * Runs the title menu state. It subscribes to the GSM Menu state events, shows or hides the menu
 * buttons according to the player's tryte count and boot status, and slides the GameView away
 * before pushing the chosen state. Input is accepted only while _InState is true and menu_ready
 * holds. Each Animate method clears _InState, so one tap starts only one transition, and the
 * menu's exit or lost-focus event also clears it. Taps on the four title letters build a rolling
 * code string that can grant trytes through TryteManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class StateMenu : MonoSingleton<StateMenu> {

    /// <summary>
    /// Serves two roles: the code buffer is trimmed once it reaches this length, and it is the
    /// amount passed to AddTryte when the basic code is entered.
    /// </summary>
    private const int _max_code = 20;
    private const string _code_unlock_basic = "NNYYLLEE";
    private const string _code_unlock_all = "LYNEYNYNENYL";

    public UILabel _label_tryte;

    public GameObject _button_daily;
    public GameObject _button_palette;
    public GameObject _button_about;
    public GameObject _button_tryte;
    public GameObject _button_mute;
    public UIMeshMute _mute_mesh;

    public UIEventListener _title_L;
    public UIEventListener _title_Y;
    public UIEventListener _title_N;
    public UIEventListener _title_E;

    public GameObject _btn_begin;
    public GameObject _btn_daily;
    public GameObject _btn_palette;
    public GameObject _btn_about;
    public GameObject _btn_mute;
    public GameObject _btn_tryte;

    private bool _InState;
    /// <summary>
    /// Grid cells handed to BackgroundView.PlaceCells as ignored. Awake fills rows 1 and 4, and
    /// OnMenuEnter adds or removes the other cells to match which widgets are visible. Because this
    /// is a set, the repeated Add calls on each menu entry still leave one entry per cell.
    /// </summary>
    private HashSet<IntVector2> _IgnoreList;

    /// <summary>
    /// True once the 0.5 second start delay has passed and, if a loadScene singleton exists, its
    /// load has completed; with no loadScene only the delay matters.
    /// </summary>
    public bool menu_ready {
        get {
            return ((MonoSingleton<loadScene>.Exists && MonoSingleton<loadScene>.Instance.load_complete) || !MonoSingleton<loadScene>.Exists) && _game_is_ready;
        }
    }

    private bool _game_is_ready = false;
    private float _game_init_delay = 0.5f;

    private string _curr_code = string.Empty;

    private void Awake() {
        // Enter and GainedFocus share one handler, so returning from a pushed state rebuilds the
        // buttons; Exit and LostFocus both clear _InState.
        MonoSingleton<GSM>.Instance[GSM.GameState.Menu].EventEnter += OnMenuEnter;
        MonoSingleton<GSM>.Instance[GSM.GameState.Menu].EventGainedFocus += OnMenuEnter;
        MonoSingleton<GSM>.Instance[GSM.GameState.Menu].EventUpdate += OnMenuUpdate;
        MonoSingleton<GSM>.Instance[GSM.GameState.Menu].EventExit += OnMenuExit;
        MonoSingleton<GSM>.Instance[GSM.GameState.Menu].EventLostFocus += OnMenuExit;

        _IgnoreList = new HashSet<IntVector2>();
        _IgnoreList.Add(new IntVector2(0, 1));
        _IgnoreList.Add(new IntVector2(1, 1));
        _IgnoreList.Add(new IntVector2(2, 1));
        _IgnoreList.Add(new IntVector2(3, 1));
        _IgnoreList.Add(new IntVector2(0, 4));
        _IgnoreList.Add(new IntVector2(1, 4));
        _IgnoreList.Add(new IntVector2(2, 4));
        _IgnoreList.Add(new IntVector2(3, 4));

        _title_L.onClick += OnClickL;
        _title_Y.onClick += OnClickY;
        _title_N.onClick += OnClickN;
        _title_E.onClick += OnClickE;
    }

    private void Start() {
        _game_is_ready = false;
        StartCoroutine(InitGameDelay());
    }

    private IEnumerator InitGameDelay() {
        yield return new WaitForSeconds(_game_init_delay);
        _game_is_ready = true;
    }

    private void OnClickL(GameObject go) {
        _curr_code += "L";
        TestSecretCode();
    }

    private void OnClickY(GameObject go) {
        _curr_code += "Y";
        TestSecretCode();
    }

    private void OnClickN(GameObject go) {
        _curr_code += "N";
        TestSecretCode();
    }

    private void OnClickE(GameObject go) {
        _curr_code += "E";
        TestSecretCode();
    }

    /// <summary>
    /// Runs after each letter tap. Contains matches a code anywhere in the buffer, so stray taps
    /// before it do not matter. A grant fires only while the count is below the target, and it
    /// clears the buffer, so a later check in the same call sees an empty string.
    /// </summary>
    private void TestSecretCode() {
        if (_curr_code.Contains(_code_unlock_basic) && MonoSingleton<TryteManager>.Instance.GetTryteCount() < _max_code) {
            MonoSingleton<TryteManager>.Instance.AddTryte(_max_code);
            _curr_code = string.Empty;
        }
        if (_curr_code.Contains(_code_unlock_all) && MonoSingleton<TryteManager>.Instance.GetTryteCount() < TryteManager._max_count) {
            MonoSingleton<TryteManager>.Instance.AddTryte(TryteManager._max_count);
            _curr_code = string.Empty;
        }
        // Example: with 19 letters stored, a tap makes 20, both checks run on all 20, and then the
        // oldest letter is dropped, leaving 19.
        if (_curr_code.Length >= _max_code) {
            _curr_code = _curr_code.Remove(0, 1);
        }
    }

    /// <summary>
    /// Each press handler needs both an active menu and menu_ready, so taps made during the start
    /// delay or while another state is on top are ignored.
    /// </summary>
    private void OnBeginPressed() {
        if (_InState && menu_ready) {
            AnimateToStageSelect();
        }
    }

    private void OnAboutPressed() {
        if (_InState && menu_ready) {
            AnimateToAbout();
        }
    }

    private void OnDailyPressed() {
        if (_InState && menu_ready) {
            AnimateToDailySelect();
        }
    }

    private void OnPalettePressed() {
        if (_InState && menu_ready) {
            AnimateToPaletteSelect();
        }
    }

    private void OnTrytePressed() {
        if (_InState && menu_ready) {
            EnterTryte();
        }
    }

    /// <summary>
    /// Rebuilds the menu for the current tryte count. The tryte label appears at 1 tryte, daily at
    /// 2, about and palette at 5, and the tryte button at 50; mute appears on any boot but the
    /// first. Each shown widget adds its cells to _IgnoreList, and each hidden one removes them.
    /// </summary>
    private void OnMenuEnter() {
        _InState = true;

        if (_mute_mesh != null) {
            // A muted setting draws the icon at 0.3 alpha, otherwise at full alpha.
            _mute_mesh.alpha_override = MonoSingleton<PlayerPrefsManager>.Instance.IsMuted() ? 0.3f : 1f;
            _mute_mesh.MarkAsChanged();
        }

        if (MonoSingleton<TryteManager>.Instance.GetTryteCount() >= 50) {
            _button_tryte.SetActive(true);
            _IgnoreList.Add(new IntVector2(1, 7));
        }
        else {
            _button_tryte.SetActive(false);
            _IgnoreList.Remove(new IntVector2(1, 7));
        }
        if (!MonoSingleton<PlayerPrefsManager>.Instance.IsFirstBoot()) {
            _button_mute.SetActive(true);
            _IgnoreList.Add(new IntVector2(3, 7));
        }
        else {
            _button_mute.SetActive(false);
            _IgnoreList.Remove(new IntVector2(3, 7));
        }
        if (MonoSingleton<TryteManager>.Instance.GetTryteCount() >= 5) {
            _button_about.SetActive(true);
            _IgnoreList.Add(new IntVector2(2, 7));
        }
        else {
            _button_about.SetActive(false);
            _IgnoreList.Remove(new IntVector2(2, 7));
        }
        if (MonoSingleton<TryteManager>.Instance.GetTryteCount() >= 2) {
            _button_daily.SetActive(true);
            _IgnoreList.Add(new IntVector2(0, 5));
            _IgnoreList.Add(new IntVector2(1, 5));
            _IgnoreList.Add(new IntVector2(2, 5));
            _IgnoreList.Add(new IntVector2(3, 5));
        }
        else {
            _button_daily.SetActive(false);
            _IgnoreList.Remove(new IntVector2(0, 5));
            _IgnoreList.Remove(new IntVector2(1, 5));
            _IgnoreList.Remove(new IntVector2(2, 5));
            _IgnoreList.Remove(new IntVector2(3, 5));
        }
        if (MonoSingleton<TryteManager>.Instance.GetTryteCount() >= 5) {
            _button_palette.SetActive(true);
            _IgnoreList.Add(new IntVector2(0, 7));
        }
        else {
            _button_palette.SetActive(false);
            _IgnoreList.Remove(new IntVector2(0, 7));
        }
        if (MonoSingleton<TryteManager>.Instance.GetTryteCount() >= 1) {
            _label_tryte.gameObject.SetActive(true);
            _IgnoreList.Add(new IntVector2(1, 2));
            _IgnoreList.Add(new IntVector2(2, 2));
        }
        else {
            _label_tryte.gameObject.SetActive(false);
            _IgnoreList.Remove(new IntVector2(1, 2));
            _IgnoreList.Remove(new IntVector2(2, 2));
        }

        // The 4 by 8 grid size is set before the background cells are placed from _IgnoreList.
        MonoSingleton<StateGame>.Instance.SetGridSize(new IntVector2(4, 8));

        MonoSingleton<BackgroundView>.Instance.PlaceCells(_IgnoreList, BackgroundView.CellPadding.Both);
        MonoSingleton<GameView>.Instance.Animate(GameView.AnimateDir.None, false, null);
    }

    /// <summary>
    /// Lets OnMenuUpdate enable the button colliders only once, on the first update where
    /// menu_ready is true.
    /// </summary>
    private bool _first_time_menu_ready = true;

    private void OnMenuUpdate() {
        if (!menu_ready) {
            return;
        }
        if (_first_time_menu_ready) {
            _first_time_menu_ready = false;
            _btn_begin.collider.enabled = true;
            _btn_daily.collider.enabled = true;
            _btn_palette.collider.enabled = true;
            _btn_tryte.collider.enabled = true;
            _btn_about.collider.enabled = true;
            _btn_mute.collider.enabled = true;
        }
        // The Menu key opens About, still subject to the same guards and the 5 tryte check; Escape
        // quits the application.
        if (Input.GetKeyDown(KeyCode.Menu)) {
            OnAboutPressed();
        }
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Application.Quit();
        }
    }

    private void OnMenuExit() {
        _InState = false;
    }

    /// <summary>
    /// Public handler that flips the stored mute setting and redraws the icon with the same alpha
    /// rule as OnMenuEnter.
    /// </summary>
    public void OnMutePressed() {
        MonoSingleton<PlayerPrefsManager>.Instance.SetMuted(!MonoSingleton<PlayerPrefsManager>.Instance.IsMuted());

        if (_mute_mesh != null) {
            _mute_mesh.alpha_override = MonoSingleton<PlayerPrefsManager>.Instance.IsMuted() ? 0.3f : 1f;
            _mute_mesh.MarkAsChanged();
        }
    }

    /// <summary>
    /// Once _InState is cleared, later taps are dropped until the menu is entered again or regains
    /// focus. EnterStageSelect runs as the animation callback.
    /// </summary>
    private void AnimateToStageSelect() {
        if (!_InState) {
            return;
        }
        _InState = false;
        MonoSingleton<GameView>.Instance.Animate(GameView.AnimateDir.Left, true, EnterStageSelect);
    }

    /// <summary>
    /// After the slide, the view is placed at the world point for screen (2, 0, 0). On first boot,
    /// stage select is skipped and GSM goes straight to level one.
    /// </summary>
    private void EnterStageSelect() {
        Vector3 newPos = MonoSingleton<Grid>.Instance.ScreenToWorld(new Vector3(2, 0, 0));
        MonoSingleton<GameView>.Instance.SetPosition(newPos);
        if (MonoSingleton<PlayerPrefsManager>.Instance.IsFirstBoot()) {
            MonoSingleton<GSM>.Instance.GoFromMenuToLevelOne();
        }
        else {
            MonoSingleton<GSM>.Instance.PushState(GSM.GameState.StageSelect);
        }
    }

    private void AnimateToAbout() {
        if (!_InState) {
            return;
        }
        // The threshold is checked again here, so the Menu key cannot open About before the button
        // would be shown.
        if (MonoSingleton<TryteManager>.Instance.GetTryteCount() < 5) {
            return;
        }
        _InState = false;
        MonoSingleton<GameView>.Instance.Animate(GameView.AnimateDir.Down, true, EnterAbout);
    }

    private void EnterAbout() {
        Vector3 newPos = MonoSingleton<Grid>.Instance.ScreenToWorld(new Vector3(0, 2, 0));
        MonoSingleton<GameView>.Instance.SetPosition(newPos);
        MonoSingleton<GSM>.Instance.PushState(GSM.GameState.About);
    }

    private void AnimateToPaletteSelect() {
        if (!_InState) {
            return;
        }
        if (MonoSingleton<TryteManager>.Instance.GetTryteCount() < 5) {
            return;
        }
        _InState = false;
        MonoSingleton<GameView>.Instance.Animate(GameView.AnimateDir.Right, true, EnterPaletteSelect);
    }

    /// <summary>
    /// Follows the same pattern as EnterStageSelect, using screen (-2, 0, 0) and pushing
    /// PaletteSelect.
    /// </summary>
    private void EnterPaletteSelect() {
        Vector3 newPos = MonoSingleton<Grid>.Instance.ScreenToWorld(new Vector3(-2, 0, 0));
        MonoSingleton<GameView>.Instance.SetPosition(newPos);
        MonoSingleton<GSM>.Instance.PushState(GSM.GameState.PaletteSelect);
    }

    private void AnimateToDailySelect() {
        if (!_InState) {
            return;
        }
        if (MonoSingleton<TryteManager>.Instance.GetTryteCount() < 2) {
            return;
        }
        _InState = false;
        MonoSingleton<GameView>.Instance.Animate(GameView.AnimateDir.Up, true, EnterDailySelect);
    }

    private void EnterDailySelect() {
        Vector3 newPos = MonoSingleton<Grid>.Instance.ScreenToWorld(new Vector3(0, -2, 0));
        MonoSingleton<GameView>.Instance.SetPosition(newPos);
        MonoSingleton<GSM>.Instance.PushState(GSM.GameState.DailySelect);
    }

    /// <summary>
    /// Shows the tryte view directly instead of sliding. It is refused while that view is still
    /// animating out, and it needs 50 trytes, the same threshold as the tryte button.
    /// </summary>
    private void EnterTryte() {
        if (MonoSingleton<StateTryteView>.Instance.IsAnimatingOut) {
            return;
        }
        if (!_InState) {
            return;
        }
        if (MonoSingleton<TryteManager>.Instance.GetTryteCount() < 50) {
            return;
        }
        _InState = false;
        MonoSingleton<StateTryteView>.Instance.Show();
    }
}
