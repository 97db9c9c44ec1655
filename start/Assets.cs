// The data assets the scene's inspector fields hold: campaign, palettes, code table, fonts, the audio prefab.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class Assets
{
	public static GameProgression campaign;
	public static LynePalette[] palettes;
	public static TryteCode code;
	public static Font[] fonts;

	static string Data(string file)
	{
		return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", file));
	}

	public static void Load()
	{
		campaign = SerializeHelper.DeserializeObject<GameProgression>(Data("campaign.xml"));
		palettes = SerializeHelper.DeserializeObject<LynePalette[]>(Data("palettes.xml"));
		// The real code table is not here: a blank one, each hint view shown by one of the first 15.
		code = ScriptableObject.CreateInstance<TryteCode>();
		code._codes = new TryteCodeObject[999];
		for (int i = 0; i < code._codes.Length; i++)
			code._codes[i] = new TryteCodeObject { _small = new bool[9], _large = new bool[16], _special_id = i < 15 ? i : -1 };
		fonts = new Font[Enum.GetValues(typeof(FontLyne.FontSize)).Length];
		for (int i = 0; i < fonts.Length; i++) fonts[i] = new Font { name = "blank" + i };

		GameObject audio = new GameObject("AudioController");
		AudioController ac = audio.AddComponent<AudioController>();
		foreach (MusicNote n in (MusicNote[])typeof(CMajorModes).GetField("_notes", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(new CMajorModes()))
		{
			ac.Register(n.audioFile, "_scale");
			ac.Register(n.audioFile + "_lp", "_scale");
		}
		ac.Register("glamour", "_music");
		ac.Register("_menu_amb", "_amb");
		EngineHost.MakeAsset(audio);
		Resources.Register("AudioController", audio);
	}
}
