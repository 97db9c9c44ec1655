// Stand-in for AudioToolkit's audio device (AudioController, AudioObject): no sound; it keeps what plays (2 s of game time each) and prints each play with the global volume.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class AudioObject
{
	public string audioID;
	public string category;
	internal float endTime;

	public bool IsPlaying() { return Time.time < endTime; }

	public void FadeOut(float fadeOutLength)
	{
		endTime = 0f;
		EngineHost.Output.WriteLine("[Audio] fade " + audioID);
	}
}

public class AudioController : MonoBehaviour
{
	const float PlayLength = 2f;
	static float _volume = 1f;
	static readonly List<AudioObject> _playing = new List<AudioObject>();

	// The audio items (ids and their categories); the host registers them on the prefab.
	public List<string> audioIDs = new List<string>();
	public List<string> categories = new List<string>();

	static AudioController()
	{
		EngineHost.OnReset += () => { _volume = 1f; _playing.Clear(); };
	}

	public void Register(string audioID, string category)
	{
		audioIDs.Add(audioID);
		categories.Add(category);
	}

	public static void SetGlobalVolume(float volume) { _volume = volume; }

	public static AudioObject Play(string audioID) { return Play(audioID, null); }

	public static AudioObject Play(string audioID, Transform parentObj)
	{
		AudioController live = FindObjectOfType<AudioController>();
		int i = live != null ? live.audioIDs.IndexOf(audioID) : -1;
		if (i < 0)
		{
			Debug.LogWarning("Audio item with name '" + audioID + "' does not exist");
			return null;
		}
		AudioObject o = new AudioObject { audioID = audioID, category = live.categories[i], endTime = Time.time + PlayLength };
		_playing.Add(o);
		EngineHost.Output.WriteLine("[Audio] play " + audioID + " (" + o.category + ") volume " + _volume.ToString(CultureInfo.InvariantCulture));
		return o;
	}

	public static AudioObject[] GetPlayingAudioObjectsInCategory(string categoryName, bool includePausedAudio)
	{
		_playing.RemoveAll(o => !o.IsPlaying());
		return _playing.FindAll(o => o.category == categoryName).ToArray();
	}
}
