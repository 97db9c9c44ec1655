/*
 * Runs the daily-stage mode and Mixpanel analytics. Init builds the server URLs and subscribes to
 * the DailySelect state and UI-animation events. Entering that state resets daily progress on a
 * new day. The next animation completion starts GenerateLevels, which refreshes the theme list
 * from the server and builds one to three seeded stages, raising progress events as it goes.
 * Analytics starts only after a server reply enables it, events queue until then, and the first
 * logged error is sent as an event.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;

public class OnlineManager : MonoSingleton<OnlineManager> {
	
	/// <summary>
	/// Upper bound on daily stages; counts from ThemeManager and from the server are both clamped
	/// to 1..MAX_DAILY_STAGES.
	/// </summary>
	public const int MAX_DAILY_STAGES = 3;

	// new review urls
	public const string _ReviewURLiOS = "http://www.game-site.example/review-ios/";
	public const string _ReviewURLAndroidGoogle = "http://www.game-site.example/review-android-google/";

	// how you store the date
	private const string _DateFormat = "ddMMyyyy";
	private const string _key_date = "lyne_date";

	// urls
	public const string _default_domain = "http://stage-server.example/";
	public const string _local_host = "http://127.0.0.1:8000/";

	/// <summary>
	/// Each path is appended to the chosen domain in Init.
	/// </summary>
	private const string _stageNum_path = "flo/num-stages/";
	private const string _theme_version_path = "flo/themelist-version/";
	private const string _theme_data_path = "flo/themelist-data/";
	private const string _theme_post_path = "flo/themelist-upload/";
	private const string _mixpanel_token_path = "flo/mixpanel-token/";

	// return defines
	private const string _success_code = "lyne_success";
	private const int _default_number_of_stages = 1;

	// Mixpanel stuff
	private const string _mixpanel_token = "YOUR_MIXPANEL_TOKEN";
	/// <summary>
	/// PlayerPrefs key for the server-issued unique token, later used as the Mixpanel distinct ID.
	/// </summary>
	private const string _key_unique_token = "vecflo_token";
	private bool _mixpanel_enabled = false; 
	private bool _mixpanel_started = false;
	private bool _is_updating_mixpanel = false;
	/// <summary>
	/// Set by LogCallback after the first reported error and not cleared in this class, so later
	/// errors are dropped.
	/// </summary>
	private bool has_sent_an_error = false;  // a little hack to limit the amount of same error messages
					// only really time we should get an error is in the editor with coroutine bugs etc..

	public class MixpanelEvent {
		public string name = String.Empty;
		public Dictionary<string, object> properties;
	}

	// locals
	public bool useLocalHost = false;
	public bool debug_log = false;

	/// <summary>
	/// Set as soon as generation starts, not when it finishes, so repeated animation callbacks
	/// don't start it twice; cleared on a new day.
	/// </summary>
	private bool _has_generated_levels = false;
	/// <summary>
	/// Held for a whole GenerateLevels run; a second run waits until it clears.
	/// </summary>
	private bool _is_generating_levels = false;

	private string _domain = String.Empty;
	private string _stageNum_URL = String.Empty;
	private string _theme_version_URL = String.Empty;
	private string _theme_data_URL = String.Empty;
	private string _theme_post_URL = String.Empty;
	private string _mixpanel_token_URL = String.Empty;

	private int _number_of_stages = _default_number_of_stages;
	private GameProgression _daily_progression;
	private int _generation_progress = 0;
	private int _generation_progress_total = StateGame.MAX_STAGE_LEVEL;

	private string _unique_token = String.Empty;

	private bool _in_state_daily = false;
	private int _server_theme_version = 0;

	/// <summary>
	/// Delimiter between the fields of every server reply.
	/// </summary>
	private string[] _seperator = {"[:]"};

	/// <summary>
	/// Events held while Mixpanel is not enabled; SendEvent flushes them once it is.
	/// </summary>
	private BetterList<MixpanelEvent> _event_stack = new BetterList<MixpanelEvent>();


	public event Delegates.VoidDelegate EventFetchNumStagesStarted;
	public event Delegates.VoidDelegate EventLevelGenerationStarted;
	public event Delegates.VoidDelegate EventGenerationProgressed;

	/// <summary>
	/// Fraction of levels built, e.g. 2 stages of MAX_STAGE_LEVEL levels each with half of them
	/// reported gives 0.5; OnLevelCreated advances the numerator.
	/// </summary>
	public float generationProgress { get { return (float)_generation_progress/(float)_generation_progress_total; } }
	public bool generationComplete { get { return (_generation_progress >= _generation_progress_total); } }

	/// <summary>
	/// Indexed by GetTodaysDayID, which counts Monday as 0.
	/// </summary>
	private static readonly string[] _days = {
		"Monday",
		"Tuesday",
		"Wednesday",
		"Thursday",
		"Friday",
		"Saturday",
		"Sunday"
	};
	private static readonly string[] _days_short = {
		"Mon",
		"Tue",
		"Wed",
		"Thu",
		"Fri",
		"Sat",
		"Sun"
	};

	public override void Init() {
		// Enter, focus and exit of DailySelect plus animation completion together decide when
		// GenerateLevels starts.
		MonoSingleton<GSM>.Instance[GSM.GameState.DailySelect].EventEnter += OnDailyEnter;
		MonoSingleton<GSM>.Instance[GSM.GameState.DailySelect].EventGainedFocus += OnDailyGainedFocus;
		MonoSingleton<GSM>.Instance[GSM.GameState.DailySelect].EventExit += OnDailyExit;
		MonoSingleton<GameView>.Instance.EventUIAnimationComplete += OnUIAnimCompete;

		// URLs are built only here, so useLocalHost must be set before Init runs.
		_domain = useLocalHost ? _local_host : _default_domain;
		_stageNum_URL = _domain + _stageNum_path;
		_theme_version_URL = _domain + _theme_version_path;
		_theme_data_URL = _domain + _theme_data_path;
		_theme_post_URL = _domain + _theme_post_path;
		_mixpanel_token_URL = _domain + _mixpanel_token_path;

		// Update analytics token in the background
		StartCoroutine(UpdateMixpanelToken());


		// add log callback for error reporting
		Application.RegisterLogCallback(LogCallback);
	}
		
	public static string GetDate() { return DateTime.Now.ToString(OnlineManager._DateFormat); }
	public GameProgression progression { get { return _daily_progression; } }
	public bool IsDailyLevelsReady { get { return _has_generated_levels; } }

	public int GetTodaysDayID() { 
		// DayOfWeek counts Sunday as 0; subtracting 1 and wrapping -1 to 6 gives Monday 0 through
		// Sunday 6, e.g. Wednesday 3 becomes 2.
		int day_id = (int)CultureInfo.InvariantCulture.Calendar.GetDayOfWeek(DateTime.Now);
		day_id -= 1;
		if (day_id < 0) {
			day_id = 6;
		}
		return day_id;
	}

	public string GetTodaysDayName() { return GetDayName(GetTodaysDayID()); }

	/// <summary>
	/// Ids outside 0..6 give an empty string.
	/// </summary>
	public static string GetDayName(int day_id) {
		string ret = string.Empty;
		if (day_id >= 0 && day_id < _days.Length) {
			ret = _days[day_id];
		}
		return ret;
	}

	public static string GetDayNameShort(int day_id) {
		string ret = string.Empty;
		if (day_id >= 0 && day_id < _days_short.Length) {
			ret = _days_short[day_id];
		}
		return ret;
	}

	/// <summary>
	/// Asks the server whether analytics is on and, when no token is stored, for a new one. It is
	/// skipped in the editor and while a fetch is running. The reply is the success code, an
	/// integer enabled flag and a token; a malformed reply changes nothing.
	/// </summary>
	private IEnumerator UpdateMixpanelToken() {
		if (Application.isEditor) {
			yield break;
		}

		if (_is_updating_mixpanel) {
			yield break;
		}
		_is_updating_mixpanel = true;
		yield return new WaitForEndOfFrame();

		if (debug_log) {
			Debug.Log ("Starting mixpanel fetch");
		}

		_unique_token = PlayerPrefs.GetString (_key_unique_token, String.Empty);
		if (debug_log) {
			Debug.Log ("token: " + _unique_token);
		}

		// check if we need to fetch the unique token from the server
		bool needs_token = String.IsNullOrEmpty (_unique_token);

		// req_token tells the server whether a new token is wanted.
		WWWForm form = new WWWForm ();
		if (needs_token) {
			form.AddField ("req_token", "true");
		} else {
			form.AddField ("req_token", "false");
		}

		WWW post = new WWW (_mixpanel_token_URL, form);
		yield return post;

		if (post.error == null) {
			if (post.text != null) {

				string[] sReturn = post.text.Split(_seperator, StringSplitOptions.None);
				if (debug_log) {
					Debug.Log ("text: " + post.text);
				}

				// just ignore if the server responds with a bad response...
				if (sReturn.Length >= 3 && sReturn[0] == _success_code) {

					int enabled = 0;
					if (int.TryParse(sReturn[1], out enabled)) {

						// A token that is already stored is kept; the returned one is saved only
						// when none existed.
						if (needs_token) {
							_unique_token = sReturn[2];
							PlayerPrefs.SetString(_key_unique_token, _unique_token);
						}

						if (enabled != 0) {
							Debug.Log("Mixpanel enabled, t: " + _unique_token);
							StartMixpanel();
						}
						else {
							if (debug_log) {
								Debug.Log("Mixpanel disabled, t: " + _unique_token);
							}
							_mixpanel_enabled = false;
						}
					}
				}
			}
		} else {
			// Failed to connect
			Debug.Log ("Mixpanel token error: " + post.error);
		}

		// Cleared on every path after the request, so a later SendEvent can start another fetch.
		_is_updating_mixpanel = false;
	}

	// log callback
	private static void LogCallback(string a_Message, string a_StackTrace, LogType a_Type) {

		if (MonoSingleton<OnlineManager>.Instance.has_sent_an_error) {
			return;
		}

		if (a_Type == LogType.Error || a_Type == LogType.Exception || a_Type == LogType.Assert) {
			MixpanelEvent me = new MixpanelEvent();
			me.name = "lyne_error";
			me.properties = new Dictionary<string, object>();
			me.properties.Add("message", a_Message);
			me.properties.Add("stack_trace", a_StackTrace);

			MonoSingleton<OnlineManager>.Instance.SendEvent(me);
			MonoSingleton<OnlineManager>.Instance.has_sent_an_error = true;
		}
	}

	/// <summary>
	/// Sets up Mixpanel once; super properties are attached to every later event. Queued events are
	/// not flushed here but by the next SendEvent.
	/// </summary>
	private void StartMixpanel() {
		if (!_mixpanel_started) {
			Debug.Log("Starting Mixpanel");

			Mixpanel.Token = _mixpanel_token;
			if (!String.IsNullOrEmpty(_unique_token)) {
				Mixpanel.DistinctID = _unique_token;
			}

			// add common event props
			Mixpanel.SuperProperties.Add("lyne_version", "1.0.6");
			Mixpanel.SuperProperties.Add("platform", Application.platform.ToString());
			Mixpanel.SuperProperties.Add("resolution", Screen.width + "x" + Screen.height);
			Mixpanel.SuperProperties.Add("palette", MonoSingleton<GameView>.Instance.currentPalette._name);
			Mixpanel.SuperProperties.Add("tryte_count", MonoSingleton<TryteManager>.Instance.GetTryteCount().ToString() );
			Mixpanel.SendEvent("mixpanel_started");

			_mixpanel_enabled = true;
			_mixpanel_started = true;
		}
	}

	/// <summary>
	/// Queues the event, then either sends the whole queue in order and clears it, or, while
	/// analytics is off, starts a token fetch. In that case the event stays queued until a later
	/// call after enabling.
	/// </summary>
	public void SendEvent(MixpanelEvent m_event) {
		_event_stack.Add(m_event);
		if (_mixpanel_enabled) {
			for (int i=0; i<_event_stack.size; ++i) {
				Mixpanel.SendEvent(_event_stack[i].name, _event_stack[i].properties);
			}
			_event_stack.Clear();
		} else if (!_is_updating_mixpanel) {
			StartCoroutine( UpdateMixpanelToken() );
		}
	}
	/// <summary>
	/// Ignored while Mixpanel is not enabled.
	/// </summary>
	public void UpdateSuperProperty(string key, string value)
	{
		if (_mixpanel_enabled)
		{
			if (Mixpanel.SuperProperties.ContainsKey(key))
			{
				Mixpanel.SuperProperties[key] = value;
			}
			else
			{
				Mixpanel.SuperProperties.Add(key, value);
			}
		}

	}

	/// <summary>
	/// On a new day it saves today's date, clears daily progress and marks levels for rebuilding;
	/// otherwise it only saves the date. _just_entered lets the next animation completion start
	/// generation.
	/// </summary>
	private void OnDailyEnter() {
		_in_state_daily = true;
		_just_entered = true;

		if (IsNewDay()) {
			if (debug_log) {
				Debug.Log("New Day");
			}
			// be able to play levels again from this day
			MonoSingleton<PlayerPrefsManager>.Instance.SetDate();

			// clear the daily progress - needed for back button
			MonoSingleton<PlayerPrefsManager>.Instance.ResetDailyProgress();

			// levels need to be generated again - needed for back button
			_has_generated_levels = false;
			_generation_progress = 0;
			_generation_progress_total = StateGame.MAX_STAGE_LEVEL;

		} else {
			MonoSingleton<PlayerPrefsManager>.Instance.SetDate();
		}
	}

	/// <summary>
	/// Regaining focus is not a fresh entry, so it does not trigger generation.
	/// </summary>
	private void OnDailyGainedFocus() {
		_in_state_daily = true;
		_just_entered = false;
	}

	private void OnDailyExit() {
		_in_state_daily = false;
		_just_entered = false;
	}

	/// <summary>
	/// Generation starts only on the first animation completion after entering DailySelect, and
	/// only if levels are not already built or being built.
	/// </summary>
	private void OnUIAnimCompete() {
		if (!_in_state_daily) {
			return;
		}
		if (!_just_entered) {
			return;
		}

		if (!_has_generated_levels) {
			StartCoroutine(GenerateLevels());
			_has_generated_levels = true;
		}
	}
	private bool _just_entered = false;
	/// <summary>
	/// Waits for any running generation and fires EventFetchNumStagesStarted. It then refreshes the
	/// theme list and builds the stages. Nested iterators are stepped by hand and their Current
	/// re-yielded, so their waits and web requests run inside this coroutine.
	/// </summary>
	private IEnumerator GenerateLevels() {
		// Yields every frame until the previous run clears the flag.
		while (_is_generating_levels) { yield return false; }
		_is_generating_levels = true;
		yield return new WaitForEndOfFrame();

		if (EventFetchNumStagesStarted != null) {
			EventFetchNumStagesStarted();
		}
		yield return new WaitForEndOfFrame();

		// update the theme list 
		IEnumerator stage_iter;

		IEnumerator theme_enum = UpdateThemeList();
		while (theme_enum.MoveNext()) {
			yield return theme_enum.Current;
		}

		if (EventLevelGenerationStarted != null) {
			EventLevelGenerationStarted();
		}

		// The stage count for today's day id is clamped, e.g. 0 becomes 1 and 5 becomes 3.
		_number_of_stages = MonoSingleton<ThemeManager>.Instance.GetNumStagesForDay(GetTodaysDayID());
		_number_of_stages = Mathf.Clamp( _number_of_stages, 1, MAX_DAILY_STAGES );

		_generation_progress_total = _number_of_stages * StateGame.MAX_STAGE_LEVEL; // 25 levels to generate each progression
		_generation_progress = 0;

		if (EventGenerationProgressed != null) {
			EventGenerationProgressed();
		}

		// needed seed for the themes
		int seed = Convert.ToInt32( GetDate() );
		if (seed <= 0) {
			seed = UnityEngine.Random.Range(0, 10000);
		}

		// get the theme names
		GenTheme[] themes = MonoSingleton<ThemeManager>.Instance.GetTodaysThemes(seed, _number_of_stages, GetTodaysDayID() );
		if (debug_log) {
			Debug.Log("Generating levels ... ");
		}
		_daily_progression = ScriptableObject.CreateInstance<GameProgression>();
		_daily_progression._Stages = new Stage[_number_of_stages];

		string str_daily = GetDayNameShort( GetTodaysDayID() );
		char stage_char = 'A';

		for (int i=0; i<_number_of_stages; ++i) {
			yield return new WaitForEndOfFrame();
			if (debug_log) {
				Debug.Log("Generating stage: " + i);
			}
			// CreateStage reports each level through OnLevelCreated, and its final Current is the
			// finished Stage.
			stage_iter = MonoSingleton<StageCreator>.Instance.CreateStage(seed, themes[i], OnLevelCreated);
			while (stage_iter.MoveNext()) {
				yield return stage_iter.Current;
			}
			_daily_progression._Stages[i] = (Stage)stage_iter.Current;

			// generate the stage id
			_daily_progression._Stages[i].stage_id = str_daily + stage_char;
			stage_char += (char)1;
			// Each stage's seed is 25 more than the one before.
			seed += 25;
		}
		if (debug_log) {
			Debug.Log("Generating levels done ");
		}

		_is_generating_levels = false;
	}

	/// <summary>
	/// Only successful levels advance progress, so generationComplete stays false if any level
	/// fails.
	/// </summary>
	private void OnLevelCreated(bool success) {
		if (success) {

			_generation_progress++;
			if (EventGenerationProgressed != null) {
				EventGenerationProgressed();
			}
		}
	}

	/// <summary>
	/// The full list is downloaded only when the server version is higher than the local one; a
	/// failed version fetch sets -1.
	/// </summary>
	private IEnumerator UpdateThemeList() {
		yield return new WaitForEndOfFrame();
		IEnumerator fetch_iter = null;
		fetch_iter = UpdateServerThemeVersion();
		while (fetch_iter.MoveNext()) {
			yield return fetch_iter.Current;
		}
		if (_server_theme_version > MonoSingleton<ThemeManager>.Instance.GetThemeListVersion()) {
			fetch_iter = UpdateThemeListFromServer();
			while (fetch_iter.MoveNext()) {
				yield return fetch_iter.Current;
			}
		}
	}

	/// <summary>
	/// The reply holds the success code, a version and serialized ThemeList XML. On success the
	/// list replaces ThemeManager's and is saved locally; any failure sets _server_theme_version to
	/// -1.
	/// </summary>
	private IEnumerator UpdateThemeListFromServer() {
		if (debug_log) {
			Debug.Log("Updating themes from server ... ");
		}
		bool success = false;
		WWW post = new WWW(_theme_data_URL);
		yield return post;

		if (post.error == null) {
			string[] sReturn = post.text.Split(_seperator, StringSplitOptions.None);
			if (debug_log) {
				Debug.Log("text: " + post.text);
			}
			if (sReturn.Length >= 3 && sReturn[0] == _success_code) {
				int version;
				if (int.TryParse(sReturn[1], out version)) {
					_server_theme_version = version;
					string xmlData = sReturn[2];
					ThemeList new_theme_list = SerializeHelper.DeserializeObject<ThemeList>(xmlData);
					if (new_theme_list != null) {
						MonoSingleton<ThemeManager>.Instance.SetThemeList(new_theme_list);
						// temporary save so we dont need to fetch again
						ThemeManager.SaveThemeList(new_theme_list);
						success = true;
					}
				}
			}
		} else {
			if (debug_log) {
				Debug.Log("www fail: " + post.error);
			}
		}

		if (!success) {
			_server_theme_version = -1;
			if (debug_log) {
				Debug.Log ("theme list fail");
			}
		} else {
			if (debug_log) {
				Debug.Log("theme list success: " + _server_theme_version);
			}
		}
	}

	/// <summary>
	/// The reply holds the success code and a version; a failure of any kind sets -1.
	/// </summary>
	private IEnumerator UpdateServerThemeVersion() {
		if (debug_log) {
			Debug.Log("Fetching theme version ... ");
		}
		bool success = false;
		WWW post = new WWW(_theme_version_URL);
		yield return post;

		if (post.error == null) {
			string[] sReturn = post.text.Split(_seperator, StringSplitOptions.None);
			if (debug_log) {
				Debug.Log("text: " + post.text);
			}
			if (sReturn.Length >= 2 && sReturn[0] == _success_code) {
				int version;
				if (int.TryParse(sReturn[1], out version)) {
					_server_theme_version = version;
					success = true;
				}
			}
		} else {
			if (debug_log) {
				Debug.Log("www fail: " + post.error);
			}
		}

		if (!success) {
			_server_theme_version = -1;
			if (debug_log) {
				Debug.Log ("theme version fail");
			}
		} else {
			if (debug_log) {
				Debug.Log("theme version success: " + _server_theme_version);
			}
		}
	}

	/// <summary>
	/// Posts today's date and reads only the first character of the second field as a digit. "5"
	/// clamps to 3, "12" reads as 1, and a non-digit gives -1, which clamps to 1. On success the
	/// count is stored in PlayerPrefs; on failure one stage is used.
	/// </summary>
	private IEnumerator UpdateNumberOfStages() {
		bool bSuccess = false;

		WWWForm form = new WWWForm ();
		form.AddField(_key_date, GetDate());
		WWW post = new WWW(_stageNum_URL, form);
		yield return post;

		if (post.error == null) {
			string[] sReturn = post.text.Split(_seperator, StringSplitOptions.None);
			if (debug_log) {
				Debug.Log("text: " + post.text);
			}
			if (sReturn.Length >= 2 && sReturn[0] == _success_code) {
				_number_of_stages = (int)(Char.GetNumericValue( sReturn[1].ToCharArray()[0] ));
				_number_of_stages = Mathf.Clamp(_number_of_stages, 1, MAX_DAILY_STAGES);
				bSuccess = true;
			}
		} else {
			if (debug_log) {
				Debug.Log("post fail: " + post.error);
			}
		}

		if (!bSuccess) {
			_number_of_stages = _default_number_of_stages;
			if (debug_log) {
				Debug.Log("using default: " + post.error);
			}
		} else {
			PlayerPrefsManager.Instance.SetDailyNumStages( _number_of_stages );

			if (debug_log) {
				Debug.Log("Stages success: " + _number_of_stages);
			}
		}
	}

	/// <summary>
	/// True when the date saved by PlayerPrefsManager differs from today's ddMMyyyy string.
	/// </summary>
	private bool IsNewDay() {
		return (MonoSingleton<PlayerPrefsManager>.Instance.GetDate() != GetDate());
	}
		
}
