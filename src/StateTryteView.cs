/*
 * Drives the TryteView screen. Show slides two half-backgrounds in from the screen edges, tints
 * them to the splash colour, and only then pushes the TryteView state onto GSM. Entering or
 * regaining focus runs a coroutine that fades a full-screen splash away to reveal the UI and
 * selects the first clue tryte. Hide, reached through OnReturnPressed, runs the reverse chain: the
 * splash fades back in, the halves are retinted, the UI is disabled, the state is popped and the
 * halves slide off screen. Each step starts from the previous tween's completion callback, and
 * _InState gates input and Hide.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class StateTryteView : MonoSingleton<StateTryteView> {

	public GameObject _btn_back;
	public UIPanel[] panels;
	public UIMeshSplash sprite_bg_half_0;
	public UIMeshSplash sprite_bg_half_1;
	public UIMeshSplash sprite_bg_full;
	public UIScrollView scroll_view;
	
	public UIPanel panel_ui;
	public UILabel selected_label;
	
	public event Delegates.VoidDelegate EventSelectedTryteChanged;

	/// <summary>
	/// Fade and alpha-out times are a quarter of the base time, 0.25 seconds.
	/// </summary>
	public const float _anim_base_time = 1f;
	public const float _anim_fade_time = _anim_base_time/4f;
	public const float _anim_alpha_out = _anim_base_time/4f;
	const float _time_tween_half_pos = 1.5f;
	const float _time_tween_colour = 1f;
	const float _time_tween_panel_alpha = 0.5f;

	/// <summary>
	/// True from state entry or regained focus until exit, lost focus or the start of Hide; Escape
	/// handling and Hide do nothing while it is false.
	/// </summary>
	bool _InState;

	/// <summary>
	/// True from the start of Hide until OnHideComplete finishes the whole outro chain.
	/// </summary>
	public bool IsAnimatingOut{private set; get;}
	
	[HideInInspector]
	public int _selected_tryte = -1;
	
	public override void Init() {
		// Register delegates
		MonoSingleton<GSM>.Instance[GSM.GameState.TryteView].EventEnter += OnTryteEnter;
		// Gained focus and exit/lost focus share handlers, so returning to this state after
		// another is popped replays the intro.
		MonoSingleton<GSM>.Instance[GSM.GameState.TryteView].EventGainedFocus += OnTryteEnter;
		MonoSingleton<GSM>.Instance[GSM.GameState.TryteView].EventUpdate += OnTryteUpdate;
		MonoSingleton<GSM>.Instance[GSM.GameState.TryteView].EventExit += OnTryteExit;
		MonoSingleton<GSM>.Instance[GSM.GameState.TryteView].EventLostFocus += OnTryteExit;
		
		panel_ui.enabled = false;
		panel_ui.alpha = 0f;
		
		for(int i = 0; i < panels.Length; i++) {
			panels[i].enabled = false;
		}
		
		scroll_view.enabled = false;
		
		sprite_bg_full.enabled = false;
		sprite_bg_full.alpha = 0f;
		// The full splash is 1.5 times the screen in each axis, e.g. 1920x1080 becomes 2880x1620.
		sprite_bg_full.scale_vec = new Vector2(Screen.width * _time_tween_half_pos, Screen.height * _time_tween_half_pos);
		sprite_bg_full.transform.localPosition = new Vector3(0, 0, -100);
		sprite_bg_full.depth = 999;
		sprite_bg_full.MarkAsChanged();
		
		sprite_bg_half_0.enabled = false;
		sprite_bg_half_1.enabled = false;
		sprite_bg_half_0.alpha = 0f;
		sprite_bg_half_1.alpha = 0f;
		sprite_bg_half_0.scale_vec = new Vector2(Screen.width, Screen.height + 10);
		sprite_bg_half_1.scale_vec = new Vector2(Screen.width, Screen.height + 10);
		// Halves are one screen wide and 10 pixels taller than the screen, parked a full width
		// left and right so Show can slide them in to plus or minus half a width.
		sprite_bg_half_0.transform.localPosition = new Vector3(-Screen.width, 0, 5);
		sprite_bg_half_1.transform.localPosition = new Vector3(Screen.width, 0, 5);
		sprite_bg_half_0.MarkAsChanged();
		sprite_bg_half_1.MarkAsChanged();
	}
	
	void OnTryteEnter() {
		_InState = true;
		
		StartCoroutine(WaitAndSelectFirst());
	}
	
	void OnSpriteBGUpdate() {
		sprite_bg_full.MarkAsChanged();
	}
	
	/// <summary>
	/// Starts with the full splash opaque in the splash colour, shows the UI panel underneath, then
	/// tweens the splash alpha to 0 over one second; the first clue tryte is selected two frames
	/// after the tween starts.
	/// </summary>
	IEnumerator WaitAndSelectFirst(){
		sprite_bg_full.enabled = true;
		sprite_bg_full.alpha = 1f;
		sprite_bg_full.custom_colour = MonoSingleton<GameView>.Instance.splash_bg;
		sprite_bg_full.MarkAsChanged();
		
		Color color_to = MonoSingleton<GameView>.Instance.splash_bg;
		color_to.a = 0f;
		
		panel_ui.enabled = true;
		panel_ui.alpha = 0f;
		
		yield return new WaitForEndOfFrame();
		
		panel_ui.alpha = 1f;
		
		yield return new WaitForEndOfFrame();
		
		TweenParms tParams = new TweenParms();
		tParams.NewProp("custom_colour", color_to);
		tParams.Ease(EaseType.EaseInOutQuad);
		// The mesh only redraws with the tweened colour when marked changed, so every tween step
		// marks it.
		tParams.OnUpdate(OnSpriteBGUpdate);
		HOTween.To(sprite_bg_full, _anim_base_time, tParams);
		
		yield return new WaitForEndOfFrame();
		
		yield return new WaitForEndOfFrame();
		
		SetSelectedTryte(MonoSingleton<TryteManager>.Instance.GetTryteClueID(0));
	}
	
	void OnTryteUpdate() {
		if(!_InState) return;
		if(Input.GetKeyDown(KeyCode.Escape)) {
			// Forwards Escape to the back button as if it were clicked.
			_btn_back.SendMessage("OnClick");
		}
	}
	
	void OnTryteExit() {
		_InState = false;
	}
	
	public void SetSelectedTryte(int tryte_id) {
		_selected_tryte = tryte_id;
		// Listeners run before the label shows the new name.
		if(EventSelectedTryteChanged != null) EventSelectedTryteChanged();
		selected_label.text = GetTryteName(tryte_id);
	}
	
	/// <summary>
	/// Returns a prefix plus a 1-based number padded to three digits. Tryte 4 with no special id
	/// gives "A005"; tryte 41 with a special id below kCellSmall gives "Z042"; special ids of 15 or
	/// more keep "A", and numbers from 100 up are not padded.
	/// </summary>
	public string GetTryteName(int tryte_id) {
		TryteCodeObject code_object = MonoSingleton<TryteManager>.Instance.code._codes[tryte_id];
		bool special = code_object._special_id >= 0;
		string number = string.Empty;
		// The array lookup above uses the 0-based id; the displayed number is 1-based.
		tryte_id++;
		string prefix = "A";
		if(special) {
			if(code_object._special_id < (int)TryteManager.TryteBits.kCellSmall) {
				prefix = "Z";
			} else if(code_object._special_id < (int)TryteManager.TryteBits.kBitSmall) {
				prefix = "X";
			} else if(code_object._special_id < 15) {
				prefix = "Y";
			}
		}
		number = tryte_id.ToString();
		if(tryte_id < 100) {
			number = "0" + number;
			if(tryte_id < 10) {
				number = "0" + number;
			}
		}
		return prefix + number;
	}
	
	public void OnReturnPressed() {
		if(!_InState) return;
		Hide();
	}
	
	/// <summary>
	/// Both halves slide for 1.5 seconds to meet at the centre; only the second tween carries the
	/// completion callback, since both share the same duration.
	/// </summary>
	public void Show() {
		
		for(int i = 0; i < panels.Length; i++) {
			panels[i].enabled = true;
		}
		scroll_view.enabled = true;
		
		sprite_bg_half_0.enabled = true;
		sprite_bg_half_1.enabled = true;
		sprite_bg_half_0.alpha = 1f;
		sprite_bg_half_1.alpha = 1f;
		sprite_bg_half_0.custom_colour = MonoSingleton<GameView>.Instance.currentPalette.GetPositiveColour();
		sprite_bg_half_1.custom_colour = MonoSingleton<GameView>.Instance.currentPalette.GetPositiveColour();
		sprite_bg_half_0.MarkAsChanged();
		sprite_bg_half_1.MarkAsChanged();
		
		TweenParms tParams = new TweenParms();
		tParams.NewProp("localPosition", new Vector3(-Screen.width * 0.5f, 0, 5));
		tParams.Ease(EaseType.EaseInOutQuad);
		HOTween.To(sprite_bg_half_0.transform, _time_tween_half_pos, tParams);
		
		tParams = new TweenParms();
		tParams.NewProp("localPosition", new Vector3(Screen.width * 0.5f, 0, 5));
		tParams.Ease(EaseType.EaseInOutQuad);
		tParams.OnComplete(OnShowHalfAnimComplete);
		HOTween.To(sprite_bg_half_1.transform, _time_tween_half_pos, tParams);
	}
	
	/// <summary>
	/// Tints both halves from the palette's positive colour to the splash colour; only half_1's
	/// tween has callbacks, and its update marks both halves changed.
	/// </summary>
	void OnShowHalfAnimComplete() {
		TweenParms tParams_colour = new TweenParms();
		tParams_colour.NewProp("custom_colour", MonoSingleton<GameView>.Instance.splash_bg);
		tParams_colour.Ease(EaseType.EaseInOutQuad);
		HOTween.To(sprite_bg_half_0, _time_tween_colour, tParams_colour);
		
		tParams_colour = new TweenParms();
		tParams_colour.NewProp("custom_colour", MonoSingleton<GameView>.Instance.splash_bg);
		tParams_colour.Ease(EaseType.EaseInOutQuad);
		tParams_colour.OnUpdate(OnMeshColourTweenUpdate);
		tParams_colour.OnComplete(OnShowComplete);
		HOTween.To(sprite_bg_half_1, _time_tween_colour, tParams_colour);
	}
	
	void OnMeshColourTweenUpdate() {
		sprite_bg_half_0.MarkAsChanged();
		sprite_bg_half_1.MarkAsChanged();
	}
	
	void OnShowComplete() {
		MonoSingleton<GSM>.Instance.PushState(GSM.GameState.TryteView);
	}
	
	/// <summary>
	/// _InState is cleared first, so further return presses during the outro are ignored.
	/// </summary>
	void Hide() {
		if(!_InState) return;
		_InState = false;
		IsAnimatingOut = true;
		
		sprite_bg_full.custom_colour = MonoSingleton<GameView>.Instance.splash_bg;
		// Starting from the splash colour at zero alpha and tweening to the opaque splash colour
		// fades the full splash back in over the UI.
		sprite_bg_full.custom_colour.a = 0f;
		sprite_bg_full.MarkAsChanged();
		
		TweenParms tParams = new TweenParms();
		tParams.NewProp("custom_colour", MonoSingleton<GameView>.Instance.splash_bg);
		tParams.Ease(EaseType.EaseInOutQuad);
		tParams.OnUpdate(OnSpriteBGUpdate);
		tParams.OnComplete(OnSpriteBGFadeOutComplete);
		HOTween.To(sprite_bg_full, _anim_base_time, tParams);
	}
	
	/// <summary>
	/// With the UI covered, the panel and full splash are turned off and the halves are tinted back
	/// to the positive colour.
	/// </summary>
	void OnSpriteBGFadeOutComplete() {
		panel_ui.enabled = false;
		panel_ui.alpha = 0f;
		
		sprite_bg_full.enabled = false;
		
		TweenParms tParams_colour = new TweenParms();
		tParams_colour.NewProp("custom_colour", MonoSingleton<GameView>.Instance.currentPalette.GetPositiveColour());
		tParams_colour.Ease(EaseType.EaseInOutQuad);
		HOTween.To(sprite_bg_half_0, _time_tween_colour, tParams_colour);
		
		tParams_colour = new TweenParms();
		tParams_colour.NewProp("custom_colour", MonoSingleton<GameView>.Instance.currentPalette.GetPositiveColour());
		tParams_colour.Ease(EaseType.EaseInOutQuad);
		tParams_colour.OnUpdate(OnMeshColourTweenUpdate);
		tParams_colour.OnComplete(OnHideColourTweenComplete);
		HOTween.To(sprite_bg_half_1, _time_tween_colour, tParams_colour);
	}
	
	void OnHideColourTweenComplete() {
		sprite_bg_full.enabled = false;
		panel_ui.alpha = 0f;
		panel_ui.enabled = false;
		
		// The state is popped before the halves slide back to their off-screen parking spots from
		// Init.
		MonoSingleton<GSM>.Instance.PopState();
		
		TweenParms tParams = new TweenParms();
		tParams.NewProp("localPosition", new Vector3(-Screen.width, 0, 5));
		tParams.Ease(EaseType.EaseInOutQuad);
		HOTween.To(sprite_bg_half_0.transform, _time_tween_half_pos, tParams);
		
		tParams = new TweenParms();
		tParams.NewProp("localPosition", new Vector3(Screen.width, 0, 5));
		tParams.Ease(EaseType.EaseInOutQuad);
		tParams.OnComplete(OnHideComplete);
		HOTween.To(sprite_bg_half_1.transform, _time_tween_half_pos, tParams);
	}
	
	/// <summary>
	/// Returns every element to the disabled state Init left it in, so Show can run again.
	/// </summary>
	void OnHideComplete() {
		IsAnimatingOut = false;
		_InState = false;
		
		for(int i = 0; i < panels.Length; i++) {
			panels[i].enabled = false;
		}
		scroll_view.enabled = false;
		
		sprite_bg_half_0.enabled = false;
		sprite_bg_half_1.enabled = false;
	}
}
