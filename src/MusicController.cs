/*
 * Plays music cues through AudioController. Init announces the audio at once if a controller is
 * assigned; otherwise a coroutine waits for the loading bar to fade, then instantiates the
 * AudioController prefab from Resources and raises EventLoadedAudio. While not in a game, GSM menu
 * updates play an ambient note at random intervals. Entering a game subscribes to level load,
 * which alternates CMajorModes between IONIAN and DORIAN, and to level end, which plays the end
 * theme and fades out "_scale" music. Every touched cell plays a note.
 */
using UnityEngine;
using System.Collections.Generic;

public class MusicController : MonoSingleton<MusicController> {
	
	/// <summary>
	/// Ambient gap is 6.5 s plus a random 0–3.5 s, so 6.5–10 s; _amb_time_var is also the level-end
	/// fade time.
	/// </summary>
	private const float _amb_min_time = 6.5f;
	private const float _amb_time_var = 3.5f;
	
	public AudioController audio_controller;
	private CMajorModes _CMajor;
	private string _glamour = "glamour";
	private string _menu_amb = "_menu_amb";
	private float _amb_timer = 0f;
	private bool _in_game = false;
	/// <summary>
	/// The first menu note plays after 1 s; after leaving a game, the next one waits 10 s.
	/// </summary>
	private float _next_amb_note = 1.0f;
	private Transform _this_transform;

	
	public static bool HasLoadedAudio { get; private set; }
	public event Delegates.VoidDelegate EventLoadedAudio;
	
	public override void Init() {
		
		if(audio_controller != null) {
			HasLoadedAudio = true;
			if(EventLoadedAudio != null)
				EventLoadedAudio();
		}
		
		StartCoroutine(LoadAudioDelay());
		
		_this_transform = this.transform;
		
		_CMajor = new CMajorModes();
		
		MonoSingleton<TargetManager>.Instance.EventCellTouched += OnCellTouched;
		MonoSingleton<GSM>.Instance[GSM.GameState.Menu].EventUpdate += OnMenuUpdate;
		MonoSingleton<GSM>.Instance[GSM.GameState.Menu].EventUnfocusedUpdate += OnMenuUnfocusedUpdate;
		MonoSingleton<GSM>.Instance[GSM.GameState.Game].EventEnter += OnGameEnter;
		MonoSingleton<GSM>.Instance[GSM.GameState.Game].EventExit += OnGameExit;
		
	}
	
	/// <summary>
	/// Waits one frame and stops if audio has already loaded. Otherwise it polls until loadScene is
	/// absent or its bar has faded, giving up after 20 s of frame time, then loads the audio either
	/// way.
	/// </summary>
	private System.Collections.IEnumerator LoadAudioDelay() {
		yield return new WaitForEndOfFrame();
		if(HasLoadedAudio) yield break;
		
		float timer = 0f;
		bool ready = !loadScene.Exists || loadScene.Exists && loadScene.Instance.loading_bar_faded_out;
		while(!ready && timer < 20f) {
			ready = !loadScene.Exists || loadScene.Exists && loadScene.Instance.loading_bar_faded_out;
			timer += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		
		if(audio_controller == null) {
			
			Debug.Log("Loading Audio " + Time.time.ToString("F2"));
		
			GameObject audio_go = GameObject.Instantiate(Resources.Load<GameObject>("AudioController"));
			if(audio_go != null) {
				audio_go.transform.parent = this.transform;
				audio_controller = audio_go.GetComponent<AudioController>();
			}
		}
		
		if(audio_controller != null) {
			HasLoadedAudio = true;
			if(EventLoadedAudio != null)
				EventLoadedAudio();
		}
		
	}
	
	private void OnMenuUpdate() {
		UpdateMenuAmb();
	}
	private void OnMenuUnfocusedUpdate() {
		UpdateMenuAmb();
	}
	private void OnGameEnter() {
		_in_game = true;
		MonoSingleton<StateGame>.Instance.EventLevelLoaded += OnLevelLoaded;
		MonoSingleton<StateGame>.Instance.GetState(StateGame.GameStage.EndingLevel).EventEnter += OnLevelComplete;
	}
	/// <summary>
	/// Resets the timer so that menu ambience resumes 10 s after leaving the game.
	/// </summary>
	private void OnGameExit() {
		_in_game = false;
		_next_amb_note = 10f;
		_amb_timer = 0f;
		
		MonoSingleton<StateGame>.Instance.EventLevelLoaded -= OnLevelLoaded;
		MonoSingleton<StateGame>.Instance.GetState(StateGame.GameStage.EndingLevel).EventEnter -= OnLevelComplete;
	}
	
	private void UpdateMenuAmb() {
		if(_in_game) return;
		
		_amb_timer += Time.deltaTime;
		if(_amb_timer >= _next_amb_note) {
			PlayMenuAmbNote();
			_amb_timer = 0f;
			// For example, Random.Range returning 2.0 gives an 8.5 s wait before the next note.
			_next_amb_note = _amb_min_time + Random.Range(0f, _amb_time_var);
		}
	}

	public void PlayNote(bool lowpass = false) {
		_CMajor.PlayNote(lowpass);
	}
	
	private bool _use_dorian = false;
	private void OnLevelLoaded() {
		// Levels alternate between modes. The first level gets IONIAN because _use_dorian starts false.
		if(_use_dorian) {
			_CMajor.SetMode(_CMajor.DORIAN);
		} else { 
			_CMajor.SetMode(_CMajor.IONIAN);
		}
		_use_dorian = !_use_dorian;
	}
	
	private void OnLevelComplete() {
		// play end theme
		if(HasLoadedAudio) {
			AudioController.Play(_glamour, _this_transform);
			// fade opurt all main musics
			AudioObject[] other_musics = AudioController.GetPlayingAudioObjectsInCategory("_scale", false);
			for(int i = 0; i < other_musics.Length; i++) {
				// Fades every playing "_scale" object over 3.5 s while the end theme starts.
				other_musics[i].FadeOut(MusicController._amb_time_var);
			}
		}
	}
	
	public void PlayMenuAmbNote() {
		if(HasLoadedAudio) {
			AudioController.Play(_menu_amb, _this_transform);	
		}
	}
	
	private void Update() {
	}
	
	private void OnCellTouched() {
		_CMajor.PlayNote(false);
	}
}
