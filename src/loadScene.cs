/*
 * Splash and loading screen. One second after start it loads sceneToLoad additively while a
 * loading bar eases forward, then waits for music audio for up to 20 seconds. After that it plays
 * a chained intro: background and icon tween to palette colours, and a cell appears at a random
 * grid spot while the icon fades. The cell moves to the centre, rotates and stretches into a
 * vertical strip, then split strip and background halves slide apart to reveal the loaded scene.
 * Each step starts from the previous tween's completion callback, and the object destroys itself
 * at the end.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class loadScene : MonoSingleton<loadScene> {
	public UIMeshSplash sprite_bg;
	public UISprite sprite_icon;
	public UIMeshSplash sprite_cell;

	public UIMeshSplash sprite_cell_half_0;
	public UIMeshSplash sprite_cell_half_1;
	public UIMeshSplash sprite_bg_half_0;
	public UIMeshSplash sprite_bg_half_1;

	public UIPanel panel_loading_bar;
	public UIMeshSplash2 loading_bar_bg;
	public UIMeshSplash2 loading_bar;
	
	float _loading_bar_val;
	/// <summary>
	/// Bar scale_x when the fill value reaches 1.
	/// </summary>
	const float LOADBAR_GOAL = 6f;

	public string sceneToLoad = string.Empty;
	public Color splash_pos_colour = Color.white;
	public Color splash_bg_colour = Color.black;
	
	/// <summary>
	/// Used as the wait before loading starts, the pause after loading, and the delay on the bar
	/// fade-out and colour tweens.
	/// </summary>
	const float _UI_anim_delay = 1f;
	const float _UI_anim_delay2 = 0f;
	const float _UI_anim_delay_colour = 1f;
	const float _time_tween_colour = 1.5f;
	const float _time_tween_alpha = 1f;
	const float _time_tween_cell_pos = 0.75f;
	const float _time_tween_half_pos = 1.5f;
	
	/// <summary>
	/// Counts up to one second, then is set to -20 so Update will not reach the threshold again for
	/// about 21 seconds.
	/// </summary>
	float _timer;
	bool is_loading;
	public bool load_complete;
	
	/// <summary>
	/// Set one second after the scene finishes loading, before the bar fade-out tween starts.
	/// </summary>
	public bool loading_bar_faded_out;
	
	AsyncOperation _AsyncLoad;
	
	/// <summary>
	/// Real seconds from the coroutine's start to the end of the async load, including its two
	/// frame waits.
	/// </summary>
	static public float debug_load_time = 0;
	
	/// <summary>
	/// All split pieces are enabled but transparent; OnCellTweenScaleComplete makes the halves
	/// visible later.
	/// </summary>
	public override void Init () {
		// Set debug colours
		splash_bg_colour = Color.black;
		loading_bar_bg.custom_colour = Color.black;
		sprite_cell.enabled = true;
		sprite_cell_half_0.enabled = true;
		sprite_cell_half_1.enabled = true;
		sprite_bg_half_0.enabled = true;
		sprite_bg_half_1.enabled = true;
		
		
		sprite_bg.custom_colour = splash_bg_colour;
		sprite_icon.color = splash_pos_colour;
		sprite_cell.alpha = 0f;
		sprite_cell_half_0.alpha = 0f;
		sprite_cell_half_1.alpha = 0f;
		sprite_bg_half_0.alpha = 0f;
		sprite_bg_half_1.alpha = 0f;
	}
	
	void Start() {
		_timer = 0f;
		
		HOTween.Init(true, true, true);
		HOTween.EnableOverwriteManager(false);
	}
	
	void Update() {
		if(load_complete) return;
		
		_timer += Time.deltaTime;
		
		// Loading starts once a second has passed.
		if(_timer >= _UI_anim_delay) {
			StartLoadingScene();
			_timer = -20;
		}
		
		if(is_loading) {
			// Delta is capped at 0.07 seconds so a long frame cannot jump the bar.
			float fDeltaTime = Mathf.Min(Time.deltaTime, 0.07f);
			float target = _AsyncLoad.progress;
			// Progress is doubled, so a progress of 0.5 already targets a full bar. The bar closes
			// half the remaining gap per second plus a constant 0.05 per second. Example: value
			// 0.2, progress 0.3, delta 0.02 gives 0.2 + 0.4*0.02*0.5 + 0.001 = 0.205, a scale_x of
			// 1.23.
			target *= 2;
			if(_loading_bar_val < target) {
				_loading_bar_val += Mathf.Abs(target - _loading_bar_val)*fDeltaTime*0.5f;
			}

			_loading_bar_val += 0.05f*fDeltaTime;
			_loading_bar_val = Mathf.Clamp01(_loading_bar_val);
			// The mesh is rebuilt only when the width actually changes, which stops once the value
			// is clamped at 1.
			if(loading_bar.scale_x != _loading_bar_val*LOADBAR_GOAL) {
				loading_bar.scale_x = _loading_bar_val*LOADBAR_GOAL;
				loading_bar.MarkAsChanged();
			}
		}
	}
	
	void FadeInLoadingBar() {
		TweenParms tParams = new TweenParms();
		tParams.NewProp("alpha", 1f);
		HOTween.To(panel_loading_bar, 0.5f, tParams);
	}
	
	/// <summary>
	/// The bar pieces vanish at once; the panel alpha fades only after a one-second delay.
	/// </summary>
	void FadeOutLoadingBar() {
		loading_bar_bg.enabled = false;
		loading_bar.enabled = false;
		
		TweenParms tParams = new TweenParms();
		tParams.NewProp("alpha", 0f);
		tParams.Delay(_UI_anim_delay);
		
		HOTween.To(panel_loading_bar, 0.5f, tParams);
	}
	
	void StartLoadingScene() {
		if(is_loading) return;
		
		StartCoroutine(LoadSceneAsync());
	}
	
	IEnumerator LoadSceneAsync() {
		float load_start_time = Time.realtimeSinceStartup;
		
		if(is_loading) {
			yield break;
		}
		
		yield return new WaitForEndOfFrame();
		
		Debug.Log("Started loading " + Time.time.ToString("F2"));
		
		FadeInLoadingBar();
		
		yield return new WaitForEndOfFrame();
		
		// is_loading turns true only after two frame waits, while the -20 timer reset keeps Update
		// from starting a second load in that window.
		is_loading = true;
		_AsyncLoad = Application.LoadLevelAdditiveAsync(sceneToLoad);
		yield return _AsyncLoad;
		
		debug_load_time = Time.realtimeSinceStartup - load_start_time;
		Debug.Log("Loading done " + Time.time.ToString("F2"));
		
		// Give the player the loading bar
		yield return new WaitForSeconds(_UI_anim_delay);
		loading_bar_faded_out = true;
		yield return new WaitForEndOfFrame();
		
		float timer = 0f;
		// Ready when no MusicController exists or its audio has loaded; the check is polled each
		// frame for at most 20 seconds of game time, then the intro starts anyway.
		bool ready = (!MonoSingleton<MusicController>.Exists || (MonoSingleton<MusicController>.Exists && MusicController.HasLoadedAudio));
		while(!ready && timer < 20f) {
			ready = (!MonoSingleton<MusicController>.Exists || (MonoSingleton<MusicController>.Exists && MusicController.HasLoadedAudio));
			timer += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		
		Debug.Log("AudioLoaded, starting tween");
		
		yield return new WaitForEndOfFrame();
		
		StartUIAnim();
	}
	
	/// <summary>
	/// The bar fades while the background and icon tween to palette colours after a one-second
	/// delay; the icon tween's completion drives the next step.
	/// </summary>
	void StartUIAnim() {
		FadeOutLoadingBar();
		
		TweenParms tParams = new TweenParms();
		tParams.NewProp("custom_colour", MonoSingleton<GameView>.Instance.currentPalette.GetBackgroundColour());
		tParams.OnUpdate(OnUITweenUpdate);
		tParams.Delay(_UI_anim_delay);
		HOTween.To(sprite_bg, _time_tween_colour, tParams);
		
		tParams = new TweenParms();
		tParams.NewProp("color", MonoSingleton<GameView>.Instance.currentPalette.GetPositiveColour());
		tParams.OnComplete(OnFirstColourTweenComplete);
		tParams.Delay(_UI_anim_delay);
		HOTween.To(sprite_icon, _time_tween_colour, tParams);
	}
	
	void OnUITweenUpdate() {
		sprite_bg.MarkAsChanged();
	}
	
	void OnFirstColourTweenComplete() {
		sprite_cell.custom_colour = MonoSingleton<GameView>.Instance.currentPalette.GetPositiveColour();
		sprite_cell.alpha = 0f;
		Vector3 cell_center = new Vector3(-75, 25, 0);
		// Random.Range with ints excludes the maximum, so the cell lands on a 4 by 3 grid spaced
		// 50 apart: offsets (2, 1) put it at (25, -25, 0).
		int cell_offset_x = Random.Range(0, 4);
		int cell_offset_y = Random.Range(0, 3);
		sprite_cell.transform.localPosition = cell_center + new Vector3(cell_offset_x*50, cell_offset_y*-50, 0);
		
		TweenParms tParams = new TweenParms();
		tParams.Delay(_UI_anim_delay2);
		tParams.NewProp("alpha", 1f);
		HOTween.To(sprite_cell, _time_tween_alpha, tParams);
		
		tParams = new TweenParms();
		tParams.Delay(_UI_anim_delay2);
		tParams.NewProp("alpha", 0f);
		tParams.OnComplete(OnIconFadeOut);
		HOTween.To(sprite_icon, _time_tween_alpha, tParams);
	}
	
	void OnIconFadeOut() {
		// Move the cell to the center then stretch it to size
		TweenParms tParams = new TweenParms();
		tParams.NewProp("localPosition", Vector3.zero);
		tParams.Ease(EaseType.EaseInOutQuad);
		HOTween.To(sprite_cell.transform, _time_tween_cell_pos, tParams);
		
		tParams = new TweenParms();
		// The rotation tween is relative, adding -45 degrees about z to the current rotation.
		tParams.NewProp("localRotation", new Vector3(0, 0, -45), true);
		tParams.OnComplete(OnCellTweenPosComplete);
		tParams.Ease(EaseType.EaseInOutQuad);
		HOTween.To(sprite_cell.transform, _time_tween_cell_pos, tParams);
	}
	
	void OnCellTweenPosComplete() {
		// Stretches the cell into a strip 11 wide and 10 pixels taller than the screen.
		Vector2 scale_vec = sprite_cell.scale_vec;
		scale_vec.y = Screen.height + 10;
		scale_vec.x = 11f;
		TweenParms tParams = new TweenParms();
		tParams.Delay(_UI_anim_delay2);
		tParams.NewProp("scale_vec", scale_vec);
		tParams.Ease(EaseType.EaseInOutQuad);
		tParams.OnUpdate(OnCellTweenUpdate);
		tParams.OnComplete(OnCellTweenScaleComplete);
		HOTween.To(sprite_cell, _time_tween_cell_pos, tParams);
	}
	
	void OnCellTweenUpdate() {
		sprite_cell.MarkAsChanged();
	}
	
	/// <summary>
	/// Swaps the strip and background for matching half pieces in the same colours and places, so
	/// the screen looks unchanged. All four pieces then slide outward by a screen width plus 10,
	/// parting the view to reveal the loaded scene.
	/// </summary>
	void OnCellTweenScaleComplete() {
		sprite_cell_half_0.custom_colour = MonoSingleton<GameView>.Instance.currentPalette.GetPositiveColour();
		sprite_cell_half_1.custom_colour = MonoSingleton<GameView>.Instance.currentPalette.GetPositiveColour();
		sprite_cell_half_0.alpha = 1f;
		sprite_cell_half_1.alpha = 1f;
		
		sprite_cell_half_0.scale_vec.y = Screen.height + 10;
		sprite_cell_half_1.scale_vec.y = Screen.height + 10;
		sprite_cell_half_0.MarkAsChanged();
		sprite_cell_half_1.MarkAsChanged();
		sprite_cell.alpha = 0f;
		
		sprite_bg_half_0.custom_colour = sprite_bg.custom_colour;
		sprite_bg_half_1.custom_colour = sprite_bg.custom_colour;
		sprite_bg_half_0.alpha = 1f;
		sprite_bg_half_1.alpha = 1f;
		
		sprite_bg_half_0.scale_vec = new Vector2(Screen.width, Screen.height + 10);
		sprite_bg_half_1.scale_vec = new Vector2(Screen.width, Screen.height + 10);
		sprite_bg_half_0.transform.localPosition = new Vector3(-Screen.width*0.5f, 0, 5);
		sprite_bg_half_1.transform.localPosition = new Vector3(Screen.width*0.5f, 0, 5);
		sprite_bg_half_0.MarkAsChanged();
		sprite_bg_half_1.MarkAsChanged();
		sprite_bg.alpha = 0f;
		
		TweenParms tParams = new TweenParms();
		tParams.NewProp("localPosition", sprite_bg_half_0.transform.localPosition + new Vector3(-Screen.width - 10, 0, 0));
		tParams.Delay(_UI_anim_delay2);
		tParams.Ease(EaseType.EaseInOutQuad);
		HOTween.To(sprite_bg_half_0.transform, _time_tween_half_pos, tParams);
		
		tParams = new TweenParms();
		tParams.NewProp("localPosition", sprite_bg_half_1.transform.localPosition + new Vector3(Screen.width + 10, 0, 0));
		tParams.Delay(_UI_anim_delay2);
		tParams.Ease(EaseType.EaseInOutQuad);
		HOTween.To(sprite_bg_half_1.transform, _time_tween_half_pos, tParams);
		
		tParams = new TweenParms();
		tParams.NewProp("localPosition", new Vector3(-Screen.width - 10, 0, 0));
		tParams.Delay(_UI_anim_delay2);
		tParams.Ease(EaseType.EaseInOutQuad);
		HOTween.To(sprite_cell_half_0.transform, _time_tween_half_pos, tParams);
		
		tParams = new TweenParms();
		tParams.NewProp("localPosition", new Vector3(Screen.width + 10, 0, 0));
		tParams.Delay(_UI_anim_delay2);
		tParams.Ease(EaseType.EaseInOutQuad);
		// All four slides share duration and delay, so only the last one signals completion.
		tParams.OnComplete(OnUIAnimCompete);
		HOTween.To(sprite_cell_half_1.transform, _time_tween_half_pos, tParams);
	}
	
	void OnUIAnimCompete() {
		StartCoroutine(FinishDelay());
	}
	
	bool _is_playing_finish_delay;
	IEnumerator FinishDelay() {
		// The flag ensures the finish runs once even if it is started twice.
		if(_is_playing_finish_delay) yield break;
		_is_playing_finish_delay = true;
		
		yield return new WaitForEndOfFrame();
		
		Debug.Log("UIAnim Complete");
		
		is_loading = false;
		// load_complete stops Update before the splash object is destroyed.
		load_complete = true;
		Destroy(gameObject);
	}
}
